// Stand-in for the Unity engine, not the engine itself: no physics, sound or rendering. These
// components only hold state; the host sets what the engine would work out (wheel rpm, ground
// hits, velocity) and calls the collision and trigger callbacks.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 centerOfMass;

        public Vector3 velocity;

        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
        public float radius, suspensionDistance, rpm, steerAngle, motorTorque, brakeTorque;

        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1 };

        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };

        /// <summary>Set by the host: what the wheel touches; no collider means it is in the air.</summary>
        public WheelHit groundHit;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = groundHit;
            return hit.collider;
        }
    }

    public struct WheelHit
    {
        public Collider collider;

        public float sidewaysSlip;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class Collision
    {
        public Transform transform;

        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The stand-in world's ground is the plane y = 0, and nothing else is hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var unit = direction * (1 / direction.magnitude);
            float distance = -origin.y / unit.y;
            hitInfo = default;
            if (!(distance >= 0 && distance <= maxDistance))
                return false;
            hitInfo.point = origin + unit * distance;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public bool isPlaying;

        /// <summary>For the host: how many times Play was called.</summary>
        public int timesPlayed;

        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }

        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
