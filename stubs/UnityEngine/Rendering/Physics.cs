// Stand-in for the Unity engine: rays, box colliders, layers and Physics.Raycast (axis-aligned boxes, rotation ignored).
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            bool found = false;
            // Only BoxCollider components are tested here, unlike Unity, which can hit every
            // collider type.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 scale = box.transform.lossyScale;
                Vector3 center = box.transform.position + Vector3.Scale(box.center, scale);
                Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i] - center[i], d = ray.direction[i], h = Math.Abs(half[i]);
                    if (d == 0f)
                    {
                        if (Math.Abs(o) > h) { far = -1f; break; }
                        continue;
                    }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || near < 0f || near > maxDistance || (found && near >= hit.distance)) continue;
                hit = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = box };
                found = true;
            }
            return found;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] Names = new string[32];

        /// <summary>
        /// The layer names are fixed here, unlike Unity, which reads them from the project's layer
        /// settings.
        /// </summary>
        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            Names[8] = "RaycastCollider";
        }

        public static int NameToLayer(string name) => Array.IndexOf(Names, name);

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
