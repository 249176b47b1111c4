// Stand-in for the Unity engine's SpriteRenderer: holds its sprite and tint colour; its bounds follow the sprite and the transform.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        protected override Bounds localBounds => sprite != null ? sprite.bounds : base.localBounds;
    }
}
