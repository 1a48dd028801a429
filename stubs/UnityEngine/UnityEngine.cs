// Plain stand-in for the Unity engine: the members that the scripts call, and the player's frame
// and quit calls.
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine;

public class Object {

    public virtual string name { get; set; }

    // Copies a GameObject with its components, field by field, and its active state.
    public static Object Instantiate(Object original) {
        // Unlike Unity, only a GameObject can be copied here. Children are not copied, and the
        // copy gets a fresh Transform at the origin rather than the source's position.
        GameObject source = (GameObject)original;
        GameObject copy = new GameObject(source.name);
        // The copied components are shallow clones, so their references still point at the
        // originals; Unity instead remaps references within the copied hierarchy.
        source.components.Skip(1).ToList().ForEach(component => copy.Add((Component)component.MemberwiseClone()));
        copy.active = source.active;
        return copy;
    }

    // No scene is loaded here.
    public static void DontDestroyOnLoad(Object target) {
    }
}

public class GameObject : Object {

    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    public bool active = true;

    public GameObject(string name) {
        this.name = name;
        this.Add(new Transform());
        all.Add(this);
    }

    public Transform transform => (Transform)this.components[0];

    public T AddComponent<T>() where T : Component, new() => (T)this.Add(new T());

    public void SetActiveRecursively(bool state) {
        this.active = state;
        this.transform.children.ForEach(child => child.gameObject.SetActiveRecursively(state));
    }

    internal Component Add(Component component) {
        component.gameObject = this;
        this.components.Add(component);
        // Awake runs as soon as a component is added, even on an inactive object; Unity waits
        // until the object is activated.
        Application.Send(component, "Awake");
        return component;
    }
}

public class Component : Object {

    public GameObject gameObject { get; internal set; }
    public Transform transform => this.gameObject.transform;
    public override string name { get => this.gameObject.name; set => this.gameObject.name = value; }
}

public class Transform : Component {

    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 position;
    public int childCount => this.children.Count;
    /// <summary>
    /// Setting parent only appends to the new parent's children and has no getter, unlike Unity,
    /// which also detaches the transform from its old parent.
    /// </summary>
    public Transform parent { set => value.children.Add(this); }

    public Transform GetChild(int index) => this.children[index];
}

public struct Vector3 {

    public float x, y, z;
}

public class MonoBehaviour : Component {

    public void StartCoroutine(IEnumerator routine) {
        if (routine.MoveNext()) {
            Application.coroutines.Add(routine);
        }
    }
}

public class Camera : Component {

    /// <summary>
    /// Unity picks the camera tagged MainCamera; this stub returns the first camera on an active
    /// object.
    /// </summary>
    public static Camera main => GameObject.all.SelectMany(o => o.components).OfType<Camera>().FirstOrDefault(c => c.gameObject.active);
}

// No sound device: playing only records that it was played.
public class AudioSource : Component {

    public bool isPlaying { get; private set; }

    public void Play() {
        this.isPlaying = true;
    }
}

public static class Time {

    public static float deltaTime { get; internal set; }
}

public static class SystemInfo {

    public static string deviceModel => RuntimeInformation.OSArchitecture.ToString();
    public static string deviceName => Environment.MachineName;
    public static string operatingSystem => RuntimeInformation.OSDescription;
    public static string deviceUniqueIdentifier => Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(deviceName)));
}

public enum iPhoneGeneration { Unknown }

public static class iPhoneSettings {

    public static iPhoneGeneration generation => iPhoneGeneration.Unknown;
}

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public static class Application {

    internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable()
        ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

    // Calls Start once, then Update, on each MonoBehaviour of an active object, and resumes each
    // coroutine unless the WWW that it yielded is not done.
    public static void Frame(float deltaTime) {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour behaviour in behaviours().Where(b => b.gameObject.active)) {
            if (started.Add(behaviour)) {
                Send(behaviour, "Start");
            }
            Send(behaviour, "Update");
        }
        foreach (IEnumerator routine in coroutines.ToList()) {
            if (!(routine.Current is WWW www && !www.isDone) && !routine.MoveNext()) {
                coroutines.Remove(routine);
            }
        }
    }

    public static void Quit() {
        behaviours().ForEach(behaviour => Send(behaviour, "OnApplicationQuit"));
    }

    private static List<MonoBehaviour> behaviours() => GameObject.all.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

    // Finds a script's method by name, private ones too, as the engine does.
    internal static void Send(Component component, string message) {
        component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(component, null);
    }
}

public class WWW {

    private static readonly HttpClient client = new HttpClient();
    private readonly Task request;

    public WWW(string url) => this.request = client.GetAsync(url);

    public bool isDone => this.request.IsCompleted;

    public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
}
