// Stand-in for the Unity engine: box colliders, raycasts, the character controller and the
// orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every collider here is the axis-aligned world box around its local box's eight transformed
    /// corners, and overlaps, moves and raycasts test only that box, whereas Unity uses the real
    /// shape, such as a rotated box or the controller's capsule.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        protected abstract Vector3 Center { get; }
        protected abstract Vector3 Size { get; }

        // The world box is the min and max of the local box's eight corners.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = min * -1f;
            for (int corner = 0; corner < 8; ++corner)
            {
                var local = Center + Vector3.Scale(Size, new Vector3((corner & 1) - 0.5f, (corner >> 1 & 1) - 0.5f, (corner >> 2) - 0.5f));
                var point = transform.TransformPoint(local);
                min = new Vector3(MathF.Min(min.x, point.x), MathF.Min(min.y, point.y), MathF.Min(min.z, point.z));
                max = new Vector3(MathF.Max(max.x, point.x), MathF.Max(max.y, point.y), MathF.Max(max.z, point.z));
            }
        }

        internal bool Overlaps(Collider other)
        {
            Bounds(out var min, out var max);
            other.Bounds(out var otherMin, out var otherMax);
            for (int axis = 0; axis < 3; ++axis)
            {
                if (min[axis] >= otherMax[axis] || max[axis] <= otherMin[axis])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        protected override Vector3 Center { get { return center; } }
        protected override Vector3 Size { get { return size; } }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
    }

    /// <summary>
    /// Moves across flat ground one axis at a time, with no gravity: a solid collider in the way
    /// stops that axis and is reported to OnControllerColliderHit.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        List<Collider> triggers = new List<Collider>();

        protected override Vector3 Center { get { return center; } }
        protected override Vector3 Size { get { return new Vector3(radius * 2f, height, radius * 2f); } }

        /// <summary>
        /// Returns true whenever the controller is enabled, whereas Unity returns whether it is
        /// grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            if (!enabled)
            {
                return false;
            }
            MoveAxis(new Vector3(speed.x * Time.deltaTime, 0f, 0f));
            MoveAxis(new Vector3(0f, 0f, speed.z * Time.deltaTime));

            var touching = Touching(true).ToList();
            foreach (var trigger in touching.Except(triggers))
            {
                Engine.Send(trigger.gameObject, "OnTriggerEnter", this);
            }
            triggers = touching;
            return true;
        }

        void MoveAxis(Vector3 step)
        {
            if (step.magnitude == 0f)
            {
                return;
            }
            var start = transform.position;
            transform.position = start + step;
            var blocker = Touching(false).FirstOrDefault();
            if (blocker != null)
            {
                transform.position = start;
                Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = blocker });
            }
        }

        IEnumerable<Collider> Touching(bool trigger)
        {
            return Engine.Live<Collider>().Where(c => c != this && c.enabled && c.isTrigger == trigger && Overlaps(c)).ToList();
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object on a layer in the mask, by the slab
        /// test against its world box.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool found = false;
            foreach (var collider in Engine.Live<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                collider.Bounds(out var min, out var max);
                // Starting enter at 0 makes a ray that starts inside a box hit it at its origin,
                // whereas Unity does not detect a collider that contains the ray's origin.
                float enter = 0f, leave = nearest;
                for (int axis = 0; axis < 3 && enter <= leave; ++axis)
                {
                    float origin = ray.origin[axis], direction = ray.direction[axis];
                    if (MathF.Abs(direction) < 1e-6f)
                    {
                        if (origin < min[axis] || origin > max[axis])
                        {
                            enter = float.MaxValue;
                        }
                        continue;
                    }
                    float a = (min[axis] - origin) / direction, b = (max[axis] - origin) / direction;
                    enter = MathF.Max(enter, MathF.Min(a, b));
                    leave = MathF.Min(leave, MathF.Max(a, b));
                }
                if (enter <= leave && (!found || enter < nearest))
                {
                    found = true;
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, transform = collider.transform, collider = collider };
                }
            }
            return found;
        }
    }

    /// <summary>
    /// Orthographic on an 800 x 600 screen: pixel (400, 300) lies on the camera's axis, and a unit
    /// is 100 pixels along the camera's right and up.
    /// </summary>
    public class Camera : Component
    {
        /// <summary>
        /// Takes the first live camera whatever its tag, whereas Unity looks for an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(); } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var rotation = transform.rotation;
            var offset = rotation * new Vector3((position.x - 400f) / 100f, (position.y - 300f) / 100f, 0f);
            return new Ray(transform.position + offset, transform.forward);
        }
    }
}
