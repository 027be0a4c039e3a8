// Stand-in for the Unity engine's physics, rendering, particle and audio components
// (UnityEngine.Rigidbody, Physics, WheelCollider, Renderer, Material, ParticleSystem, AudioSource).
// It is plain: there is no renderer and no collision; a Rigidbody keeps its velocity, drag and
// constraints, forces change its velocity, and Physics.Simulate, which the host calls after each
// FixedUpdate, moves the bodies. Physics.Raycast hits nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity, inertiaTensor = Vector3.one;
        public RigidbodyConstraints constraints;

        public Rigidbody() { bodies.Add(this); }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += (mode == ForceMode.Force ? force / mass : force) * Time.fixedDeltaTime;
        }

        /// <summary>Angular acceleration is the torque over the inertia, taken along the world axes.</summary>
        public void AddTorque(Vector3 torque)
        {
            angularVelocity += new Vector3(torque.x / inertiaTensor.x, torque.y / inertiaTensor.y, torque.z / inertiaTensor.z) * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }

        /// <summary>Moves every body of an active object by one step.</summary>
        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Rigidbody.bodies)
                if (body.gameObject != null && body.gameObject.activeInHierarchy)
                    body.Step(step);
        }
    }

    public class WheelCollider : Component
    {
        public float motorTorque;
        public bool isGrounded;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    /// <summary>Plays for `duration` seconds of Time.time.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 0.5f;
        float endTime = float.MinValue;
        public bool isPlaying { get { return Time.time < endTime; } }
        public void Play(bool withChildren = true) { endTime = Time.time + duration; }
    }

    public class ParticleEmitter : Component { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }
}
