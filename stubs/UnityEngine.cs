// Stand-in for the part of the Unity engine that the scripts call, plus the few members the host
// (example/) needs to play the Unity player's part. It is not Unity: nothing is rendered or simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString()
        {
            return name;
        }
    }

    public class SerializeField : Attribute { }

    public class GameObject : Object
    {
        /// <summary>Host side: every object of the loaded scene, in the order they were made.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Only active objects are found, as in Unity.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        /// <summary>Calls the named method, private or public, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>This object's components of type T, then those of its children, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.components.OfType<T>()
                .Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 eulerAngles { get; set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>Turns by the given degrees about each axis, kept within 0..360.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Vector3 e = eulerAngles;
            eulerAngles = new Vector3((e.x + xAngle) % 360, (e.y + yAngle) % 360, (e.z + zAngle) % 360);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>Host side: the real length of the current frame in seconds.</summary>
        public static float unscaledDeltaTime;

        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
    }

    public static class Input
    {
        /// <summary>The device's tilt; the host sets it in place of the accelerometer.</summary>
        public static Vector3 acceleration;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>The bundle id from the player settings; a placeholder here.</summary>
        public static string identifier = "com.example.trucks";

        /// <summary>No browser or store here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    /// <summary>Kept in memory for the run; a missing key, or one of the other type, reads 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static float GetFloat(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is float f ? f : 0;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    /// <summary>Plays nothing; keeps what was asked of it.</summary>
    public class AudioSource : Component
    {
        public float volume = 1;
        public AudioClip clip;
        public bool mute;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip oneShot) { }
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
        public Sprite sprite;
    }

    public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>As in Unity, a load takes place at the end of the frame; the host finishes it.</summary>
    public static class SceneManager
    {
        static Scene active;
        static int requested = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            requested = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>Host side: makes the requested scene active and drops the old scene's objects;
        /// returns its build index, or -1 when none was requested.</summary>
        public static int FinishLoad()
        {
            int index = requested;
            if (index >= 0)
            {
                GameObject.all.Clear();
                active = new Scene { buildIndex = index };
                requested = -1;
            }
            return index;
        }
    }
}
