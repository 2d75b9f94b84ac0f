// Stand-in for Unity's runtime services: Debug, Time, Input (set by the host), Screen,
// Application (platform Android; persistentDataPath from the setting PERSISTENT_DATA_PATH),
// Resources (registered prefabs; .json TextAssets and placeholder sprites from the Resources folder
// of the output), TextAsset and WWW (file:// URLs read at once).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            EngineHost.Print("error: " + message);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static List<KeyCode> s_Releasing = new List<KeyCode>();
        private static bool s_Mouse, s_MouseDown, s_MouseUp;
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        /// <summary>
        /// Only button 0 is tracked here, and any other button always gives false; Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Mouse;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_MouseUp;
        }

        // The keys go down together on the next frame, then come up one a frame, last first
        // (so Ctrl+T releases T while Ctrl is still held).
        internal static void PressKeys(KeyCode[] keys)
        {
            foreach (KeyCode k in keys)
            {
                s_Held.Add(k);
                s_Down.Add(k);
            }
            s_Releasing.AddRange(keys);
        }

        internal static void SetMouse(Vector2 position, bool held)
        {
            mousePosition = position;
            if (held != s_Mouse)
            {
                s_MouseDown = held;
                s_MouseUp = !held;
            }
            s_Mouse = held;
        }

        internal static void SetTouches(Touch[] touches)
        {
            s_Touches = touches;
        }

        internal static void EndFrame()
        {
            s_Up.Clear();
            if (s_Down.Count == 0 && s_Releasing.Count > 0)
            {
                KeyCode k = s_Releasing[s_Releasing.Count - 1];
                s_Releasing.RemoveAt(s_Releasing.Count - 1);
                s_Held.Remove(k);
                s_Up.Add(k);
            }
            s_Down.Clear();
            s_MouseDown = false;
            s_MouseUp = false;
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Releasing.Clear();
            s_Mouse = s_MouseDown = s_MouseUp = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the current window or display size.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string dataPath
        {
            // The program's own directory, with any trailing separator cut; Unity gives the game's
            // data folder, which on Android is the .apk path.
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            // A plain folder beside the program here; on Android, Unity gives a path inside the
            // .apk that File cannot read.
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // With the setting unset or empty, a .robot-game folder in the user's home is
                // used; whichever path is chosen is created on each read.
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".robot-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            // Only raises a flag here; Unity's player closes the application.
            quitRequested = true;
        }
    }

    public class TextAsset : Object
    {
        private string m_Text;

        internal TextAsset(byte[] bytes)
        {
            m_Text = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text
        {
            get { return m_Text; }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = EngineHost.BuildPrefab(path);
                if (prefab != null)
                    return prefab;
            }
            if (Engine.s_Assets.TryGetValue(key, out Object cached))
                return cached;
            string file = Application.dataPath + "/Resources/" + path;
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".json"))
                asset = new TextAsset(File.ReadAllBytes(file + ".json")) { name = Path.GetFileName(path) };
            if (asset == null && systemTypeInstance.IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
                asset = Sprite.FromPng(File.ReadAllBytes(file + ".png"), Path.GetFileName(path));
            if (asset != null)
                Engine.s_Assets[key] = asset;
            return asset;
        }
    }

    public class WWW
    {
        private byte[] m_Bytes;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
                m_Bytes = new byte[0];
            }
        }

        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public int size
        {
            get { return m_Bytes.Length; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_Bytes); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, the scene changes at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.s_PendingScene = sceneName;
        }
    }
}
