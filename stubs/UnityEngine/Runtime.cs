// Stand-in for the Unity engine (UnityEngine): time, input, logging, camera, rigidbodies and physics.
// There is no physics engine: rigidbodies only slow down and come to rest, and Raycast hits nothing.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineLoop.time;
        public static float deltaTime => EngineLoop.FrameTime;
    }

    public enum KeyCode { X, LeftArrow, RightArrow, BackQuote }

    public static class Input
    {
        /// <summary>True during the one frame in which the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => EngineLoop.pressedKeys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled) return camera;
                return null;
            }
        }
    }

    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        const float Damping = 0.9f, RestSpeed = 0.05f;

        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        static Vector3 Change(Vector3 amount, ForceMode mode) => mode == ForceMode.VelocityChange ? amount : amount * Time.deltaTime;

        /// <summary>Moves the body, slows it down and snaps it to rest when it is slow.</summary>
        internal void Step(float dt)
        {
            transform.position += velocity * dt;
            velocity = velocity.magnitude * Damping < RestSpeed ? Vector3.zero : velocity * Damping;
            angularVelocity = angularVelocity.magnitude * Damping < RestSpeed ? Vector3.zero : angularVelocity * Damping;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics
    {
        /// <summary>No physics engine here: a ray hits nothing.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default;
            return false;
        }
    }

    public class Texture2D : Object { }
}
