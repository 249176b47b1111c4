// Stand-in for the Unity engine's Camera: an orthographic camera; points convert between screen, viewport and world with plain orthographic maths over the Screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera tagged "MainCamera", else any enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.isActiveAndEnabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // Viewport (0..1, 0..1, distance along the view) to world.
        public Vector3 ViewportToWorldPoint(Vector3 p) =>
            transform.position + transform.rotation * new Vector3((p.x - 0.5f) * 2f * orthographicSize * aspect, (p.y - 0.5f) * 2f * orthographicSize, p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
        public Ray ScreenPointToRay(Vector3 p) { var o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)); return new Ray(o, transform.rotation * Vector3.forward); }
    }
}
