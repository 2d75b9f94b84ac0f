/*
 * Registers a builder with EngineHost for SystemPopup and for three small prefabs. The SystemPopup
 * builder makes one canvas that holds four popup panels and a row of tutorial buttons. Simple
 * gives each panel the same backdrop, the same text fields and an animator that opens and closes
 * it. Each panel then gets its own buttons, and each button names the method it calls on that
 * panel's component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The SystemPopup prefab (simple, select, load and help popups, the tutorial buttons), and
    /// the small prefabs the popups fill themselves with: Prefabs/sel_generic, Prefabs/clean_image,
    /// Prefabs/single_save_line.
    /// </summary>
    public static class SystemPopupPrefab
    {
        public static void Register()
        {
            EngineHost.RegisterPrefab("SystemPopup", BuildSystemPopup);
            EngineHost.RegisterPrefab("Prefabs/sel_generic", BuildSelGeneric);
            EngineHost.RegisterPrefab("Prefabs/clean_image", () => Build.Image("clean_image", null).gameObject);
            EngineHost.RegisterPrefab("Prefabs/single_save_line", BuildSaveLine);
        }

        /// <summary>
        /// The popup answers as ints, so a button can pass one as the argument it sends to
        /// ClosePopup or SelectionInPopup.
        /// </summary>
        const int YES = (int)RESPONSE_POPUP.YES, NO = (int)RESPONSE_POPUP.NO, CLOSE = (int)RESPONSE_POPUP.CLOSE;

        static GameObject BuildSystemPopup()
        {
            GameObject root = Build.Canvas("SystemPopup");
            SystemPopup s = root.AddComponent<SystemPopup>();
            s.sp = Simple<SimplePopup>(root, "sp", "popup");
            // OK sits at the centre, with YES and NO side by side below it. All three close the
            // popup: OK and YES send YES, and NO sends NO.
            s.sp._buttons = new List<Button>
            {
                Build.Button("popup_ok", s.sp.gameObject, s.sp, "ClosePopup", YES, 960f, 250f),
                Build.Button("popup_yes", s.sp.gameObject, s.sp, "ClosePopup", YES, 860f, 250f),
                Build.Button("popup_no", s.sp.gameObject, s.sp, "ClosePopup", NO, 1060f, 250f),
            };
            // The indices follow the list above: OK and YES play the button sound, and NO plays
            // the back sound. Reordering the list would swap these sounds.
            Build.On(s.sp._buttons[0].onClick, s.sp, "PlayButtonSound");
            Build.On(s.sp._buttons[1].onClick, s.sp, "PlayButtonSound");
            Build.On(s.sp._buttons[2].onClick, s.sp, "PlayBackButton");

            s.selp = Simple<SelectPopup>(root, "selp", "select");
            // The select popup keeps its two choices as transforms in _sel_a and _sel_b, so its
            // _buttons list stays empty.
            s.selp._buttons = new List<Button>();
            // Each choice is a 300 by 300 square, placed 200 either side of the centre x of 960
            // (760 and 1160).
            s.selp._sel_a = Build.Button("select_A", s.selp.gameObject, s.selp, "SelectionInPopup", (int)RESPONSE_POPUP.SELECT_A, 760f, 540f, 300f, 300f).transform;
            s.selp._sel_b = Build.Button("select_B", s.selp.gameObject, s.selp, "SelectionInPopup", (int)RESPONSE_POPUP.SELECT_B, 1160f, 540f, 300f, 300f).transform;
            Build.On(s.selp._sel_a.GetComponent<Button>().onClick, s.selp, "PlayButtonSound");
            Build.On(s.selp._sel_b.GetComponent<Button>().onClick, s.selp, "PlayButtonSound");
            // The close button is kept in no field. It sends CLOSE through SelectionInPopup and
            // plays the back sound.
            Build.On(Build.Button("select_close", s.selp.gameObject, s.selp, "SelectionInPopup", CLOSE, 1500f, 850f).onClick, s.selp, "PlayBackButton");

            s.faq = Simple<FaqPopup>(root, "faq", "faq");
            s.faq._buttons = new List<Button>();
            // Next and previous call ChangePage with +1 and -1, and sit at opposite sides of the
            // screen.
            s.faq._btn_right = Build.Button("faq_next", s.faq.gameObject, s.faq, "ChangePage", 1, 1500f, 540f).gameObject;
            s.faq._btn_left = Build.Button("faq_prev", s.faq.gameObject, s.faq, "ChangePage", -1, 420f, 540f).gameObject;
            Build.On(Build.Button("faq_close", s.faq.gameObject, s.faq, "ClosePopup", CLOSE, 1500f, 850f).onClick, s.faq, "PlayBackButton");

            s.lp = Simple<LoadPopup>(root, "lp", "file");
            // Unlike the other panels, the file panel is switched back on right after Simple hid
            // it.
            s.lp.gameObject.SetActive(true);
            s.lp._buttons = new List<Button>();
            // Placed by its top; LoadPopup moves the content down by its height, so the content's
            // pivot is at its bottom and the rows run down from the list's top.
            GameObject list = Build.Go("file_list", s.lp.gameObject, 960f, 800f, 800f, 400f);
            ((RectTransform)list.transform).pivot = new Vector2(0.5f, 1f);
            list.AddComponent<ScrollRect>();
            s.lp._cnt = Build.Go("file_list_content", list, 0f, 0f, 800f, 0f);
            ((RectTransform)s.lp._cnt.transform).pivot = new Vector2(0.5f, 0f);
            // The file name is typed into an InputField on an image. Its text and its placeholder
            // are two separate children.
            GameObject field = Build.Image("file_name", s.lp.gameObject, 960f, 330f, 600f, 60f).gameObject;
            s.lp._if_name_file = field.AddComponent<InputField>();
            s.lp._if_name_file.textComponent = Build.Text("file_name_text", field);
            s.lp._if_name_file.placeholder = Build.Text("file_name_hint", field);
            // Load and save share one spot under the name field, at 960, 230.
            s.lp._btn_load = Build.Button("file_load", s.lp.gameObject, s.lp, "CallLoadGame", null, 960f, 230f).gameObject;
            s.lp._btn_save = Build.Button("file_save", s.lp.gameObject, s.lp, "CallSaveGame", null, 960f, 230f).gameObject;
            Build.On(s.lp._btn_load.GetComponent<Button>().onClick, s.lp, "PlayButtonSound");
            Build.On(s.lp._btn_save.GetComponent<Button>().onClick, s.lp, "PlayButtonSound");
            // Close calls SimpleClose with no argument, not ClosePopup.
            Build.On(Build.Button("file_close", s.lp.gameObject, s.lp, "SimpleClose", null, 1500f, 850f).onClick, s.lp, "PlayBackButton");
            // Below the others: the answers and questions of the file popup show over it.
            s.lp.transform.SetSiblingIndex(0);

            // The learn-mode buttons: leave the tutorial, or skip to its end.
            s._button_tutorial = Build.Inactive(Build.Go("tutorial_buttons", root, 960f, 1000f, 400f, 80f));
            Build.Button("tutorial_back", s._button_tutorial, s, "GoBackForTutorial", null, -100f, 0f);
            // This button is built with no target and wired on the next line, so that it can pass
            // itself to GoSkipForTutorial.
            Button skip = Build.Button("tutorial_skip", s._button_tutorial, null, null, null, 100f, 0f);
            Build.On(skip.onClick, s, "GoSkipForTutorial", skip);
            return root;
        }

        // A popup panel, hidden at rest, with its title, texts, the place for an added object, and
        // the animator whose close ends by sending ClosedPopUp.
        static T Simple<T>(GameObject root, string name, string prefix) where T : SimplePopup
        {
            // The panel covers the whole screen, measured in pixels from the bottom-left corner
            // because its pivot is set to zero. Its 60% black image darkens everything behind it.
            GameObject go = Build.Inactive(Build.Go(name, root, 0f, 0f, Screen.width, Screen.height));
            ((RectTransform)go.transform).pivot = Vector2.zero;
            go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            // The animator's first state is "open". From any state ("*"), the close trigger moves
            // it to closing.
            Animator a = Build.Animator(go, "open");
            a.AddState("closing", "ClosedPopUp");
            a.AddTransition("*", "close", "closing");
            T p = go.AddComponent<T>();
            // Child names come from the prefix, for example popup_title or file_text. On the 1920
            // by 1080 layout the three texts sit at the top (900), the middle (540) and lower down
            // (380).
            p._txt_title = Build.Text(prefix + "_title", go, "", 960f, 900f);
            p._txt_body = Build.Text(prefix + "_text", go, "", 960f, 540f);
            p._txt_image_body = Build.Text(prefix + "_image_text", go, "", 960f, 380f);
            // This is the place for an added object: 400 by 300, just above the middle of the
            // screen.
            p._go_to_add = Build.Go(prefix + "_content", go, 960f, 600f, 400f, 300f);
            return p;
        }

        static GameObject BuildSelGeneric()
        {
            // A 300 by 300 choice tile: a 200 square image 40 above its centre, and the name 120
            // below it.
            GameObject go = Build.Go("sel_generic", null, 0f, 0f, 300f, 300f);
            SelectGeneric sg = go.AddComponent<SelectGeneric>();
            sg._img = Build.Image("choice_image", go, 0f, 40f, 200f, 200f);
            sg._txt = Build.Text("choice_name", go, "", 0f, -120f);
            return go;
        }

        // A row of the file list: its height is the row height; a tap on the row picks the
        // file, the bin beside it deletes it.
        static GameObject BuildSaveLine()
        {
            GameObject go = Build.Go("single_save_line", null, 0f, 0f, 800f, 116f);
            SaveLine line = go.AddComponent<SaveLine>();
            // The select button is 700 wide and centred at -50, so it spans -400 to 300. The 100
            // wide bin at 350 spans 300 to 400. Both are 100 tall, leaving 8 above and below in
            // the 116 high row.
            Button select = Build.Button("file_select", go, line, "SelectFile", null, -50f, 0f, 700f, 100f);
            Build.On(select.onClick, line, "PlayButtonSound");
            // The file name text lies inside the select button.
            line._text_name = Build.Text("file_line_name", select.gameObject);
            Build.On(Build.Button("file_delete", go, line, "CancelFile", null, 350f, 0f, 100f, 100f).onClick, line, "PlayButtonSound");
            return go;
        }
    }
}
