// Stand-in for the Unity player loop: the loaded objects, the life-cycle messages called by name
// (Awake, Start, Update, LateUpdate, OnDestroy, OnPostRender), coroutines,
// destroy at the end of the frame, and scene loading through the builders the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static bool s_BuildingAsset;
        private static int s_Deferring;
        private static List<Component> s_Deferred = new List<Component>();

        private static List<GameObject> s_Roots = new List<GameObject>();
        private static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static List<Object> s_ToDestroy = new List<Object>();
        internal static Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        internal static string s_PendingScene;
        internal static string s_ActiveScene = "";
        internal static List<Exception> s_Errors = new List<Exception>();
        private static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Clear()
        {
            foreach (GameObject go in s_Roots.ToArray())
                DestroyNow(go);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_ToDestroy.Clear();
            s_Deferred.Clear();
            s_Deferring = 0;
            s_Assets.Clear();
            s_PendingScene = null;
            s_ActiveScene = "";
            s_Errors.Clear();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go))
                s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return s_Roots.IndexOf(go);
        }

        // Every object of the loaded scenes, depth first in hierarchy order; the objects kept with
        // DontDestroyOnLoad come after the scene's (they are drawn on top).
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in s_Roots.Where(r => !r.m_DontDestroy).Concat(s_Roots.Where(r => r.m_DontDestroy)).ToArray())
                AddTree(r, list);
            return list;
        }

        private static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.m_Destroyed)
                return;
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children)
                AddTree(c.m_GameObject, list);
        }

        // ---- life cycle ----

        internal static void BeginDeferred()
        {
            s_Deferring++;
        }

        internal static void EndDeferred()
        {
            if (--s_Deferring > 0)
                return;
            // In Unity the execution order sorts every message, but here the ScriptOrder value
            // only sorts these deferred Awake calls. OrderBy is stable, so scripts of equal order
            // wake in the order they were added.
            List<Component> list = s_Deferred.OrderBy(c => ScriptOrderOf(c.GetType())).ToList();
            s_Deferred.Clear();
            foreach (Component c in list)
                Awake(c);
        }

        private static int ScriptOrderOf(Type t)
        {
            foreach (object a in t.GetCustomAttributes(true))
                if (a.GetType().Name == "ScriptOrder")
                {
                    FieldInfo f = a.GetType().GetField("order");
                    if (f != null)
                        return (int)f.GetValue(a);
                }
            return 0;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !c.m_GameObject.m_IsAsset)
                s_Behaviours.Add(mb);
            if (!c.m_GameObject.m_IsAsset && c.m_GameObject.activeInHierarchy)
            {
                if (s_Deferring > 0)
                    s_Deferred.Add(c);
                else
                    Awake(c);
            }
        }

        // A hierarchy made active (SetActive, a new parent, Instantiate): wake what never woke.
        internal static void Activated(GameObject go)
        {
            if (go.m_IsAsset)
                return;
            List<Component> list = new List<Component>();
            CollectActive(go, list);
            foreach (Component c in list)
            {
                if (c.m_Awoken)
                    c.OnActivated();
                else if (s_Deferring > 0)
                    s_Deferred.Add(c);
                else
                    Awake(c);
            }
        }

        private static void CollectActive(GameObject go, List<Component> list)
        {
            if (!go.m_ActiveSelf)
                return;
            list.AddRange(go.m_Components);
            foreach (Transform c in go.m_Transform.m_Children.ToArray())
                CollectActive(c.m_GameObject, list);
        }

        internal static void RegisterClone(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(root, list);
            foreach (GameObject go in list)
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb)
                        s_Behaviours.Add(mb);
            if (root.activeInHierarchy)
                Activated(root);
        }

        private static void Awake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
                return;
            c.m_Awoken = true;
            c.OnActivated();
            if (c is MonoBehaviour mb)
                Call(mb, "Awake");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null)
                    break;
            }
            s_Methods[(type, name)] = m;
            return m;
        }

        // Calls a message by name, as Unity does; an exception is reported and the game goes on.
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
                return;
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : new object[0];
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            s_Errors.Add(e);
            EngineHost.Print("exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            EngineHost.RaiseFrameStarted();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Started && Runs(mb))
                {
                    mb.m_Started = true;
                    // A Start that returns IEnumerator is invoked and its enumerator dropped, so
                    // none of its body runs, whereas Unity runs such a Start as a coroutine.
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && Runs(mb))
                    Call(mb, "Update");

            RunCoroutines(false);
            Animator.UpdateAll();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && Runs(mb))
                    Call(mb, "LateUpdate");

            // Destroyed objects are gone before rendering, so before the end-of-frame coroutines.
            FlushDestroy();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Runs(mb) && mb.GetComponent<Camera>() != null)
                    Call(mb, "OnPostRender");

            RunCoroutines(true);
            FlushDestroy();

            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadNow(scene);
            }
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.m_GameObject.activeInHierarchy;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            Step(co);
            if (!co.m_Done)
                s_Coroutines.Add(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            try
            {
                if (co.m_Routine.MoveNext())
                {
                    co.m_Frame = Time.frameCount;
                    co.m_Wait = co.m_Routine.Current;
                    if (co.m_Wait is WaitForSeconds w)
                        co.m_Wait = Time.time + w.m_Seconds;
                    else if (co.m_Wait is IEnumerator nested)
                        co.m_Wait = StartCoroutine(co.m_Owner, nested);
                }
                else
                    co.m_Done = true;
            }
            catch (Exception e)
            {
                co.m_Done = true;
                Report(e);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Stopped || co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    s_Coroutines.Remove(co);
                    continue;
                }
                bool ready;
                if (co.m_Frame == Time.frameCount && !(co.m_Wait is WaitForEndOfFrame))
                    ready = false;
                else if (co.m_Wait is WaitForEndOfFrame)
                    ready = endOfFrame;
                else if (endOfFrame)
                    ready = false;
                else if (co.m_Wait is float until)
                    ready = Time.time >= until - 1e-5f;
                else if (co.m_Wait is Coroutine inner)
                    ready = inner.m_Done || inner.m_Stopped;
                else
                    ready = true;
                if (ready)
                    Step(co);
                if (co.m_Done)
                    s_Coroutines.Remove(co);
            }
        }

        // ---- destroy ----

        internal static void DestroyLater(Object obj)
        {
            if (!s_ToDestroy.Contains(obj))
                s_ToDestroy.Add(obj);
        }

        private static void FlushDestroy()
        {
            while (s_ToDestroy.Count > 0)
            {
                Object[] list = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (Object o in list)
                    if (!o.m_Destroyed)
                        DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                // A parent's OnDestroy comes before its children's, which are still there.
                foreach (Component c in go.m_Components.ToArray())
                    DestroyComponent(c);
                foreach (Transform c in go.m_Transform.m_Children.ToArray())
                    DestroyNow(c.m_GameObject);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                s_Roots.Remove(go);
                go.m_Destroyed = true;
            }
            else if (obj is Transform t)
                DestroyNow(t.m_GameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
                obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
                return;
            if (c is MonoBehaviour mb && mb.m_Awoken)
                Call(mb, "OnDestroy");
            c.m_Destroyed = true;
            if (c is MonoBehaviour b)
                s_Behaviours.Remove(b);
        }

        // ---- scenes ----

        internal static void LoadNow(string scene)
        {
            // For a scene it cannot load, Unity logs an error. Here only a line is printed and the
            // current scene stays.
            if (!s_SceneBuilders.TryGetValue(scene, out Action build))
            {
                EngineHost.Print("scene " + scene + " is not built here: staying in " + s_ActiveScene);
                return;
            }
            foreach (GameObject go in s_Roots.ToArray())
                if (!go.m_DontDestroy)
                    DestroyNow(go);
            s_ActiveScene = scene;
            EngineHost.Print("scene: " + scene);
            BeginDeferred();
            try
            {
                build();
            }
            finally
            {
                EndDeferred();
            }
        }
    }
}
