// Stand-in for the Unity engine: Camera, an orthographic one over Screen.width by Screen.height looking toward +z.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            // Returns the first enabled camera without checking the MainCamera tag, which Unity
            // requires.
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }

        public float aspect => Screen.width / (float)Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize,
                c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                w.z - c.z);
        }
    }
}
