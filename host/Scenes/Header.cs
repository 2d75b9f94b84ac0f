/*
 * Builds the header bar as a child of the given canvas and puts a GUI_Main_Base on it. The
 * component's fields are filled with the title image and text, the connection icons and the
 * switches. Each button is wired to a GUI_Main_Base method by a persistent onClick listener, added
 * through Build.On as the inspector would.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The header bar every main screen has (GUI_Main_Base): the title, the robot's connection
    /// icons and switch, back and help; in the editor also save and load.
    /// </summary>
    public static class Header
    {
        public static GameObject Build(GameObject canvas, bool editor = false)
        {
            float top = Screen.height - 60f;
            GameObject go = Host.Build.Go("GUI_Main_Base", canvas, 0f, top, Screen.width, 120f);
            ((RectTransform)go.transform).pivot = Vector2.zero;
            GUI_Main_Base mb = go.AddComponent<GUI_Main_Base>();

            mb._img_title = Host.Build.Image("header_image", go, 760f, 60f, 80f, 80f);
            mb._txt_title = Host.Build.Text("header_title", go, "", 960f, 60f);
            // One slot for each STATUS_GAME and MAIN_PANEL value; empty slots keep the image.
            mb._sprites_title = new Sprite[5];

            mb.iconBle_on = new[] { Icon("ble_on", go) };
            mb.iconBle_off = new[] { Icon("ble_off", go) };
            mb.switch_ble_on = Host.Build.Button("switch_ble_on", go, mb, "StartBleConnection", false, 1700f, 60f).gameObject;
            // Both switches sit at the same spot and call StartBleConnection: the on switch passes
            // false and the off switch passes true.
            mb.switch_ble_off = Host.Build.Button("switch_ble_off", go, mb, "StartBleConnection", true, 1700f, 60f).gameObject;

            Button back = Host.Build.Button("back", go, mb, "GoBack", null, 60f, 60f);
            // The back button gets two listeners, GoBack first and then PlayBackButton; they are
            // called in the order they were added.
            Host.Build.On(back.onClick, mb, "PlayBackButton");
            mb._button_exit = back.gameObject;

            Button help = Host.Build.Button("help", go, mb, "FaqButton", null, 1840f, 60f);
            Host.Build.On(help.onClick, mb, "PlayButtonSound");

            if (editor)
            {
                Host.Build.On(Host.Build.Button("save", go, mb, "Save_Build", null, 1400f, 60f).onClick, mb, "PlayButtonSound");
                Host.Build.On(Host.Build.Button("load", go, mb, "Load_Build", null, 1500f, 60f).onClick, mb, "PlayButtonSound");
            }
            return go;
        }

        static GameObject Icon(string name, GameObject parent)
        {
            Image i = Host.Build.Image(name, parent, 1600f, 60f, 60f, 60f);
            // The sprite comes from Resources under the icon's name, so "ble_on" loads
            // "sprite/ble_on".
            i.sprite = Resources.Load<Sprite>("sprite/" + name);
            return i.gameObject;
        }
    }
}
