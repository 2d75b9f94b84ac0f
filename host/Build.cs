using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the scene and prefab builders make objects with: UI objects with a RectTransform,
    /// texts, images, buttons whose onClick is set as in the inspector.
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float w = 100f, float h = 100f)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            RectTransform rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return go;
        }

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        // A screen-space canvas covering the screen, its origin at the bottom left.
        public static GameObject Canvas(string name)
        {
            GameObject go = Go(name, null, 0f, 0f, Screen.width, Screen.height);
            ((RectTransform)go.transform).pivot = Vector2.zero;
            go.AddComponent<Canvas>();
            go.AddComponent<GraphicRaycaster>();
            return go;
        }

        public static Text Text(string name, GameObject parent, string text = "", float x = 0f, float y = 0f)
        {
            Text t = Go(name, parent, x, y, 200f, 40f).AddComponent<Text>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        public static Image Image(string name, GameObject parent, float x = 0f, float y = 0f, float w = 100f, float h = 100f)
        {
            return Go(name, parent, x, y, w, h).AddComponent<Image>();
        }

        public static Button Button(string name, GameObject parent, Object target = null, string method = null, object arg = null, float x = 0f, float y = 0f, float w = 100f, float h = 60f)
        {
            GameObject go = Go(name, parent, x, y, w, h);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (target != null)
                On(b.onClick, target, method, arg);
            return b;
        }

        public static void On(UnityEventBase e, Object target, string method, object arg = null)
        {
            if (arg == null)
                e.AddPersistentListener(target, method);
            else
                e.AddPersistentListener(target, method, arg);
        }

        // An entry of the object's EventTrigger, set as in the inspector.
        public static void Trigger(GameObject go, EventTriggerType id, Object target, string method)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            EventTrigger.Entry e = new EventTrigger.Entry { eventID = id };
            On(e.callback, target, method);
            trigger.triggers.Add(e);
        }

        // An animator with its states (the first is the default); transitions are added on it.
        public static Animator Animator(GameObject go, params string[] states)
        {
            Animator a = go.AddComponent<Animator>();
            foreach (string s in states)
                a.AddState(s);
            return a;
        }
    }
}
