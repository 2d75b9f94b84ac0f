using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// The debug screens no menu reaches (started by name): TestPath (slot grid and path search),
    /// RectLine and test_input (touch line drawing), and their Resources prefabs.
    /// </summary>
    public static class DebugScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("TestPath", BuildTestPath);
            EngineHost.RegisterScene("RectLine", BuildRectLine);
            EngineHost.RegisterScene("test_input", BuildTestInput);
            EngineHost.RegisterPrefab("slot_grid", BuildSlot);
            EngineHost.RegisterPrefab("line_rect", BuildLineRect);
            EngineHost.RegisterPrefab("line_custom", BuildLineCustom);
            EngineHost.RegisterPrefab("Block_A", () => Build.Image("Block_A", null, 0f, 0f, 80f, 80f).gameObject);
        }

        // A 13x7 grid of 100-unit cells centred on the screen; S searches, D draws the path.
        static void BuildTestPath()
        {
            GameObject canvas = Build.Canvas("Canvas");
            GameObject container = Build.Go("grid_container", canvas, 960f, 540f);
            GameObject grid = Build.Go("grid", container);
            GridLayoutGroup glg = grid.AddComponent<GridLayoutGroup>();
            glg.cellSize = new Vector2(100f, 100f);
            glg.spacing = new Vector2(10f, 10f);
            DynamicGrid dg = grid.AddComponent<DynamicGrid>();
            dg._grid_dimension = new Vector2(13f, 7f);
            Build.Go("TestPath", canvas).AddComponent<TestPath>().dg = dg;
            GameObject lines = Build.Go("lines", canvas);
            ((RectTransform)lines.transform).pivot = Vector2.zero;
            lines.AddComponent<DrawPaths>().canvas = canvas.GetComponent<Canvas>();

            // The prototypes: a block that returns to its place when dropped, and a BlockRef that
            // moves the selector onto itself and puts a Block_A in it.
            GameObject b = Build.Image("block", canvas, 100f, 1000f, 80f, 80f).gameObject;
            b.AddComponent<CanvasGroup>();
            b.AddComponent<block>();
            GameObject selector = Build.Go("selector", canvas, 1800f, 1000f);
            GameObject selected = Build.Go("selected", selector);
            GameObject refGo = Build.Go("block_ref", canvas, 1800f, 80f);
            Build.On(refGo.AddComponent<Button>().onClick, refGo.AddComponent<BlockRef>(), "SelectObject", selected.transform);
            refGo.AddComponent<Image>();
        }

        static GameObject BuildSlot()
        {
            GameObject go = Build.Go("slot_grid");
            go.AddComponent<Image>();
            go.AddComponent<GridSlot>()._text_debug = Build.Text("g", go);
            return go;
        }

        static GameObject BuildLineRect()
        {
            GameObject go = Build.Image("line_rect", null, 0f, 0f, 6f, 6f).gameObject;
            ((RectTransform)go.transform).pivot = Vector2.zero;
            go.GetComponent<Image>().raycastTarget = false;
            return go;
        }

        static GameObject BuildLineCustom()
        {
            GameObject go = Build.Go("line_custom");
            go.AddComponent<UILineRenderer>().raycastTarget = false;
            return go;
        }

        // A 4x3 board of cells; a touch dragged from one cell to another in its row or column
        // draws a straight line between them.
        static void BuildRectLine()
        {
            GameObject canvas = Build.Canvas("Canvas");
            canvas.AddComponent<INPUT>();
            GameObject cells = Build.Go("cells", canvas);
            GameObject[] all = new GameObject[12];
            for (int i = 0; i < all.Length; i++)
                all[i] = Build.Image("cell_" + (i % 4) + "_" + (i / 4), cells, 500f + (i % 4) * 300f, 300f + (i / 4) * 250f, 80f, 80f).gameObject;
            GameObject lines = Build.Go("lines", canvas);
            RectLine rl = canvas.AddComponent<RectLine>();
            rl._all_position = all;
            rl._parent_line = lines.transform;
        }

        // A touch drag draws a UILineRenderer line; the text shows the touch position.
        static void BuildTestInput()
        {
            GameObject canvas = Build.Canvas("Canvas");
            canvas.AddComponent<INPUT>();
            GameObject area = Build.Image("area", canvas, 960f, 540f, 1920f, 1080f).gameObject;
            GameObject lines = Build.Go("lines", canvas);
            test_input ti = area.AddComponent<test_input>();
            ti._debug_txt = Build.Text("position", canvas, "", 960f, 1050f);
            ti.parent_line = lines.transform;
        }
    }
}
