// Stand-in for the Unity engine: the members the scripts call; its own SceneRunner plays the frames.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
public class HideInInspectorAttribute : Attribute { }
public class SerializeFieldAttribute : Attribute { }

public record struct Vector2(float x, float y)
{
    public static Vector2 down => new(0, -1);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

/// <summary>
/// Only x and y are kept, and == compares them exactly; Unity's Vector3 also has z, and its ==
/// treats nearly equal vectors as equal.
/// </summary>
public record struct Vector3(float x, float y)
{
    public static Vector3 zero => new(0, 0);
    public static Vector3 left => new(-1, 0);
    public static Vector3 right => new(1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color black => new(0, 0, 0, 1);
}

public record struct LayerMask(int value)
{
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new(value);
}

public static class Mathf
{
    public static float Abs(float f) => MathF.Abs(f);
}

public static class Random
{
    /// <summary>
    /// This never returns max, while Unity's float Range can.
    /// </summary>
    public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
}

public static class Time
{
    public static float deltaTime, time;
}

public record WaitForSeconds(float Seconds);

public class Object
{
    public string name;

    /// <summary>
    /// True for any non-null reference, even after Destroy; Unity's returns false for a destroyed
    /// object.
    /// </summary>
    public static implicit operator bool(Object obj) => obj != null;

    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);

    public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        var map = new Dictionary<Object, Object>();
        GameObject copy = source.Copy(map, parent);
        if (worldSpace)
            copy.transform.position = source.transform.position;
        // References to parts of the original point at the copy's parts.
        foreach (Component component in map.Values.OfType<Component>())
        {
            foreach (FieldInfo field in component.GetType().GetFields(MonoBehaviour.Members))
            {
                if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object part))
                    field.SetValue(component, part);
            }
        }
        copy.Refresh();
        return (T)map[original];
    }

    /// <summary>
    /// Switches the object off and drops it from the scene at once, and takes only a GameObject;
    /// Unity destroys at the end of the frame and also accepts components.
    /// </summary>
    public static void Destroy(Object obj)
    {
        ((GameObject)obj).SetActive(false);
        GameObject.All.Remove((GameObject)obj);
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> All = new();
    internal readonly List<Component> Components = new();
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        transform = Add(new Transform());
        All.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Refresh();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = Add(new T());
        Refresh();
        return component;
    }

    public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

    private T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        Components.Add(component);
        return component;
    }

    // Starts or stops the scripts below whose state changed.
    internal void Refresh()
    {
        Components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.Sync());
        foreach (Transform child in transform)
            child.gameObject.Refresh();
    }

    internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
    {
        var copy = new GameObject(name) { activeSelf = activeSelf };
        copy.transform.SetParent(parent);
        (map[this], map[transform]) = (copy, copy.transform);
        (copy.transform.localPosition, copy.transform.localScale) = (transform.localPosition, transform.localScale);
        foreach (Component component in Components.Skip(1))
            map[component] = copy.Add(component.Clone());
        foreach (Transform child in transform)
            child.gameObject.Copy(map, copy.transform);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Clone()
    {
        var copy = (Component)MemberwiseClone();
        copy.Unshare();
        return copy;
    }

    // Gives a copy its own state.
    internal virtual void Unshare() { }
}

public class Transform : Component, IEnumerable
{
    public Vector3 localPosition, localScale = new Vector3(1, 1);
    public Transform parent { get; private set; }

    /// <summary>
    /// Only adds the local offsets up the chain; Unity's also applies each parent's rotation and
    /// scale.
    /// </summary>
    public Vector3 position
    {
        get => (parent?.position ?? Vector3.zero) + localPosition;
        set => localPosition = value - (parent?.position ?? Vector3.zero);
    }

    public void SetParent(Transform newParent)
    {
        Vector3 world = position;
        parent = newParent;
        position = world;
    }

    public void Translate(Vector3 translation) => localPosition += translation;
    public IEnumerator GetEnumerator() => GameObject.All.Where(g => g.transform.parent == this).Select(g => g.transform).ToList().GetEnumerator();
}

public class MonoBehaviour : Component
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private List<IEnumerator> _routines = new();
    private bool _awake;
    internal bool IsOn, Started;

    public void StartCoroutine(IEnumerator routine)
    {
        _routines.Add(Run(routine));
        Resume(_routines.Last());
    }

    public void StopAllCoroutines() => _routines.Clear();

    // A script gets messages only while it is on.
    internal void Call(string method, params object[] args) => (IsOn ? GetType().GetMethod(method, Members) : null)?.Invoke(this, args);

    internal void Sync()
    {
        if (IsOn == gameObject.activeInHierarchy)
            return;
        Call("OnDisable");
        _routines.Clear();
        IsOn = !IsOn;
        if (IsOn && !_awake)
            Call("Awake");
        _awake |= IsOn;
        Call("OnEnable");
    }

    internal void Resume() => _routines.ToList().ForEach(Resume);

    private void Resume(IEnumerator routine)
    {
        if (_routines.Contains(routine) && !routine.MoveNext())
            _routines.Remove(routine);
    }

    // null waits a frame, WaitForSeconds its time, and an IEnumerator runs nested.
    private static IEnumerator Run(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
            IEnumerator wait = routine.Current is IEnumerator nested ? Run(nested) : Wait(Time.time + ((routine.Current as WaitForSeconds)?.Seconds ?? 0));
            while (wait.MoveNext())
                yield return null;
        }
    }

    private static IEnumerator Wait(float until)
    {
        yield return null;
        while (Time.time < until - 0.0001f)
            yield return null;
    }

    internal override void Unshare()
    {
        _routines = new();
        _awake = IsOn = Started = false;
    }
}

public class Material
{
    internal Dictionary<string, Color> Colors = new();
    public void SetColor(string name, Color color) => Colors[name] = color;
    public Color GetColor(string name) => Colors.GetValueOrDefault(name);
}

public class Renderer : Component
{
    public Material material = new();
    internal override void Unshare() => material = new Material { Colors = new(material.Colors) };
}

public class MeshRenderer : Renderer { }

public class LineRenderer : Renderer
{
    private Vector3[] _positions = new Vector3[2];
    public bool useWorldSpace;
    public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    public Vector3 GetPosition(int index) => _positions[index];

    internal override void Unshare()
    {
        base.Unshare();
        _positions = (Vector3[])_positions.Clone();
    }
}

public class Rigidbody2D : Component { }

public class TextMesh : Component
{
    public string text;
}

public class AudioClip : Object { }

// The audio device writes down what it plays.
public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{Time.time,7:0.00}  sound {clip.name}");
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new(1, 1);
    internal Vector3 Center => transform.position;
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public Vector2 point;
}

public static class Physics2D
{
    private static HashSet<(BoxCollider2D, BoxCollider2D)> _touching = new();

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        List<BoxCollider2D> boxes = Active().FindAll(box => (layerMask & 1 << box.gameObject.layer) != 0);
        // Steps 0.001 along the ray, so the hit point can lie up to one step inside the box; Unity
        // reports the exact surface point.
        for (float d = 0; d <= distance; d += 0.001f)
        {
            Vector2 point = new(origin.x + direction.x * d, origin.y + direction.y * d);
            BoxCollider2D box = boxes.Find(box => Overlap(box, point, default));
            if (box != null)
                return new RaycastHit2D { collider = box, point = point };
        }
        return default;
    }

    private static bool Overlap(BoxCollider2D box, Vector3 center, Vector2 size) => Math.Abs(box.Center.x - center.x) * 2 <= box.size.x + size.x && Math.Abs(box.Center.y - center.y) * 2 <= box.size.y + size.y;

    private static List<BoxCollider2D> Active() => GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<BoxCollider2D>()).ToList();

    // Raises OnTriggerEnter2D when a trigger starts to overlap a collider.
    internal static void Simulate()
    {
        List<BoxCollider2D> boxes = Active();
        // Triggers report here with no Rigidbody2D, and only to the trigger's own scripts; Unity
        // needs a Rigidbody2D on one of the pair and messages both.
        HashSet<(BoxCollider2D, BoxCollider2D)> touching = boxes.Where(box => box.isTrigger).SelectMany(trigger => boxes.Where(other => other != trigger && Overlap(trigger, other.Center, other.size)).Select(other => (trigger, other))).ToHashSet();
        foreach ((BoxCollider2D trigger, BoxCollider2D other) in touching.Except(_touching))
            trigger.gameObject.Components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call("OnTriggerEnter2D", other));
        _touching = touching;
    }
}

// Step plays one frame of the given length; Clear empties the scene.
public static class SceneRunner
{
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        List<MonoBehaviour> live = GameObject.All.SelectMany(g => g.Components.OfType<MonoBehaviour>()).Where(b => b.IsOn).ToList();
        foreach (MonoBehaviour behaviour in live.Where(b => b.IsOn && !b.Started))
        {
            behaviour.Started = true;
            behaviour.Call("Start");
        }
        Physics2D.Simulate();
        live.ForEach(b => b.Call("Update"));
        live.ForEach(b => b.Resume());
        DG.Tweening.Tweener.StepAll(deltaTime);
    }

    public static void Clear() => GameObject.All.Clear();
}
