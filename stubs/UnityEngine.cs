// Stand-in for the Unity engine (UnityEngine): not Unity. A plain frame loop over GameObjects and
// their components, with the members the game's scripts and the player call, behaving as a Unity
// player does: Start before the first Update, coroutines, Destroy at the end of the frame, the Unity
// copies of materials and meshes a renderer or filter hands out, and raycasts against sphere colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj) { Engine.destroyed.Add(obj); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be instantiated here; Unity also accepts a component and
            // clones its object.
            var prefab = (GameObject)original;
            var copy = new GameObject(prefab.name + "(Clone)") { tag = prefab.tag };
            copy.components.Clear();
            foreach (var c in prefab.components)
            {
                var clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.objects.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene) Engine.objects.Add(this);
        }

        /// <summary>The player's side: a prefab, kept out of the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public Transform transform { get { return (Transform)components[0]; } }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        /// <summary>
        /// Looks only on this object, unlike Unity, which also searches its children.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component { return GetComponent<T>(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

        /// <summary>Calls the named method on every behaviour that has it, logging what it throws.</summary>
        public void SendMessage(string methodName)
        {
            // A message that no behaviour has is skipped silently, unlike Unity, whose default
            // requires a receiver and logs an error.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

        public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
        public Vector3 TransformVector(Vector3 vector) { return rotation * vector; }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.coroutines.Add(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitOn;
        internal int frame;
        internal float until;

        /// <summary>Runs to the next yield; false once the routine has ended or thrown.</summary>
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return false;
            }
            waitOn = routine.Current;
            frame = Engine.frameCount;
            if (waitOn is WaitForSeconds) until = Time.time + ((WaitForSeconds)waitOn).seconds;
            return true;
        }

        internal bool Ready
        {
            get
            {
                if (waitOn is WWW) return ((WWW)waitOn).isDone;
                if (waitOn is WaitForSeconds) return Time.time >= until;
                // Any other yielded value, a nested Coroutine included, resumes on the next frame;
                // Unity waits for a yielded coroutine to finish.
                return Engine.frameCount > frame;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The player's side of the loop: runs frames and keeps what was printed and what failed.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<Object> destroyed = new HashSet<Object>();
        internal static int frameCount;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every line the stand-in printed: logs, sounds, URLs opened, scene changes.</summary>
        public static List<string> Printed = new List<string>();
        /// <summary>Every exception a message or coroutine threw.</summary>
        public static List<string> Errors = new List<string>();

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        public static void Print(string line)
        {
            Printed.Add(line);
            Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e.ToString());
            Print("exception: " + e.GetType().Name + ": " + e.Message);
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || destroyed.Contains(b.gameObject)) return;
            try { m.Invoke(b, null); }
            catch (Exception e) { LogException(e); }
        }

        public static void Frame()
        {
            frameCount++;
            // Time advances by a fixed Time.deltaTime each frame rather than the measured frame
            // time, as in Unity.
            Time.time += Time.deltaTime;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (destroyed.Contains(c.owner.gameObject) || !objects.Contains(c.owner.gameObject)) coroutines.Remove(c);
                else if (c.Ready && !c.Step()) coroutines.Remove(c);
            }
            GUI.BeginFrame();
            // OnGUI runs once a frame; Unity calls it once per GUI event, often several times a
            // frame.
            foreach (var b in behaviours)
            {
                GUI.matrix = Matrix4x4.identity;
                GUI.skin = null;
                Call(b, "OnGUI");
            }
            GUI.EndFrame();
            Input.EndFrame();
            foreach (var o in destroyed)
            {
                if (o is GameObject) objects.Remove((GameObject)o);
                else if (o is Component) ((Component)o).gameObject.components.Remove((Component)o);
            }
            destroyed.Clear();
            SceneManagement.SceneManager.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime) Frame();
        }

        internal static void ClearScene()
        {
            objects.Clear();
            coroutines.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log: " + message); }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string dataPath = AppContext.BaseDirectory;
        public static string persistentDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Prints the URL instead of opening it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("open: " + url); }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    /// <summary>Answers from this machine.</summary>
    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceModel { get { return Environment.MachineName; } }
        public static float batteryLevel { get { return -1f; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount; } }
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    /// <summary>Keeps values in memory.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Nothing here ever stores a value, so every Get returns its default, and nothing
        /// persists, unlike Unity.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) ? (string)v : defaultValue; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public struct Touch
    {
        public int tapCount;
    }

    public static class Input
    {
        static HashSet<string> down = new HashSet<string>();
        static bool mouse;

        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        /// <summary>
        /// The button argument is ignored, so every button reads as the left one.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouse; }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Returns an empty Touch for any index; Unity throws for an index at or past touchCount.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch(); }

        /// <summary>The player's side: a key goes down for the next frame.</summary>
        public static void PressKey(string name) { down.Add(name); }

        /// <summary>The player's side: the left button is pressed (a key down for that frame) or released.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed && !mouse) down.Add("mouse 0");
            mouse = pressed;
        }

        internal static void EndFrame() { down.Clear(); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playingUntil;

        public bool isPlaying { get { return Time.time < playingUntil; } }

        public void Play()
        {
            // A clip's length stays 0 unless it is set, so the source stops playing at once. Play
            // prints a line instead of sounding.
            playingUntil = Time.time + (clip == null ? 0 : clip.length);
            Engine.Print("sound: " + (clip == null ? "none" : clip.name) + " at volume " + volume);
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        /// <summary>
        /// Copies only the name and colour; Unity copies the shader and all properties.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
    }

    /// <summary>Hands out its own copies of the materials it was given on first use, as Unity does.</summary>
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool own;

        public Material[] materials
        {
            get
            {
                // The copies keep the source's name; Unity's instances append " (Instance)".
                if (!own) shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
                own = true;
                return shared;
            }
            set { shared = value; own = false; }
        }

        public Material material
        {
            get { return materials[0]; }
            set
            {
                shared = (Material[])shared.Clone();
                shared[0] = value;
                own = false;
            }
        }

        internal override Component Clone()
        {
            var r = (Renderer)base.Clone();
            r.own = false;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
    }

    /// <summary>Hands out its own copy of the shared mesh on first use, as Unity does.</summary>
    public class MeshFilter : Component
    {
        Mesh shared;
        bool own;

        public Mesh mesh
        {
            get
            {
                if (!own && shared != null) shared = new Mesh { name = shared.name, vertices = shared.vertices };
                own = true;
                return shared;
            }
            set { shared = value; own = true; }
        }

        internal override Component Clone()
        {
            var f = (MeshFilter)base.Clone();
            f.own = false;
            return f;
        }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Casts against the sphere colliders of the scene; a ray ignores the collider it starts in.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            var found = false;
            foreach (SphereCollider s in Object.FindObjectsOfType(typeof(SphereCollider)))
            {
                var toCentre = s.transform.position - origin;
                if (toCentre.magnitude <= s.radius) continue;
                var along = Vector3.Dot(toCentre, dir);
                var square = s.radius * s.radius - (toCentre.sqrMagnitude - along * along);
                if (square < 0) continue;
                var distance = along - (float)Math.Sqrt(square);
                if (distance < 0 || distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
                found = true;
                hitInfo.distance = distance;
                hitInfo.point = origin + dir * distance;
            }
            return found;
        }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp01(float f) { return Math.Clamp(f, 0f, 1f); }
    }
}
