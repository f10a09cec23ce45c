// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.Events): only the members that the game calls, plus what the start in example/
// needs to play Unity's part. It renders nothing; the scene is built by the start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        public GameObject gameObject;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class RectTransform : Component { }

    public class GameObject : Object
    {
        /// <summary>The live objects of the scene, in the order they were made.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any tag string is accepted here; Unity throws when the tag set is not defined in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf = true;

        public GameObject(string name) { this.name = name; all.Add(this); }

        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method of that name, private ones included, on every component.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList())
            {
                var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Objects without the method are skipped silently, unlike Unity's SendMessage,
                // which by default logs an error when no component receives the message.
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeSelf);

        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeSelf).ToArray();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color c) =>
            string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public class Camera
    {
        public static Camera main = new Camera();
        /// <summary>
        /// Returns the position unchanged, while Unity maps screen to world coordinates through the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum KeyCode { None, Escape, Home }

    public static class Input
    {
        /// <summary>The key that the start holds down for one frame.</summary>
        public static KeyCode keyDown;
        public static Vector3 mousePosition;
        /// <summary>
        /// This always gives false here, so no mouse click is reported, unlike in Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Set directly by the start and not scaled by timeScale, unlike Unity's deltaTime.
        /// </summary>
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static string persistentDataPath = Path.GetFullPath("save");
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>Set by Quit; the start then ends the game.</summary>
        public static bool quitting;
        public static void Quit() => quitting = true;
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opening " + url);
    }

    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs");

        static Dictionary<string, int> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>One object per file under Assets/Resources/path, named after the file, its
        /// "field: value" lines set on the public fields of that name.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder).OrderBy(f => f).Select(file =>
            {
                var asset = (Object)Activator.CreateInstance(systemTypeInstance);
                asset.name = Path.GetFileNameWithoutExtension(file);
                foreach (var line in File.ReadAllLines(file).Where(l => l.Contains(':')))
                {
                    var field = systemTypeInstance.GetField(line.Split(':')[0].Trim());
                    field.SetValue(asset, Convert.ChangeType(line.Substring(line.IndexOf(':') + 1).Trim(), field.FieldType, CultureInfo.InvariantCulture));
                }
                return asset;
            }).ToArray();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public Image image = new Image();
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene asked for; the start builds it afresh after the current frame.</summary>
        public static string sceneToLoad;
        /// <summary>
        /// Only records the name here; Unity itself loads the scene.
        /// </summary>
        public static void LoadScene(string sceneName) => sceneToLoad = sceneName;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
