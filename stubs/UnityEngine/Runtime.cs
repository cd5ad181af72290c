// Stand-in for UnityEngine's runtime services: Resources, PlayerPrefs (kept in a file), Time, Input and
// Application (both set by the host), Screen, Debug, WWW and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        // The TextAsset of Resources/<path>.xml beside the build.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] pair = line.Split('=');
                            s_values[pair[0]] = int.Parse(pair[1]);
                        }
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Each call rewrites the whole file at once, whereas Unity's PlayerPrefs writes to disk on
        /// Save or when quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;
        internal static float time;
        public static float timeScale = 1;

        public static float deltaTime
        {
            // A fixed 0.02 s step scaled by timeScale, whereas Unity measures the real time of the
            // last frame.
            get { return fixedDeltaTime * timeScale; }
        }
    }

    public enum TouchPhase
    {
        Moved
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    // The player's input for the current frame, set by the host.
    public static class Input
    {
        public static float mouseX;
        public static bool mouseDown;
        public static bool mouseUp;
        public static Touch[] touches = new Touch[0];
        public static KeyCode keyDown = KeyCode.None;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? mouseX : 0;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // The button number is ignored here, whereas Unity answers only for the given button.
            return mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseUp;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed width here, whereas Unity reports the real screen's width.
        /// </summary>
        public static int width = 1080;
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static string persistentDataPath;
        public static event Action quitting;

        public static void Quit()
        {
            // Only logs and raises quitting here, whereas a Unity player shuts down and the Unity
            // editor ignores the call.
            Debug.Log("Application.Quit");
            if (quitting != null)
            {
                quitting();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Downloads http(s) and reads file:// URLs; a coroutine that yields it waits until it is done.
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_http = new HttpClient();
        private readonly Task<byte[]> m_task;

        public WWW(string url)
        {
            m_task = url.StartsWith("file://") ? ReadFile(url.Substring("file://".Length)) : s_http.GetByteArrayAsync(url);
        }

        private static Task<byte[]> ReadFile(string path)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public bool isDone
        {
            get { return m_task.IsCompleted; }
        }

        public string error
        {
            get { return m_task.IsFaulted ? m_task.Exception.InnerException.Message : null; }
        }

        public Texture2D texture
        {
            get { return new Texture2D(m_task.Result); }
        }

        // Nothing native is held here.
        public void Dispose()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
