// Stand-in for the Unity engine: a plain replacement with the members that the game's scripts
// and the start call, so that they run as a console program. Engine is the host's side: it steps
// frames (time, Start, store answers, coroutines), sends pauses and sets serialized fields.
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
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = (GameObject)original.MemberwiseClone();
            var map = new Dictionary<object, object> { { original, copy } };
            foreach (var component in original.components)
            {
                map[component] = component.MemberwiseClone();
            }

            copy.components = original.components.Select(component => (Component)map[component]).ToList();
            foreach (var component in copy.components)
            {
                for (var type = component.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Engine.Declared))
                    {
                        var value = field.GetValue(component);
                        if (value != null && map.ContainsKey(value))
                        {
                            field.SetValue(component, map[value]);
                        }
                    }
                }
            }

            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            copy.SetActive(copy.activeSelf);
            return copy;
        }

        /// <summary>
        /// Removes components and sends OnDestroy at once. Unity defers destruction to the end of
        /// the frame and sends OnDisable first.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            var components = gameObject != null ? gameObject.components.ToArray() : new[] { (Component)obj };
            foreach (var component in components)
            {
                component.gameObject.components.Remove(component);
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && MonoBehaviour.Live.Remove(behaviour))
                {
                    Engine.Stop(behaviour);
                    behaviour.Send("OnDestroy");
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            SetActive(activeSelf);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Awake goes to each behaviour the first time its object is active.
        public void SetActive(bool value)
        {
            // Deactivating sends nothing and activating sends no OnEnable, whereas Unity sends
            // OnDisable and OnEnable.
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (value && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    MonoBehaviour.Live.Add(behaviour);
                    behaviour.Send("Awake");
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }

        // Calls the method of that name that takes these arguments, as Unity sends its messages.
        internal void Send(string message, params object[] args)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, Engine.Declared);
                if (method != null && method.GetParameters().Length == args.Length)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; private set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Engine
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static List<Action> answers = new List<Action>();
        private static List<Routine> routines = new List<Routine>();

        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            var due = answers;
            answers = new List<Action>();

            foreach (var behaviour in MonoBehaviour.Live.ToArray())
            {
                if (!behaviour.started && behaviour.gameObject.activeSelf)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }

            foreach (var answer in due)
            {
                answer();
            }

            foreach (var routine in routines.ToArray())
            {
                if (routine.ResumeAt <= Time.time && routine.Owner.gameObject.activeSelf)
                {
                    Resume(routine);
                }
            }
        }

        public static void Pause(bool paused)
        {
            foreach (var behaviour in MonoBehaviour.Live.ToArray())
            {
                behaviour.Send("OnApplicationPause", paused);
            }
        }

        // Sets a serialized field, as Unity's loader does from the scene.
        public static void Set(Object target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, Declared) == null)
            {
                type = type.BaseType;
            }

            type.GetField(field, Declared).SetValue(target, value);
        }

        // A store's answer comes on the next frame, never inside the call.
        internal static void Later(Action answer)
        {
            answers.Add(answer);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            routines.Add(routine);
            Resume(routine);
        }

        internal static void Stop(MonoBehaviour owner)
        {
            routines.RemoveAll(routine => routine.Owner == owner);
        }

        internal static void Clear()
        {
            answers = new List<Action>();
            routines = new List<Routine>();
        }

        private static void Resume(Routine routine)
        {
            if (!routine.Body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }

            var wait = routine.Body.Current as WaitForSeconds;
            routine.ResumeAt = Time.time + (wait != null ? wait.Seconds : 0);
        }

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float ResumeAt;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static Application()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static NetworkReachability internetReachability { get; set; }

        // Quitting ends the scene: every live object is destroyed and nothing pending runs.
        public static void Quit()
        {
            // Unity sends OnApplicationQuit to objects when quitting; this stub does not.
            Debug.Log("Application.Quit");
            foreach (var behaviour in MonoBehaviour.Live.ToArray())
            {
                Object.Destroy(behaviour.gameObject);
            }

            Engine.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR " + message);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Does nothing: values stay in memory and are lost when the process ends, unlike Unity,
        /// which writes them to disk.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Text assets are the files under the Resources folder beside the program.
        public static TextAsset[] LoadAll(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(file => new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) })
                .ToArray();
        }
    }

    public class AssetBundle : Object
    {
    }

    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                // An http URL fails here because only local files are read, unlike Unity, which
                // downloads it.
                File.ReadAllBytes(uri.IsFile ? uri.LocalPath : url);
                assetBundle = new AssetBundle { name = Path.GetFileName(uri.LocalPath) };
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string error { get; private set; }

        public bool isDone
        {
            // Always true because the constructor loads synchronously; Unity's WWW loads in the
            // background.
            get { return true; }
        }

        public float progress
        {
            get { return 1; }
        }

        public AssetBundle assetBundle { get; private set; }

        /// <summary>
        /// Ignores version and caches nothing, unlike Unity, which keeps a versioned copy in its
        /// cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public void Dispose()
        {
            assetBundle = null;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public float length { get; internal set; }
    }

    public class Animation : Component
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;

        public AnimationState this[string name]
        {
            // An unknown name throws KeyNotFoundException here, unlike Unity, which returns null.
            get { return states[name]; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { length = clip.length };
        }

        public void Play(string animation)
        {
            playing = animation;
        }

        public bool IsPlaying(string animation)
        {
            // Stays true until another Play because no animation time passes in this stub; in
            // Unity a non-looping clip stops playing when it ends.
            return playing == animation;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            // Only logs the clip name; no sound is played.
            Debug.Log(string.Format("{0} plays {1}", gameObject.name, clip.name));
        }
    }
}
