// Not Unity API: the small host-facing side of the engine stand-in. The host and the tests
// register scenes and prefabs, load a scene, step frames, set input and read what is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static List<(string, string, string)> s_Messages = new List<(string, string, string)>();

        // Where every printed line goes: Debug.Log, the robot's lines, scene loads.
        public static Action<string> output = Console.WriteLine;

        // Raised once a frame before Update (the plug-in stand-ins do their timed work there).
        public static event Action frameStarted;

        // Raised by Reset: the stand-ins clear their own state.
        public static event Action reset;

        public static string activeScene
        {
            get { return Engine.s_ActiveScene; }
        }

        public static IReadOnlyList<Exception> errors
        {
            get { return Engine.s_Errors; }
        }

        // Every object of the loaded scenes, depth first; the kept ones last.
        public static IEnumerable<GameObject> objects
        {
            get { return Engine.AllSceneObjects(); }
        }

        public static bool quitRequested
        {
            get { return Application.quitRequested; }
        }

        public static void Print(string line)
        {
            output(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.s_SceneBuilders[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.s_PrefabBuilders[path] = build;
        }

        // Builds a prefab asset: objects made inside build() belong to no scene and never wake.
        internal static GameObject BuildPrefab(string path)
        {
            if (Engine.s_Assets.TryGetValue(path, out Object asset))
                return asset as GameObject;
            if (!Engine.s_PrefabBuilders.TryGetValue(path, out Func<GameObject> build))
                return null;
            bool was = Engine.s_BuildingAsset;
            Engine.s_BuildingAsset = true;
            try
            {
                GameObject go = build();
                Engine.s_Assets[path] = go;
                return go;
            }
            finally
            {
                Engine.s_BuildingAsset = was;
            }
        }

        // Loads a scene at once (the first scene, or a test's start).
        public static void LoadScene(string name)
        {
            Engine.LoadNow(name);
        }

        // Runs one frame of the given length.
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            foreach ((string obj, string method, string arg) in s_Messages.ToArray())
            {
                s_Messages.RemoveAt(0);
                GameObject go = GameObject.Find(obj);
                if (go != null)
                    go.SendMessage(method, arg);
            }
            Engine.Frame();
            Input.EndFrame();
        }

        // A message for an object by name, delivered on the next frame (UnitySendMessage).
        public static void SendMessage(string objectName, string method, string arg)
        {
            s_Messages.Add((objectName, method, arg));
        }

        // The keys go down on the next frame and come up on the frames after, last first.
        public static void PressKeys(params KeyCode[] keys)
        {
            Input.PressKeys(keys);
        }

        public static void SetMouse(Vector2 position, bool held)
        {
            Input.SetMouse(position, held);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        // Destroys every object and forgets the scene; registrations stay.
        public static void Reset()
        {
            Engine.Clear();
            s_Messages.Clear();
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
            reset?.Invoke();
        }

        internal static void RaiseFrameStarted()
        {
            frameStarted?.Invoke();
        }
    }
}
