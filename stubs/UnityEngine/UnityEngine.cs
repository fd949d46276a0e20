// Stand-in for the Unity engine, which no registry serves: only what src/ and example/ call, done
// plainly. It draws nothing, and a sound is a printed line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var copy = (GameObject)original.MemberwiseClone();
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        GameObject.all.Add(copy);
        copy.transform.parent = parent;
        copy.transform.position = position;
        return copy;
    }

    // Like Unity's, these find components on active objects only.
    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        all.Add(this);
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
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public Quaternion rotation;

    // Children move with their parent.
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    // Unity runs a plain method started by name.
    public void StartCoroutine(string methodName) => Call(methodName);

    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public enum RigidbodyConstraints2D { None }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1, angularVelocity, rotation;
    public RigidbodyConstraints2D constraints;
    public void AddTorque(float torque) => angularVelocity += torque;
}

public class BoxCollider2D : Component
{
    public Vector2 size = new(1, 1);
    public bool isTrigger;
}

public class Collision2D
{
    public GameObject gameObject;
}

public class Camera : Component
{
    public float orthographicSize = 5;
    public int pixelWidth = 800, pixelHeight = 600;

    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position +
        new Vector3((2 * p.x / pixelWidth - 1) * orthographicSize * pixelWidth / pixelHeight, (2 * p.y / pixelHeight - 1) * orthographicSize, p.z);
}

public class Sprite : Object { }
public class AudioClip : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Animator : Component
{
    Dictionary<string, int> ints = new();
    public void SetInteger(string name, int value) => ints[name] = value;
    public int GetInteger(string name) => ints.GetValueOrDefault(name);
}

public class AudioSource : Component
{
    public AudioClip clip;
    public bool isPlaying;

    public void Play()
    {
        // isPlaying stays true from here on in this stub, whereas Unity clears it when the clip
        // has finished.
        isPlaying = true;
        Console.WriteLine("sound: " + clip?.name);
    }
}

public static class Random
{
    static System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
}

public static class Time
{
    /// <summary>
    /// Unlike Unity, where deltaTime varies from frame to frame, this stub keeps a fixed 0.02
    /// seconds, used by Update and FixedUpdate alike.
    /// </summary>
    public static float deltaTime = 0.02f;
}

public static class Input
{
    // Set by the host, as the keyboard would.
    public static Dictionary<string, float> axes = new();
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
}

// Kept in a file beside the program.
public static class PlayerPrefs
{
    static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    static Dictionary<string, int> ints = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();

    public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) { ints[key] = value; File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value)); }
    public static void Save() { } // SetInt has written it already.
    public static void DeleteAll() { ints.Clear(); File.Delete(file); }
}

public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Unity's Quit ends the player; in this stub it only raises quitting, so a handler must end
    /// the process.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

// The frames, which Unity runs itself.
public static class Engine
{
    static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Step();
    }

    public static void Step()
    {
        SceneManager.Load();
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        // Unity calls FixedUpdate on a fixed timestep, possibly zero or several times per frame
        // and before Update; this stub calls each once per frame, Update first.
        foreach (var method in new[] { "Update", "FixedUpdate" })
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started)) b.Call(method);

        foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
        {
            rb.velocity.y -= 9.81f * rb.gravityScale * Time.deltaTime;
            rb.transform.position += (Vector3)rb.velocity * Time.deltaTime;
            rb.rotation += rb.angularVelocity * Time.deltaTime;
        }

        // Boxes that start to overlap, one of them with a Rigidbody2D, are a new contact.
        var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(c => !c.isTrigger).ToList();
        var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
                if (Overlap(boxes[i], boxes[j]) && (boxes[i].GetComponent<Rigidbody2D>() ?? boxes[j].GetComponent<Rigidbody2D>()) != null)
                    now.Add((boxes[i], boxes[j]));
        // Unlike Unity, a contact here only raises OnCollisionEnter2D; the bodies are not pushed
        // apart or stopped, and trigger boxes get no message at all.
        foreach (var (a, b) in now.Except(contacts))
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>())
                    mb.Call("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        contacts = now;
    }

    static bool Overlap(BoxCollider2D a, BoxCollider2D b)
    {
        Vector3 d = a.transform.position - b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
        return Math.Abs(d.x) * 2 < a.size.x * sa.x + b.size.x * sb.x && Math.Abs(d.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
    }
}
