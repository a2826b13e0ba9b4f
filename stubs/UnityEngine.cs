// Stand-in for the Unity engine: only what the scripts and the example call.
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine;

public static class Engine
{
    internal static List<Component> components = new();
    static HashSet<MonoBehaviour> started = new();

    public static void Clear()
    {
        components.Clear();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    // Start once, then Update, as the engine calls them.
    public static void RunFrame()
    {
        List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
        behaviours.Where(started.Add).ToList().ForEach(behaviour => Call(behaviour, "Start"));
        behaviours.ForEach(behaviour => Call(behaviour, "Update"));
    }

    static void Call(MonoBehaviour behaviour, string name) =>
        behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}

public static class Time
{
    public static float deltaTime;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> keys = new();
    public static HashSet<int> buttonsDown = new();

    /// <summary>
    /// An axis that was never set reads as 0 in this stub, unlike Unity, which throws an
    /// ArgumentException for an axis not set up in the input manager.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKey(string name) => keys.Contains(name);
    public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
}

public enum CursorLockMode
{
    None,
    Locked
}

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible;
}

public class GameObject
{
    public Transform transform = new();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        Engine.components.Add(component);
        return component;
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => Engine.components.OfType<T>().FirstOrDefault(c => c.gameObject == gameObject);
}

public class MonoBehaviour : Component
{
}

/// <summary>
/// This stub's transform has no scale, so positions ignore any parent scale, unlike Unity's, which
/// also applies localScale.
/// </summary>
public class Transform
{
    Transform parent;
    Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.inverse * value;
    }

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        (Vector3 position, Quaternion rotation) = (this.position, this.rotation);
        this.parent = parent;
        if (worldPositionStays) (this.position, this.rotation) = (position, rotation);
    }

    // Yaw, then pitch: no roll.
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 to = worldPosition - position, flat = Vector3.ProjectOnPlane(to, Vector3.up);
        rotation = Quaternion.FromToRotation(flat, to) * Quaternion.FromToRotation(Vector3.forward, flat);
    }
}

public class Animator : Component
{
    public Dictionary<string, bool> bools = new();
    public HashSet<string> triggers = new();

    public void SetBool(string name, bool value) => bools[name] = value;
    /// <summary>
    /// Triggers stay in the set until cleared by hand in this stub, unlike Unity, where a
    /// transition that uses a trigger resets it.
    /// </summary>
    public void SetTrigger(string name) => triggers.Add(name);
}

public class CharacterController : Component
{
    /// <summary>
    /// The motion is added to the position with no collision or sliding in this stub, unlike Unity,
    /// whose controller stops at colliders in the way.
    /// </summary>
    public void Move(Vector3 motion) => transform.position += motion;
}

public class Collider : Component
{
    public Vector3 size = Vector3.one;
}

public class Material
{
    public Vector2 mainTextureOffset;
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public Collider collider;
}

public static class Physics
{
    // The nearest hit, but none overlapped at the start; orientation is not used.
    public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance)
    {
        hitInfo = default;
        // Each collider is taken as an axis-aligned box of its size around its position, with its
        // rotation ignored, unlike Unity, which uses the collider's real shape and rotation.
        foreach (Collider collider in Engine.components.OfType<Collider>())
        {
            // The centre enters the collider grown by the box.
            Vector3 at = collider.transform.position - center, half = collider.size / 2, reach = half + halfExtents, step = direction.normalized, normal = new();
            float enter = float.NegativeInfinity, exit = maxDistance;
            foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
            {
                float along = Vector3.Dot(step, axis), low = Vector3.Dot(at - reach, axis) / along, high = Vector3.Dot(at + reach, axis) / along;
                if (Math.Min(low, high) > enter) (enter, normal) = (Math.Min(low, high), axis * -Math.Sign(along));
                exit = Math.Min(exit, Math.Max(low, high));
            }
            if (!(enter >= 0 && enter <= exit)) continue;
            maxDistance = enter;
            Vector3 moved = step * enter - at;
            moved = new(Math.Clamp(moved.x, -half.x, half.x), Math.Clamp(moved.y, -half.y, half.y), Math.Clamp(moved.z, -half.z, half.z));
            hitInfo = new RaycastHit { point = collider.transform.position + moved, normal = normal, collider = collider };
        }
        return hitInfo.collider != null;
    }
}

public record struct Vector2(float x, float y)
{
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 one => new(1, 1, 1);

    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new();

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// AngleAxis(+angle, right) turns forward down.
public struct Quaternion
{
    Numerics.Quaternion q;

    static Numerics.Vector3 N(Vector3 v) => new(v.x, v.y, v.z);

    public static Quaternion identity => new() { q = Numerics.Quaternion.Identity };
    internal Quaternion inverse => new() { q = Numerics.Quaternion.Inverse(q) };

    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new() { q = Numerics.Quaternion.CreateFromAxisAngle(N(axis.normalized), angle * MathF.PI / 180) };

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
        Numerics.Vector3 from = N(fromDirection.normalized), to = N(toDirection.normalized);
        float w = 1 + Numerics.Vector3.Dot(from, to);
        // Opposite: half a turn.
        Numerics.Vector3 axis = Numerics.Vector3.Cross(from, w > 1e-6f ? to : MathF.Abs(from.X) < 0.9f ? Numerics.Vector3.UnitX : Numerics.Vector3.UnitY);
        return new() { q = Numerics.Quaternion.Normalize(new(axis, w)) };
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        Numerics.Vector3 v = Numerics.Vector3.Transform(N(point), rotation.q);
        return new(v.X, v.Y, v.Z);
    }
}

public static class Mathf
{
    public const float PI = MathF.PI;

    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
}

public class AnimationCurve
{
    Func<float, float> line;

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
        new() { line = time => valueStart + (valueEnd - valueStart) * Math.Clamp((time - timeStart) / (timeEnd - timeStart), 0, 1) };

    public float Evaluate(float time) => line(time);
}
