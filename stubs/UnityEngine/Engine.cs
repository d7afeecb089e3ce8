// Stand-in for the Unity engine, not Unity itself: only the objects, components, values, maths,
// time, log and layers that the game scripts, the example and the tests call.
namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // Takes effect at the end of the loop's step.
    public static void Destroy(Object obj) => obj.destroyed = true;

    // The copy is active and awake at once; an inactive prefab itself never gets messages.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
        copy.transform.position = position;
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (var behaviour in copy.components.OfType<MonoBehaviour>()) EngineLoop.Awake(behaviour);
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        EngineLoop.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => activeSelf = value;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class MonoBehaviour : Component
{
    internal bool awake;
    public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.time + time));
}

public class Transform : Component
{
    Vector3 localPosition;
    // A child follows its parent (set it where the parent stands: no world position is kept).
    public Transform parent;
    public Vector3 eulerAngles { get; private set; }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    // A turn about z alone, read from 0 to 360.
    public void Rotate(Vector3 eulers) => eulerAngles = new Vector3(0, 0, ((eulerAngles.z + eulers.z) % 360 + 360) % 360);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

// A circle around its object's position.
public class Collider2D : Component
{
    public bool isTrigger;
    public float radius = 0.5f;
}

// Holds the triggers that are set; no state machine of its own.
public class Animator : Component
{
    readonly HashSet<string> triggers = new();
    public float speed = 1;
    public void SetTrigger(string name) => triggers.Add(name);
    public void ResetTrigger(string name) => triggers.Remove(name);
    public bool GetBool(string name) => triggers.Contains(name);
}

public class HideInInspector : Attribute { }

public class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public Vector2 normalized => x == 0 && y == 0 ? this : this * (1 / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
}

public struct Quaternion
{
    public static Quaternion identity => new();
}

public static class Mathf
{
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Time
{
    public static float deltaTime => 0.02f;
    public static float time { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public struct LayerMask
{
    // The project's layers: "Player" is user layer 8.
    public static int NameToLayer(string layerName) => layerName == "Player" ? 8 : -1;
}
