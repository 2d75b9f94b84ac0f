/*
 * Builds the viewer scene registered under its name. The Model object carries both the timeline
 * loader and the player. The player is handed the camera, the orbit controller, a light, the
 * canvas raycaster and the HUD it drives. The orbit circles the model. The HUD starts hidden and
 * is also handed to the loading overlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// TIMELINE/Viewer: the build-instructions player. The model object holds PlayerModelTimeline
    /// and LoaderModelTimeline (its pieces are made under it); the camera orbits it; the HUD waits
    /// under the loading overlay until the timeline is loaded.
    /// </summary>
    public static class ViewerScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("TIMELINE/Viewer", Build);
        }

        static void Build()
        {
            GameObject model = new GameObject("Model");
            model.AddComponent<LoaderModelTimeline>();
            PlayerModelTimeline player = model.AddComponent<PlayerModelTimeline>();

            GameObject cam = new GameObject("Camera");
            player.cameraActive = cam.AddComponent<Camera>();
            player.orbit = cam.AddComponent<OrbitCamera>();
            player.orbit.target = model.transform;
            player.lightScene = new GameObject("Light").AddComponent<Light>();

            GameObject canvas = Host.Build.Canvas("Canvas");
            // The raycaster is read with GetComponent, not added here, so it must come from
            // Build.Canvas.
            player.raycasterHUD = canvas.GetComponent<GraphicRaycaster>();
            Header.Build(canvas);

            GameObject hud = Host.Build.Inactive(Host.Build.Go("HUD", canvas, 960f, 80f, 1920f, 160f));
            HUDPlayer h = hud.AddComponent<HUDPlayer>();
            player.hud = h;
            // Play and Stop share x -100 and one of them starts hidden, so HUDPlayer.Play and Stop
            // swap them in place. The other buttons sit 120 apart: prev at -220, next at 20,
            // replay at 140 and restart at 260.
            h._btn_play = Host.Build.Button("btn_play", hud, player, "PressPlay", null, -100f).gameObject;
            h._btn_stop = Host.Build.Inactive(Host.Build.Button("btn_stop", hud, player, "PressStop", null, -100f).gameObject);
            Host.Build.Button("btn_prev", hud, player, "PressPrev", null, -220f);
            Host.Build.Button("btn_next", hud, player, "PressNext", null, 20f);
            Host.Build.Button("btn_replay", hud, player, "PressReplay", null, 140f);
            Host.Build.Button("btn_restart", hud, player, "Restart", null, 260f);
            // A change of the slider's value calls DragSlider. HUDPlayer.SetStep sets that value
            // as well, so the callback also fires on steps set by the player.
            Slider slider = Host.Build.Go("slider", hud, 0f, 50f, 1200f, 30f).AddComponent<Slider>();
            Host.Build.Image("Background", slider.gameObject, 0f, 0f, 1200f, 30f);
            Host.Build.On(slider.onValueChanged, player, "DragSlider");
            h._slider = slider;
            // The step text sits at 700, just right of the slider's end at 600.
            h._txt_step = Host.Build.Text("txt_step", hud, "", 700f, 50f);

            GameObject tooltip = Host.Build.Go("tooltip", canvas, 960f, 400f, 0f, 0f);
            TooltipPiece tp = tooltip.AddComponent<TooltipPiece>();
            tp._panel = Host.Build.Image("tooltip_piece", tooltip, 0f, 0f, 400f, 60f).gameObject;
            // The tooltip panel takes no raycasts, so it never blocks clicks on what lies under
            // it.
            tp._panel.GetComponent<Image>().raycastTarget = false;
            tp._txt = Host.Build.Text("txt_piece", tp._panel);

            // The overlay covers the screen until loading reaches 1
            GameObject loading = Host.Build.Go("Loading", canvas, 960f, 540f, 1920f, 1080f);
            // The overlay's full-screen image catches clicks meant for the HUD and the scene
            // beneath it while loading.
            loading.AddComponent<Image>();
            GUI_Loading gl = loading.AddComponent<GUI_Loading>();
            gl.HUD = hud;
            gl.loading = Host.Build.Go("loading_bar", loading, 0f, -200f, 800f, 30f).AddComponent<Slider>();
            // The on and off icons share one spot. Each is passed as a one-element array.
            gl.iconBleOn = new[] { Host.Build.Image("loading_ble_on", loading, 800f, 450f, 60f, 60f).gameObject };
            gl.iconBleOff = new[] { Host.Build.Image("loading_ble_off", loading, 800f, 450f, 60f, 60f).gameObject };
            Rotella r = loading.AddComponent<Rotella>();
            r.rotella = Host.Build.Go("rotella", loading).transform;
            r.maschera = Host.Build.Go("maschera", loading).transform;
            r.top = Host.Build.Go("top", loading).transform;
        }
    }
}
