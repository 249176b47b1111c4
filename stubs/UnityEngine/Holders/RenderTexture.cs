// Stand-in for the Unity engine's RenderTexture: a texture a camera renders into (only held here).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
    }
}
