/*
 * Drives the running game from text commands. Execute splits a line into words and turns each into
 * an action on an object that Find locates and Reach checks. It sends the pointer events Unity's
 * event system would send and moves EngineHost's mouse, touches or keys to match. After each
 * action it runs SETTLE seconds through Run, which steps the engine by FRAME and, after every
 * frame, compares the open popups and tooltips with the last frame's to print what is new or
 * changed. A press is kept in _pressed until a release or drag, so the pair acts as one click or
 * one drag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the player: reads one command a line and acts on the running game through the
    /// engine's input and event system, as a finger on the screen would; runs the frames between
    /// commands and reports the popups and tooltips that open.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Seconds the engine advances per step: Run(1f) is 50 steps, and Click holds the button
        /// down for one.
        /// </summary>
        public const float FRAME = 0.02f;
        /// <summary>
        /// Time run after each action command, so its effects and any animation it starts show
        /// before the next line: 0.1 / 0.02 gives 5 frames.
        /// </summary>
        const float SETTLE = 0.1f;

        /// <summary>
        /// Popups and tooltip contents open at the last frame, each with the text Describe gave it;
        /// ReportOpened replaces the whole map every frame, so an object that closes and opens
        /// again is reported again.
        /// </summary>
        Dictionary<GameObject, string> _open = new Dictionary<GameObject, string>();
        /// <summary>
        /// Object held down by a press command; Release sends a click only when it lets go of this
        /// same object, Drag skips its own press when it drags this object, and both clear it.
        /// </summary>
        GameObject _pressed;

        /// <summary>
        /// Set by the quit command or when the engine asked to quit during Run; Program's read loop
        /// stops on it.
        /// </summary>
        public bool quit { get; private set; }

        public static void Error(string message)
        {
            EngineHost.Print("error: " + message);
        }

        // Runs frames for the given time, reporting what opens.
        public void Run(float seconds)
        {
            // The 1e-4 margin keeps float rounding from adding a step: 0.1 runs t = 0, 0.02, ...,
            // 0.08, five frames, though repeated adding leaves t a hair under 0.1. A time that is
            // not a whole number of frames is rounded up, so 0.03 runs two.
            for (float t = 0f; t < seconds - 1e-4f; t += FRAME)
            {
                EngineHost.Step(FRAME);
                ReportOpened();
                // A quit request does not cut the loop short; the remaining frames still run, and
                // the flag only takes effect once the command returns.
                if (EngineHost.quitRequested)
                    quit = true;
            }
        }

        public void Execute(string line)
        {
            // Splitting drops empty entries, so runs of spaces count as one separator.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing, not even a settle.
            if (w.Length == 0 || w[0].StartsWith("#"))
                return;
            try
            {
                switch (w[0])
                {
                    case "click": Click(Name(w, 0)); break;
                    case "press": Press(Name(w, 0)); break;
                    case "release": Release(Name(w, 0)); break;
                    // Arguments are evaluated left to right, so Name first checks there are a name
                    // and two more words before those last two are parsed as the target point.
                    case "drag": Drag(Name(w, 2), Number(w[w.Length - 2]), Number(w[w.Length - 1])); break;
                    // w[1] is the target, and the rest of the line, rejoined with single spaces,
                    // is the text; with no further words the text is empty.
                    case "type": Type(Need(w, 2), string.Join(" ", w.Skip(2))); break;
                    case "key": Key(Need(w, 2)); break;
                    // wait, show, quit and unknown words return before the settle below, so wait
                    // runs exactly its own time.
                    case "wait": Run(Number(Need(w, 2))); return;
                    case "show": Show(); return;
                    case "robot": RobotCommand(w); break;
                    case "quit": quit = true; return;
                    default: Error("unknown command '" + w[0] + "' (click, press, release, drag, type, key, wait, show, robot, quit)"); return;
                }
            }
            catch (HostError e)
            {
                // A failed command prints its error and skips the settle, so no frames pass.
                Error(e.Message);
                return;
            }
            Run(SETTLE);
        }

        class HostError : Exception
        {
            public HostError(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// count includes the command word, so Need(w, 2) asks for one argument; whatever the
        /// count, it returns the first argument.
        /// </summary>
        static string Need(string[] w, int count)
        {
            if (w.Length < count)
                throw new HostError("'" + w[0] + "' needs " + (count - 1) + " argument(s)");
            return w[1];
        }

        // The name is every word but the last `after` ones (names may hold spaces: "sel robot_0").
        static string Name(string[] w, int after)
        {
            // after + 2 words are needed: the command, at least one name word and the trailing
            // arguments.
            Need(w, after + 2);
            return string.Join(" ", w.Skip(1).Take(w.Length - 1 - after));
        }

        static float Number(string s)
        {
            // The invariant culture makes "0.5" parse the same whatever the machine's locale;
            // without AllowThousands, "0,5" is rejected.
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                throw new HostError("'" + s + "' is not a number");
            return f;
        }

        // An object by name (unique among the objects on screen) or by path a/b/c.
        public static GameObject Find(string name)
        {
            // NAME#N: the N-th of the objects on screen with that name (the lines of the editor).
            int hash = name.LastIndexOf('#');
            // hash > 0 keeps a name starting with # from being split; a suffix that is not a
            // number, as in "a#b", falls through to the plain lookup below with the whole name.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                // Numbering counts only active objects, in EngineHost.objects order: "line#2" is
                // the second active object named line.
                List<GameObject> named = EngineHost.objects.Where(g => g.name == name.Substring(0, hash) && g.activeInHierarchy).ToList();
                // N is 1-based, and 0 or a number past the count raises an error that gives the
                // count.
                if (n < 1 || n > named.Count)
                    throw new HostError("'" + name + "': there are " + named.Count);
                return named[n - 1];
            }
            List<GameObject> all = EngineHost.objects.ToList();
            List<GameObject> found;
            if (name.Contains("/"))
            {
                // The first segment may match any object of that name, root or not, and the rest
                // is looked up under it with Transform.Find; every match found that way counts.
                string first = name.Substring(0, name.IndexOf('/'));
                string rest = name.Substring(name.IndexOf('/') + 1);
                found = all.Where(g => g.name == first).Select(g => g.transform.Find(rest)).Where(t => t != null).Select(t => t.gameObject).ToList();
            }
            else
                found = all.Where(g => g.name == name).ToList();
            // "No object" is raised only when nothing matches, active or not; inactive matches
            // give the "not on screen" error instead and never make a name ambiguous.
            if (found.Count == 0)
                throw new HostError("no object named '" + name + "'");
            List<GameObject> active = found.Where(g => g.activeInHierarchy).ToList();
            if (active.Count == 0)
                throw new HostError("'" + name + "' is not on screen");
            if (active.Count > 1)
                throw new HostError("'" + name + "' names " + active.Count + " objects: use a path a/b/c");
            return active[0];
        }

        static Vector2 Center(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            // Objects without a RectTransform use their world position.
            if (rt == null)
                return go.transform.position;
            // The rect is relative to the pivot, so its centre is scaled by lossyScale and added
            // to the world position: with rect (0, 0, 100, 60) at (10, 20) and scale 1, the result
            // is (60, 50).
            Vector3 p = rt.position;
            Vector3 s = rt.lossyScale;
            Rect r = rt.rect;
            return new Vector2(p.x + (r.x + r.width / 2f) * s.x, p.y + (r.y + r.height / 2f) * s.y);
        }

        // An object that a tap at its point reaches: as in Unity's event system, the top-most
        // raycast target there must be the object or inside it (objects off the UI are not hit-tested).
        static GameObject Reach(string name)
        {
            GameObject go = Find(name);
            // Objects off the UI skip the hit test and are returned as found.
            if (!(go.transform is RectTransform))
                return go;
            List<RaycastResult> hits = new List<RaycastResult>();
            // RaycastAll sorts hits top-most first, so hits[0] is what a real tap at the centre
            // would hit.
            EventSystem.current.RaycastAll(Pointer(Center(go)), hits);
            if (hits.Count == 0)
                throw new HostError("'" + name + "' takes no tap: no raycast target there");
            // IsChildOf is also true for the object itself, so either the object or any child of
            // it, such as its label, may take the hit.
            if (!hits[0].gameObject.transform.IsChildOf(go.transform))
                throw new HostError("'" + name + "' is covered by '" + hits[0].gameObject.name + "'");
            return go;
        }

        static PointerEventData Pointer(Vector2 at)
        {
            return new PointerEventData(EventSystem.current) { position = at };
        }

        static void Send<T>(GameObject go, PointerEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            // GetEventHandler climbs from the object through its parents to the first that handles
            // T, so a tap on a child reaches the handler above it; when none handles T, nothing is
            // sent.
            GameObject target = ExecuteEvents.GetEventHandler<T>(go);
            if (target != null)
                ExecuteEvents.Execute(target, data, f);
        }

        void Click(string name)
        {
            GameObject go = Reach(name);
            Selectable s = go.GetComponent<Selectable>();
            // Only Selectables are checked; an object without one is clicked whatever its state.
            if (s != null && !s.IsInteractable())
                throw new HostError("'" + name + "' is not interactable");
            Vector2 at = Center(go);
            PointerEventData data = Pointer(at);
            EngineHost.SetMouse(at, true);
            Send(go, data, ExecuteEvents.pointerDownHandler);
            // One frame passes with the button held, so per-frame code sees the press before the
            // up and the click arrive.
            Run(FRAME);
            EngineHost.SetMouse(at, false);
            Send(go, data, ExecuteEvents.pointerUpHandler);
            // One event data object carries the down, up and click, as a single real tap would.
            Send(go, data, ExecuteEvents.pointerClickHandler);
        }

        void Press(string name)
        {
            GameObject go = Reach(name);
            Vector2 at = Center(go);
            EngineHost.SetMouse(at, true);
            // No frame runs here; Execute's settle then runs with the pointer held down.
            Send(go, Pointer(at), ExecuteEvents.pointerDownHandler);
            _pressed = go;
        }

        void Release(string name)
        {
            GameObject go = Reach(name);
            Vector2 at = Center(go);
            EngineHost.SetMouse(at, false);
            PointerEventData data = Pointer(at);
            Send(go, data, ExecuteEvents.pointerUpHandler);
            // A click follows only when this release ends a press of the same object; releasing
            // elsewhere sends only the up.
            if (_pressed == go)
                Send(go, data, ExecuteEvents.pointerClickHandler);
            _pressed = null;
        }

        // Presses the object (unless a press holds it already), drags it in steps to the screen
        // point, drops it on what lies there and lets go.
        void Drag(string name, float x, float y)
        {
            GameObject go = Reach(name);
            Vector2 from = Center(go);
            Vector2 to = new Vector2(x, y);
            PointerEventData data = Pointer(from);
            // Scenes with an INPUT component read touches, so there the drag is also fed as one
            // touch, from Began through Moved to Ended.
            bool touch = EngineHost.objects.Any(g => g.GetComponent<INPUT>() != null);
            // When a press command already holds this object, that press is reused instead of
            // making a second one.
            if (_pressed != go)
            {
                SetTouch(touch, from, TouchPhase.Began);
                EngineHost.SetMouse(from, true);
                Send(go, data, ExecuteEvents.pointerDownHandler);
                Run(FRAME);
            }
            _pressed = null;
            // The drag goes to the first object up the parents that handles begin-drag, or to the
            // object itself; if that object handles no drag events, the calls below do nothing.
            GameObject dragged = ExecuteEvents.GetEventHandler<IBeginDragHandler>(go) ?? go;
            data.pointerDrag = dragged;
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
            const int STEPS = 5;
            Vector2 last = from;
            for (int i = 1; i <= STEPS; i++)
            {
                // Five equal steps, each followed by a frame: from (100, 100) to (600, 200), the
                // pointer visits (200, 120), (300, 140), ... (600, 200), each delta being (100,
                // 20).
                Vector2 p = from + (to - from) * ((float)i / STEPS);
                data.delta = p - last;
                data.position = p;
                last = p;
                EngineHost.SetMouse(p, true);
                SetTouch(touch, p, TouchPhase.Moved);
                // A handler may clear pointerDrag, which stops the later drag and end-drag calls.
                if (data.pointerDrag != null)
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                Run(FRAME);
            }
            List<RaycastResult> hits = new List<RaycastResult>();
            // The raycast uses the final position, and only the first hit with a drop handler,
            // top-most first, receives the drop.
            EventSystem.current.RaycastAll(data, hits);
            foreach (RaycastResult hit in hits)
            {
                GameObject drop = ExecuteEvents.GetEventHandler<IDropHandler>(hit.gameObject);
                if (drop != null)
                {
                    ExecuteEvents.Execute(drop, data, ExecuteEvents.dropHandler);
                    break;
                }
            }
            if (data.pointerDrag != null)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            EngineHost.SetMouse(to, false);
            // The up goes to the pressed object rather than the drop target, and no click follows
            // a drag.
            Send(go, data, ExecuteEvents.pointerUpHandler);
            if (touch)
            {
                SetTouch(touch, to, TouchPhase.Ended);
                Run(FRAME);
                // After the Ended frame, SetTouches is called with no touch.
                EngineHost.SetTouches();
            }
        }

        // In a scene that reads touches through INPUT, a drag is also one finger's touch.
        static void SetTouch(bool touch, Vector2 at, TouchPhase phase)
        {
            if (touch)
                EngineHost.SetTouches(new Touch { position = at, phase = phase });
        }

        void Type(string name, string text)
        {
            GameObject go = Reach(name);
            Dropdown list = go.GetComponent<Dropdown>();
            if (list != null)
            {
                // A drop-down list: the option of that text is chosen.
                int i = list.options.FindIndex(o => o.text == text);
                // Option texts must match exactly, case included.
                if (i < 0)
                    throw new HostError("'" + name + "' has no option '" + text + "'");
                // Setting value selects the option and raises the list's change event, as a
                // player's choice would.
                list.value = i;
                return;
            }
            InputField field = go.GetComponent<InputField>();
            if (field == null)
                throw new HostError("'" + name + "' is not a text field");
            if (!field.IsInteractable())
                throw new HostError("'" + name + "' is not interactable");
            field.Type(text);
        }

        void Key(string keys)
        {
            List<KeyCode> codes = new List<KeyCode>();
            // Keys are joined with +, each a KeyCode name in any case: "leftcontrol+z" presses
            // LeftControl and Z together.
            foreach (string k in keys.Split('+'))
            {
                if (!Enum.TryParse(k, true, out KeyCode code))
                    throw new HostError("unknown key '" + k + "'");
                codes.Add(code);
            }
            EngineHost.PressKeys(codes.ToArray());
        }

        void RobotCommand(string[] w)
        {
            // The ir values are cast to int, which cuts decimals toward zero: 2.7 gives 2.
            if (w.Length == 4 && (w[1] == "ir0" || w[1] == "ir1"))
                Robot.SetIR(w[1] == "ir0" ? 0 : 1, (int)Number(w[2]), (int)Number(w[3]));
            else if (w.Length == 3 && w[1] == "touch" && (w[2] == "0" || w[2] == "1"))
                Robot.SetTouch(w[2] == "1");
            else if (w.Length == 2 && (w[1] == "off" || w[1] == "on"))
                Robot.SwitchOn(w[1] == "on");
            else
                throw new HostError("robot ir0|ir1 ON OFF, robot touch 0|1, or robot off|on");
        }

        // The texts, buttons, images, the viewer's pieces and animator states on screen.
        void Show()
        {
            // Lines follow EngineHost.objects order, and one object can print several lines.
            foreach (GameObject go in EngineHost.objects.Where(g => g.activeInHierarchy))
            {
                Text t = go.GetComponent<Text>();
                if (t != null && t.enabled && t.text.Trim().Length > 0)
                    EngineHost.Print("  text   " + go.name + ": " + t.text.Replace("\n", " / "));
                Selectable s = go.GetComponent<Selectable>();
                // Button, field, slider and list are exclusive; other Selectables print nothing
                // here.
                if (s is Button)
                    EngineHost.Print("  button " + go.name + (s != null && !s.IsInteractable() ? " (off)" : ""));
                else if (s is InputField f)
                    EngineHost.Print("  field  " + go.name + ": " + f.text);
                else if (s is Slider sl)
                    EngineHost.Print("  slider " + go.name + ": " + sl.value);
                else if (s is Dropdown d)
                    EngineHost.Print("  list   " + go.name + ": " + string.Join(", ", d.options.Select(o => o.text)));
                // A line prints its place among its siblings plus one, its two ends as block/slot,
                // and its count of child segments.
                if (go.GetComponent<Link>() is Link link && link.IN && link.OUT)
                    EngineHost.Print("  line   " + go.name + "#" + (go.transform.GetSiblingIndex() + 1) + ": " + link.OUT.parentBlock.name + "/" + link.OUT.name + " -> " + link.IN.parentBlock.name + "/" + link.IN.name + ", " + go.transform.childCount + " segments");
                // Blocks are listed only when placed directly on the grid; a block whose RawImage
                // holds its highlight material is shown as running.
                if (go.GetComponent<Block>() is Block block && go.transform.parent.GetComponent<BlockGrid>() != null)
                    EngineHost.Print("  block  " + go.name + (go.GetComponent<RawImage>().material == block.HighlightedMaterial ? " (running)" : ""));
                if (go.transform.parent != null && go.transform.parent.GetComponent<LoaderModelTimeline>() != null)
                    EngineHost.Print("  piece  " + go.name + ": " + go.transform.position);
                Image i = go.GetComponent<Image>();
                // Images on Selectables are skipped, so a button's own image adds no second line.
                if (s == null && i != null && i.enabled && i.sprite != null)
                    EngineHost.Print("  image  " + go.name + ": " + i.sprite.name);
                Animator a = go.GetComponent<Animator>();
                if (a != null && a.enabled && a.currentState != null)
                    EngineHost.Print("  state  " + go.name + ": " + a.currentState);
            }
        }

        // Prints each popup or tooltip when it opens, and again when what it shows changes (a help
        // page turned, a file list refreshed).
        void ReportOpened()
        {
            // Tooltips are keyed by each content child, so new content in a tooltip that stays
            // open still prints.
            Dictionary<GameObject, string> now = new Dictionary<GameObject, string>();
            foreach (GameObject go in EngineHost.objects)
                if (go.activeInHierarchy && go.GetComponent<SimplePopup>() != null)
                    now[go] = Describe(go);
                else if (go.activeInHierarchy && go.GetComponent<UITooltip>() is UITooltip tip && tip._content != null)
                    foreach (Transform content in tip._content.transform)
                        now[content.gameObject] = Describe(content.gameObject); // a tooltip that opens again at once shows new content
            // A key missing from the last frame's map, or with changed text, is printed; keys that
            // went away print nothing.
            foreach (KeyValuePair<GameObject, string> p in now)
                if (!_open.TryGetValue(p.Key, out string was) || was != p.Value)
                    EngineHost.Print(p.Value);
            _open = now;
        }

        static string Describe(GameObject go)
        {
            SimplePopup p = go.GetComponent<SimplePopup>();
            if (p == null)
                return "tooltip: " + string.Join(" ", go.GetComponentsInChildren<Button>().Select(b => b.name).Where(n => n != "no_click"));
            List<string> parts = new List<string> { p._txt_title != null ? p._txt_title.text : "" };
            if (p is SelectPopup sel)
            {
                parts.Add("A: " + Choice(sel._sel_a));
                parts.Add("B: " + Choice(sel._sel_b));
            }
            else if (p is LoadPopup lp)
            {
                // A LoadPopup's title is replaced by load or save, depending on whether its load
                // button is active.
                parts[0] = lp._btn_load != null && lp._btn_load.activeSelf ? "load" : "save";
                // The name part shows the field's text, or its placeholder when the text is empty.
                parts.Add(lp._if_name_file.text.Length > 0 ? lp._if_name_file.text : ((Text)lp._if_name_file.placeholder).text);
                parts.Add("files: " + string.Join(", ", go.GetComponentsInChildren<SaveLine>().Select(l => l._text_name.text)));
            }
            else
            {
                foreach (Text t in new[] { p._txt_body, p._txt_image_body })
                    if (t != null && t.gameObject.activeSelf && t.text.Length > 0)
                        parts.Add(t.text.Replace("\n", " / "));
                if (p._go_to_add != null)
                    foreach (Image i in p._go_to_add.GetComponentsInChildren<Image>())
                        if (i.sprite != null)
                            parts.Add("image " + i.sprite.name);
            }
            // Empty parts such as a missing title are dropped: a save popup with name a and files
            // x and y gives "popup: save | a | files: x, y".
            return "popup: " + string.Join(" | ", parts.Where(x => x.Length > 0));
        }

        static string Choice(Transform slot)
        {
            SelectGeneric sg = slot != null ? slot.GetComponentInChildren<SelectGeneric>() : null;
            // A slot with nothing chosen gives an empty choice, so "A: " still appears.
            return sg == null ? "" : sg._txt.text + (sg._img.sprite != null ? " (" + sg._img.sprite.name + ")" : "");
        }
    }
}
