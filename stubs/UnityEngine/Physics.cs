// Stand-in for the Unity engine (not Unity's code): box colliders and the rays cast against them,
// written from what the map editor's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    /// <summary>
    /// This stub's RaycastHit holds only the collider and distance; Unity's also gives point,
    /// normal and more.
    /// </summary>
    public struct RaycastHit
    {
        public BoxCollider collider;
        public float distance;
    }

    public static class LayerMask
    {
        /// <summary>
        /// Every name but "Ignore Raycast" gives layer 0's bit in this stub, while Unity looks each
        /// name up in the project's layer settings.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << (name == "Ignore Raycast" ? 2 : 0));
    }

    public static class Physics
    {
        // The active colliders' boxes by the map cell they cover, taken once a frame.
        static readonly Dictionary<(int, int), List<(Vector3 min, Vector3 max, BoxCollider box)>> cells = new Dictionary<(int, int), List<(Vector3, Vector3, BoxCollider)>>();
        static int takenFrame = -1;
        static int minX, maxX, minZ, maxZ;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, ~LayerMask.GetMask("Ignore Raycast"));

        // The nearest box on the mask's layers that the ray enters; a box that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (takenFrame != Engine.frameCount)
            {
                TakeBoxes();
            }
            float length = Vector3.Distance(Vector3.zero, direction);
            if (length == 0 || cells.Count == 0)
            {
                return false;
            }
            float dx = direction.x / length, dy = direction.y / length, dz = direction.z / length;
            int x = Cell(origin.x), z = Cell(origin.z), stepX = Math.Sign(dx), stepZ = Math.Sign(dz);
            float nextX = Border(origin.x, x, dx), nextZ = Border(origin.z, z, dz);
            float t = 0, best = Math.Min(maxDistance, 1e6f);
            // Cell by cell along the ray, until it is past the best hit or has left every box behind.
            while (t <= best && !Left(x, stepX, minX, maxX) && !Left(z, stepZ, minZ, maxZ))
            {
                if (cells.TryGetValue((x, z), out var boxes))
                {
                    foreach (var (min, max, box) in boxes)
                    {
                        float near = 0, far = float.PositiveInfinity;
                        if ((layerMask & (1 << box.gameObject.layer)) != 0
                            && Slab(origin.x, dx, min.x, max.x, ref near, ref far)
                            && Slab(origin.y, dy, min.y, max.y, ref near, ref far)
                            && Slab(origin.z, dz, min.z, max.z, ref near, ref far)
                            && near > 0 && near < best)
                        {
                            best = near;
                            hitInfo = new RaycastHit { collider = box, distance = near };
                        }
                    }
                }
                if (nextX < nextZ)
                {
                    t = nextX;
                    nextX += 1 / Math.Abs(dx);
                    x += stepX;
                }
                else
                {
                    t = nextZ;
                    nextZ += 1 / Math.Abs(dz);
                    z += stepZ;
                }
            }
            return hitInfo.collider != null;
        }

        static void TakeBoxes()
        {
            takenFrame = Engine.frameCount;
            cells.Clear();
            minX = minZ = int.MaxValue;
            maxX = maxZ = int.MinValue;
            foreach (BoxCollider box in Engine.colliders.Where(c => !c.Dead && c.gameObject.activeInHierarchy))
            {
                // Boxes here ignore the object's rotation and scale, so center and size are in
                // world units; Unity's box collider turns and scales with its transform.
                Vector3 center = box.transform.position + box.center;
                Vector3 half = new Vector3(box.size.x / 2, box.size.y / 2, box.size.z / 2);
                Vector3 min = center - half, max = center + half;
                for (int x = Cell(min.x); x <= Cell(max.x); x++)
                {
                    for (int z = Cell(min.z); z <= Cell(max.z); z++)
                    {
                        if (!cells.TryGetValue((x, z), out var boxes))
                        {
                            cells[(x, z)] = boxes = new List<(Vector3, Vector3, BoxCollider)>();
                        }
                        boxes.Add((min, max, box));
                        minX = Math.Min(minX, x);
                        maxX = Math.Max(maxX, x);
                        minZ = Math.Min(minZ, z);
                        maxZ = Math.Max(maxZ, z);
                    }
                }
            }
        }

        static int Cell(float v) => (int)Math.Floor(v + 0.5f);

        static float Border(float origin, int cell, float d) => d > 0 ? (cell + 0.5f - origin) / d : d < 0 ? (cell - 0.5f - origin) / d : float.PositiveInfinity;

        static bool Left(int cell, int step, int min, int max) => (step >= 0 && cell > max) || (step <= 0 && cell < min);

        static bool Slab(float origin, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0)
            {
                return origin >= min && origin <= max;
            }
            float a = (min - origin) / d, b = (max - origin) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }
}
