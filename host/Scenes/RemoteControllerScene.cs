/*
 * Registers a builder under "scenes/RemoteController" that assembles the remote-control screen. It
 * first makes a camera with a screenshot component, then a canvas holding the device-camera
 * preview with a background image above it. A controls root carries GUI_remote_controller, and the
 * builder fills that controller's fields with everything it makes: the motor pads, the sensors,
 * the sound selector, the camera buttons and the motor readout. Hold buttons call one controller
 * method with an argument on press and another on release, and diagonal buttons drive two axis
 * buttons at once. The countdown, the info popup, the header and a gallery callback object
 * complete the scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// scenes/RemoteController: the remote control of the chosen robot (GUI_remote_controller on
    /// the controls root), the camera preview behind its background, the countdown, the info
    /// popup, the screenshot camera, the video capture and the gallery callback.
    /// </summary>
    public static class RemoteControllerScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("scenes/RemoteController", Build);
        }

        static void Build()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            // This screenshot component is handed to the controller further down, as
            // rc.screenshot.
            TakeCameraScreenshot screenshot = camera.AddComponent<TakeCameraScreenshot>();

            GameObject canvas = Host.Build.Canvas("Canvas");

            // The device camera's preview, covered by the background until the camera is switched on.
            GameObject layer = Host.Build.Go("camera_layer", canvas, 960f, 540f, 1920f, 1080f);
            // The camera controller's material and its RawImage share the "MEC/Camera" shader. The
            // image fills the layer, which is also given as its parent rect for the aspect fitter.
            DeviceCameraController dcc = layer.AddComponent<DeviceCameraController>();
            dcc.mat = new Material(Shader.Find("MEC/Camera"));
            dcc.image = Host.Build.Go("camera_image", layer, 0f, 0f, 1920f, 1080f).AddComponent<RawImage>();
            dcc.image.material = dcc.mat;
            dcc.imageParent = (RectTransform)layer.transform;
            dcc.imageFitter = dcc.image.gameObject.AddComponent<AspectRatioFitter>();
            // The background is added after the preview layer, so it draws over the preview.
            // Because raycastTarget is off, it does not catch pointer events.
            Image bkg = Host.Build.Image("bkg", canvas, 960f, 540f, 1920f, 1080f);
            bkg.sprite = Resources.Load<Sprite>("remote/bkg");
            bkg.raycastTarget = false;

            GameObject root = Host.Build.Go("controls", canvas, 960f, 540f, 1920f, 1080f);
            GUI_remote_controller rc = root.AddComponent<GUI_remote_controller>();

            // The move pad and the generic motor pad take the same 500×500 spot on the root.
            rc._move_motor = Host.Build.Go("move_motors", root, -600f, -200f, 500f, 500f);
            // Each axis button sits 150 from the pad centre in its direction. Up, for example,
            // sits at (0,150), sends "0,1" to ButtonMove on press, and sends the negated "0,-1" on
            // release.
            Button_Move up = Move(rc, "up", 0, 1), down = Move(rc, "down", 0, -1);
            Button_Move left = Move(rc, "left", -1, 0), right = Move(rc, "right", 1, 0);
            // A diagonal is placed at the sum of its two axis buttons' positions: up (0,150) plus
            // left (-150,0) gives (-150,150).
            Diagonal(rc, "up_left", up, left);
            Diagonal(rc, "up_right", up, right);
            Diagonal(rc, "down_left", down, left);
            Diagonal(rc, "down_right", down, right);

            rc._generic_motor = Host.Build.Go("generic_motors", root, -600f, -200f, 500f, 500f);
            // Three motor columns stand at x -150, 0 and 150, with forward at y 100 and back at y
            // -100. Releasing either button calls SingleMotorStop with that motor's id.
            for (int id = 0; id < 3; id++)
            {
                Hold<Button_Move>(rc._generic_motor, "motor_" + id + "_forward", -150f + id * 150f, 100f, rc, "SingleMotorForward", id, "SingleMotorStop", id);
                Hold<Button_Move>(rc._generic_motor, "motor_" + id + "_back", -150f + id * 150f, -100f, rc, "SingleMotorBack", id, "SingleMotorStop", id);
            }

            rc._nipper_motor = Host.Build.Go("nipper_motors", root, 600f, -200f, 400f, 200f);
            // Both gripper buttons send PINZA_MOVE.STOP on release, so the gripper stops as soon
            // as either button is let go.
            Hold<Button_Pinza>(rc._nipper_motor, "gripper_open", -100f, 0f, rc, "SendPinzaMotors", (int)PINZA_MOVE.OPEN, "SendPinzaMotors", (int)PINZA_MOVE.STOP);
            Hold<Button_Pinza>(rc._nipper_motor, "gripper_close", 100f, 0f, rc, "SendPinzaMotors", (int)PINZA_MOVE.CLOSE, "SendPinzaMotors", (int)PINZA_MOVE.STOP);

            // The three sensor panels sit along y -450, at x -200, 0 and 200.
            rc._sensor_ir0 = Sensor(root, "sensor_ir0", -200f);
            rc._sensor_ir1 = Sensor(root, "sensor_ir1", 0f);
            rc._sensor_pression = Sensor(root, "sensor_touch", 200f);

            GameObject sound = Host.Build.Go("sound", root, 600f, 100f, 400f, 200f);
            GUI_select_sound selector = sound.AddComponent<GUI_select_sound>();
            // Only the "open" and "close" triggers switch between the two selector states.
            Animator a = Host.Build.Animator(sound, "closed_selected", "open_selected");
            a.AddTransition("closed_selected", "open", "open_selected");
            a.AddTransition("open_selected", "close", "closed_selected");
            Button open = Host.Build.Button("btn_sound", sound, selector, "OpenSelector", null, -150f, 0f);
            Host.Build.On(open.onClick, rc, "PlayButtonSound");
            // The Dropdown is placed on the image's object, and every change of its value goes to
            // setActualSound.
            rc._dp_sound = Host.Build.Image("dp_sound", sound, 0f, 0f, 200f, 60f).gameObject.AddComponent<Dropdown>();
            rc._dp_sound.captionText = Host.Build.Text("label", rc._dp_sound.gameObject);
            Host.Build.On(rc._dp_sound.onValueChanged, rc, "setActualSound");
            Host.Build.Button("btn_play", sound, rc, "GUI_PlaySound", null, 150f, 0f);

            Button sw = Host.Build.Button("btn_switch_camera", root, rc, "SwitchCameraLayer", null, 800f, 450f);
            // The photo button has two onClick listeners: PlayPhotoSound, passed in when the
            // button is built, and TakePhoto, added next.
            Button photo = Host.Build.Button("btn_photo", root, rc, "PlayPhotoSound", null, 800f, 350f);
            Host.Build.On(photo.onClick, rc, "TakePhoto");
            // The photo and video buttons both start inactive. The recording icon is kept on the
            // controller as _btn_ico_camera.
            rc._btn_photo = Host.Build.Inactive(photo.gameObject);
            rc._btn_camera = Host.Build.Inactive(Host.Build.Button("btn_video", root, rc, "StartVideo", null, 800f, 250f).gameObject);
            Image rec = Host.Build.Image("ico_recording", root, 650f, 250f, 60f, 60f);
            rec.sprite = Resources.Load<Sprite>("remote/recording");
            rc._btn_ico_camera = rec.gameObject;
            // The switch and photo buttons are the ones the controller keeps for disabling while
            // video is being captured.
            rc._btns_disable_when_videocapturing = new[] { sw, photo };
            rc._camera_layer = layer;
            rc._bkg = bkg.gameObject;
            rc._panel_txt_sec = Host.Build.Go("panel_sec", root);
            rc._debug = Host.Build.Image("debug", root, 0f, 300f).gameObject;
            rc.screenshot = screenshot;
            // The video capture component lives on the controls root itself.
            rc.videoCapture = root.AddComponent<Capture>();

            // The motors' readout: what the last realtime command set each motor to.
            debugMotors dm = Host.Build.Go("debug_motors", root, 0f, 450f, 600f, 80f).AddComponent<debugMotors>();
            // One readout per motor, three in all, placed 200 apart at x -200, 0 and 200. Each has
            // a state image and a power text.
            dm.single_motors = new singleDebugMotors[3];
            for (int i = 0; i < 3; i++)
            {
                singleDebugMotors m = Host.Build.Go("motor_" + i, dm.gameObject, -200f + i * 200f, 0f).AddComponent<singleDebugMotors>();
                m.img_value = Host.Build.Image("state", m.gameObject, 0f, 0f, 20f, 20f);
                m.txt_value = Host.Build.Text("power", m.gameObject, "", 40f, 0f);
                dm.single_motors[i] = m;
            }
            // The info button calls the controller's openPopup, not the popup component directly.
            Host.Build.Button("btn_info", root, rc, "openPopup", null, 650f, 450f);

            GameObject countdown = Host.Build.Go("countdown", canvas, 960f, 900f, 200f, 200f);
            GUI_countdown cd = countdown.AddComponent<GUI_countdown>();
            // The countdown starts from countdown_open. The "close" trigger leads from any state
            // to countdown_close, which carries "EndCloseAnim".
            cd._anim = Host.Build.Animator(countdown, "countdown_open");
            cd._anim.AddState("countdown_close", "EndCloseAnim");
            cd._anim.AddTransition("*", "close", "countdown_close");
            cd._tx_num = Host.Build.Text("seconds", countdown);

            GameObject info = Host.Build.Go("info_popup", canvas, 960f, 540f, 1920f, 1080f);
            GUI_PopUp popup = info.AddComponent<GUI_PopUp>();
            popup._panel_pop_up = Host.Build.Image("info_panel", info, 0f, 0f, 800f, 600f).gameObject;
            // The close button sits near the panel's top-right corner, at (350,250) inside its
            // 800×600 half extents of 400 and 300.
            Host.Build.Button("btn_close_info", popup._panel_pop_up, popup, "Close", null, 350f, 250f);

            // The header is built after every other canvas child, so it draws above them.
            Header.Build(canvas);

            GameObject jar = new GameObject("JarCallback");
            // The gallery path ends with a directory separator, so a file name can be appended to
            // it directly.
            jar.AddComponent<JarCallback>().GalleryPath = Path.Combine(Application.persistentDataPath, ScreenshotManager.GALLERY) + Path.DirectorySeparatorChar;
        }

        static Button_Move Move(GUI_remote_controller rc, string name, int dx, int dy)
        {
            // The release argument negates both axes, so left sends "-1,0" on press and "1,0" on
            // release.
            return Hold<Button_Move>(rc._move_motor, name, dx * 150f, dy * 150f, rc, "ButtonMove", dx + "," + dy, "ButtonMove", -dx + "," + -dy);
        }

        // A hold button: onClick on the press (repeated each second while held), onUp on the release.
        static T Hold<T>(GameObject parent, string name, float x, float y, Object target, string down, object downArg, string up, object upArg) where T : Button_Move
        {
            // The base button is built with no target or method; the actions come only from the
            // two events set below.
            GameObject go = Host.Build.Button(name, parent, null, null, null, x, y, 120f, 120f).gameObject;
            T b = go.AddComponent<T>();
            // Fresh events are assigned here, so onClick and onUp hold only the two listeners
            // added next. Button_Pinza fits here because T must derive from Button_Move.
            b.onClick = new UnityEngine.Events.UnityEvent();
            b.onUp = new UnityEngine.Events.UnityEvent();
            Host.Build.On(b.onClick, target, down, downArg);
            Host.Build.On(b.onUp, target, up, upArg);
            return b;
        }

        // A diagonal: presses and releases its two axis buttons together.
        static void Diagonal(GUI_remote_controller rc, string name, Button_Move a, Button_Move b)
        {
            // The anchored positions of the two axis buttons are added, so the diagonal lands at
            // the corner between them.
            Vector2 at = ((RectTransform)a.transform).anchoredPosition + ((RectTransform)b.transform).anchoredPosition;
            GameObject go = Host.Build.Button(name, rc._move_motor, null, null, null, at.x, at.y, 120f, 120f).gameObject;
            button_move_plus plus = go.AddComponent<button_move_plus>();
            plus.bms = new[] { a, b };
            // The pointer-down and pointer-up events go to button_move_plus, which holds both axis
            // buttons in bms.
            Host.Build.Trigger(go, EventTriggerType.PointerDown, plus, "ClickButtonPlus");
            Host.Build.Trigger(go, EventTriggerType.PointerUp, plus, "UpButtonPlus");
        }

        // A sensor panel with its "light", on while the sensor reads something.
        static GameObject Sensor(GameObject parent, string name, float x)
        {
            // The panel sits at y -450 with a 40×40 light child at its centre. The light starts
            // inactive, and only the panel is returned.
            Image panel = Host.Build.Image(name, parent, x, -450f, 150f, 100f);
            panel.sprite = Resources.Load<Sprite>("remote/sensor");
            Image light = Host.Build.Image("light", panel.gameObject, 0f, 0f, 40f, 40f);
            light.sprite = Resources.Load<Sprite>("remote/light");
            light.gameObject.SetActive(false);
            return panel.gameObject;
        }
    }
}
