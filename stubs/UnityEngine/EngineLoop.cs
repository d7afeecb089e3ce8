// Stand-in for the Unity engine, not Unity itself: its 2D ray query, and the loop that the
// example and the tests step in place of Unity's own (this class has no Unity counterpart).
using System.Reflection;

namespace UnityEngine;

public struct RaycastHit2D
{
    public Transform transform;
}

public static class Physics2D
{
    // The nearest collider on the masked layers that the ray meets within the distance, at 0 if around its start.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var unit = direction.normalized;
        var hit = new RaycastHit2D();
        foreach (var collider in EngineLoop.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            var toCentre = collider.transform.position - (Vector3)origin;
            float along = toCentre.x * unit.x + toCentre.y * unit.y;
            float outside = toCentre.x * toCentre.x + toCentre.y * toCentre.y - collider.radius * collider.radius;
            float entry = outside <= 0 ? 0
                : along > 0 && along * along >= outside ? along - MathF.Sqrt(along * along - outside) : float.PositiveInfinity;
            if (entry <= distance)
            {
                distance = entry;
                hit.transform = collider.transform;
            }
        }
        return hit;
    }
}

// Plays Unity's loop for all GameObjects made since Clear, a 0.02 s physics step a call.
public static class EngineLoop
{
    public static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Clear()
    {
        objects.Clear();
        invokes.Clear();
        touching.Clear();
        Time.time = 0;
    }

    public static void Step()
    {
        var behaviours = Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var behaviour in behaviours) Awake(behaviour);
        foreach (var behaviour in behaviours) Send(behaviour, "FixedUpdate");
        foreach (var body in Live().SelectMany(o => o.components.OfType<Rigidbody2D>()))
            body.transform.position += body.velocity * Time.deltaTime;

        var colliders = Colliders().ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (a, b) = (colliders[i], colliders[j]);
                if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    now.Add((a, b));
            }
        foreach (var pair in now) Trigger(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        foreach (var pair in touching.Except(now)) Trigger(pair, "OnTriggerExit2D");
        touching = now;

        Time.time += Time.deltaTime;
        // Half a step of slack for the float sums of the steps.
        foreach (var call in invokes.Where(c => c.time <= Time.time + Time.deltaTime / 2).ToList())
        {
            invokes.Remove(call);
            Send(call.behaviour, call.method);
        }
        objects.RemoveAll(o => o.destroyed);
    }

    internal static IEnumerable<Collider2D> Colliders() => Live().SelectMany(o => o.components.OfType<Collider2D>());

    internal static void Awake(MonoBehaviour behaviour)
    {
        if (behaviour.awake) return;
        behaviour.awake = true;
        Send(behaviour, "Awake");
    }

    static List<GameObject> Live() => objects.Where(o => o.activeSelf && !o.destroyed).ToList();

    static void Trigger((Collider2D a, Collider2D b) pair, string message)
    {
        foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>())
                Send(behaviour, message, other);
    }

    // Messages are found by name, private ones too, as Unity does.
    static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
}
