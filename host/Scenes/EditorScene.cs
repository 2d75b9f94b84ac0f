/*
 * Builds the block editor in code. Register ties the editor scene name and each graphic block,
 * palette button and tooltip resource path to a factory, so Resources.Load of those paths, in the
 * scene builder and inside the factories, returns objects made here. BuildScene makes two
 * canvases: a scrollable grid holding BlockGrid and its line builder, and a HUD with the play
 * controls, trash, palette, tooltip, tutorial glow and managers. Each block prefab starts from
 * Root, which adds its Block, GraphicBlock and logic components, then receives connector slots
 * from Slot and parameter buttons from Cmd and Cmds. A TOOLTIPS row's first word names the
 * parameter and its placeholder button, and the rest name the option buttons on the block and in
 * that parameter's tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The block editor, scenes/CreateFlowBlock, and its prefabs: the graphic blocks
    /// (graphic_block/*), the palette buttons (Prefabs/&lt;id&gt;, Prefabs/SoundButton) and the
    /// tooltip contents (tooltip/cnt_&lt;param&gt;_tooltip).
    /// Layout on the 1920x1080 screen: the grid's cell (x, y) is centred at (150 + 100 x, 950 - 100 y);
    /// the palette fills the bottom 200 pixels, its buttons at (160 + 200 i, 100).
    /// </summary>
    public static class EditorScene
    {
        const float BLOCK = 250f;   // a block's side before the grid's 0.4 scale: one cell

        /// <summary>
        /// Each row pairs a palette button's name, used for its Prefabs/ path and its sprite, with
        /// the graphic_block prefab that dragging it creates.
        /// </summary>
        static readonly string[,] PALETTE =
        {
            { "Motor1Button", "gb_motor1" }, { "Motor2Button", "gb_motor2" }, { "Motor3Button", "gb_motor3" },
            { "ClusterButton", "gb_cluster" }, { "MotorLineButton", "gb_line" }, { "MoveButton", "gb_move" },
            { "TurnButton", "gb_turn" }, { "SoundButton", "gb_sound" },
        };

        /// <summary>
        /// Flow blocks use the same pairing but are placed straight into the flow tab's slots by
        /// Palette instead of being registered under Prefabs/.
        /// </summary>
        static readonly string[,] FLOW =
        {
            { "ConditionButton", "gb_condition" }, { "ANDButton", "gb_and" }, { "ORButton", "gb_or" },
            { "DiverterButton", "gb_diverter" }, { "DemuxButton", "gb_demux" },
        };

        // Each parameter's tooltip options; the sensor pickers are UIControllerTooltip.
        static readonly string[][] TOOLTIPS =
        {
            new[] { "rotation", "rotation_left", "rotation_right", "rotation_stop" },
            new[] { "speed", "speed_0", "speed_1", "speed_2" },
            new[] { "move", "move_up", "move_down", "move_stop" },
            new[] { "turn", "turn_left", "turn_right", "turn_stop" },
            new[] { "cluster", "cluster_open", "cluster_close", "cluster_stop" },
            new[] { "playsound", "playsound_loop", "playsound_once" },
            new[] { "controller", "controller_ir1", "controller_ir2", "controller_pression", "controller_timer" },
            new[] { "active", "active_on", "active_off" },
            new[] { "controllerdiv", "controllerdiv_ir1", "controllerdiv_ir2", "controllerdiv_pression", "controllerdiv_counter", "controllerdiv_random" },
            new[] { "nexit", "nexit_2", "nexit_3", "nexit_4", "nexit_5" },
        };

        public static void Register()
        {
            EngineHost.RegisterScene("scenes/CreateFlowBlock", BuildScene);

            EngineHost.RegisterPrefab("graphic_block/gb_start", StartBlock);
            // TOOLTIPS[0] and [1] are rotation and speed; the three motor blocks share MotorLogic
            // and both rows, and differ only in GraphicBlockType.
            EngineHost.RegisterPrefab("graphic_block/gb_motor1", () => Action("gb_motor1", GraphicBlockType.MOTOR_1, typeof(MotorLogic), TOOLTIPS[0], TOOLTIPS[1]));
            EngineHost.RegisterPrefab("graphic_block/gb_motor2", () => Action("gb_motor2", GraphicBlockType.MOTOR_2, typeof(MotorLogic), TOOLTIPS[0], TOOLTIPS[1]));
            EngineHost.RegisterPrefab("graphic_block/gb_motor3", () => Action("gb_motor3", GraphicBlockType.MOTOR_3, typeof(MotorLogic), TOOLTIPS[0], TOOLTIPS[1]));
            // Cluster, line and turn have one row each (cluster, speed, turn), while move has move
            // and speed.
            EngineHost.RegisterPrefab("graphic_block/gb_cluster", () => Action("gb_cluster", GraphicBlockType.CLUSTER, typeof(MotorLogic), TOOLTIPS[4]));
            EngineHost.RegisterPrefab("graphic_block/gb_line", () => Action("gb_line", GraphicBlockType.LINE, typeof(LineFollowingLogic), TOOLTIPS[1]));
            EngineHost.RegisterPrefab("graphic_block/gb_move", () => Action("gb_move", GraphicBlockType.MOVE, typeof(MoveLogic), TOOLTIPS[2], TOOLTIPS[1]));
            EngineHost.RegisterPrefab("graphic_block/gb_turn", () => Action("gb_turn", GraphicBlockType.TURN, typeof(TurnLogic), TOOLTIPS[3]));
            EngineHost.RegisterPrefab("graphic_block/gb_sound", SoundBlock);
            EngineHost.RegisterPrefab("graphic_block/gb_condition", ConditionBlock);
            // AND and OR differ only in their logic component.
            EngineHost.RegisterPrefab("graphic_block/gb_and", () => SetConditionBlock("gb_and", typeof(ANDLogic)));
            EngineHost.RegisterPrefab("graphic_block/gb_or", () => SetConditionBlock("gb_or", typeof(ORLogic)));
            EngineHost.RegisterPrefab("graphic_block/gb_diverter", DiverterBlock);
            EngineHost.RegisterPrefab("graphic_block/gb_demux", DemuxBlock);

            for (int i = 0; i < PALETTE.GetLength(0); i++)
            {
                // id and block are declared inside the loop body, so each lambda keeps its own
                // row; capturing i would leave every factory reading i = 8, past the table's last
                // row.
                string id = PALETTE[i, 0], block = PALETTE[i, 1];
                EngineHost.RegisterPrefab("Prefabs/" + id, () => PaletteButton(id, block));
            }

            foreach (string[] options in TOOLTIPS)
            {
                string[] o = options;
                // The path comes from the row's first word: rotation gives
                // tooltip/cnt_rotation_tooltip, the same name Tooltip gives the object it makes.
                EngineHost.RegisterPrefab("tooltip/cnt_" + o[0] + "_tooltip", () => Tooltip(o));
            }
        }

        // ---- the scene ----

        static void BuildScene()
        {
            // The grid, on its own canvas (PinchZoom scales it): cell (0, 0) is at the top left.
            GameObject gridCanvas = Build.Canvas("grid_canvas");
            // The scroll view sits at (600, 500), and it, its viewport, its content and the grid
            // are all 1000x1000.
            GameObject scroll = Build.Go("grid_scroll", gridCanvas, 600f, 500f, 1000f, 1000f);
            GameObject viewport = Build.Go("viewport", scroll, 0f, 0f, 1000f, 1000f);
            GameObject content = Build.Go("grid_content", viewport, 0f, 0f, 1000f, 1000f);
            ScrollRect sr = scroll.AddComponent<ScrollRect>();
            sr.content = (RectTransform)content.transform;
            PinchZoom zoom = scroll.AddComponent<PinchZoom>();
            zoom.canvas = gridCanvas.GetComponent<Canvas>();
            zoom.zoomSpeed = 0.005f;

            GameObject grid = Build.Go("BlockGrid", content, 0f, 0f, 1000f, 1000f);
            // LinesBuilder wakes first: placing the start block resets the lines.
            LinesBuilder lines = grid.AddComponent<LinesBuilder>();
            // The lines container is a zero-size child of the grid, so the lines move with the
            // grid as it scrolls.
            lines.linesContainer = Build.Go("linesContainer", grid, 0f, 0f, 0f, 0f);
            lines.lineColor = Color.white;
            lines.glowColor = Color.cyan;
            // The quad template lives under an inactive parent, so the template itself is never
            // drawn or hit by a tap.
            GameObject templates = Build.Inactive(Build.Go("templates", gridCanvas));
            GameObject quad = Build.Go("line_quad", templates, 0f, 0f, 20f, 20f);
            ((RectTransform)quad.transform).pivot = new Vector2(0f, 1f);
            quad.AddComponent<CustomRawImage>();
            lines.templateQuad = quad;

            // The RawImage draws the grid with the MEC/Grid shader and, as a Graphic, is a raycast
            // target by default, which lets the empty grid receive the pointer events the triggers
            // below need.
            grid.AddComponent<RawImage>().material = new Material(Shader.Find("MEC/Grid"));
            BlockGrid bg = grid.AddComponent<BlockGrid>();
            // 10 cells of 100 units each way fill the 1000x1000 grid exactly.
            bg.num_cells_x = 10;
            bg.num_cells_y = 10;
            bg.cell_size = 100;
            bg.gridRect = sr;
            // gb_start comes from StartBlock through its registered prefab, so Register must run
            // before this scene loads.
            bg.startPrefab = Resources.Load<GameObject>("graphic_block/gb_start");
            // A tap on the empty grid drops a half-made link.
            Build.Trigger(grid, EventTriggerType.PointerDown, bg, "ClickCallback");
            // The down and the up go to separate methods, one entry each in the same EventTrigger.
            Build.Trigger(grid, EventTriggerType.PointerUp, bg, "EndClickCallback");

            GameObject hud = Build.Canvas("hud_canvas");
            Canvas hudCanvas = hud.GetComponent<Canvas>();
            Header.Build(hud, true);

            // Play and stop share a parent that the palette shows unless a tutorial runs.
            GameObject creaGo = Build.Go("crea", hud, 0f, 0f, 0f, 0f);
            // tab_closed is the default state, and the open_tab and close_tab transitions move to
            // TabAnim and back.
            Animator tab = Build.Animator(creaGo, "tab_closed", "TabAnim");
            tab.AddTransition("tab_closed", "open_tab", "TabAnim");
            tab.AddTransition("TabAnim", "close_tab", "tab_closed");
            GUI_Crea crea = creaGo.AddComponent<GUI_Crea>();
            // Play and stop share one spot, and stop starts switched off, so only play shows.
            GameObject playStop = Build.Go("play_stop", creaGo, 1820f, 880f);
            crea.play = Build.Button("play", playStop, crea, "StartScheme", null, 0f, 0f, 140f, 90f);
            crea.stop = Build.Button("stop", playStop, crea, "StopScheme", null, 0f, 0f, 140f, 90f);
            crea.stop.gameObject.SetActive(false);
            // The tool buttons stack down the right edge at y 760, 660 and 540, above the trash at
            // 380.
            crea.pencil = Build.Button("pencil", creaGo, crea, "PencilClick", null, 1820f, 760f, 140f, 90f);
            crea.rubber = Build.Button("rubber", creaGo, crea, "RubberClick", null, 1820f, 660f, 140f, 90f);
            Build.Button("reset", creaGo, crea, "ResetGrid", null, 1820f, 540f, 140f, 90f);

            GameObject trash = Build.Image("trash", hud, 1820f, 380f, 160f, 160f).gameObject;
            trash.AddComponent<TrashBin>();

            Palette(hud, hudCanvas, gridCanvas.GetComponent<Canvas>(), playStop, grid);
            Tooltip(hud, hudCanvas);

            // The learn mode's highlight of the next block's cell, on the grid.
            MaskedImage glow = Build.Go("glow", grid, 0f, 0f, 100f, 100f).AddComponent<MaskedImage>();
            // The glow lies over the grid's cells; with raycasting off, taps on a highlighted cell
            // still reach what lies beneath it.
            glow.raycastTarget = false;
            glow.material = new Material(Shader.Find("UI/Default"));
            TutorialGlow tg = glow.gameObject.AddComponent<TutorialGlow>();
            tg.timerGlow.duration = 1f;
            hud.AddComponent<TutorialManager>()._glow = tg;
            // Both managers sit on root objects of their own, and the serializer gets the grid
            // canvas's raycaster, not the HUD's.
            new GameObject("LogicBlockManager").AddComponent<LogicBlockManager>();
            new GameObject("SchemeSerializer").AddComponent<SchemeSerializer>().gridRaycaster = gridCanvas.GetComponent<GraphicRaycaster>();

            // The debug keys: tmpDebug N, K, C; GraphicBlockManager A (configures a block kept off
            // screen); GUI_test_bis L, S, F.
            GameObject keys = new GameObject("debug_keys");
            keys.AddComponent<tmpDebug>().blocco = Resources.Load<GameObject>("graphic_block/gb_move");
            // The debug block is a copy of gb_turn under debug_keys, switched off so it never
            // shows or takes taps, and Find reports it as not on screen.
            GameObject sample = Object.Instantiate(Resources.Load<GameObject>("graphic_block/gb_turn"), keys.transform);
            sample.name = "gb_debug";
            sample.SetActive(false);
            keys.AddComponent<GraphicBlockManager>()._actual_gb = sample.GetComponent<GraphicBlock>();
            keys.AddComponent<GUI_test_bis>();
        }

        // The palette at the bottom: tabs "green" (action blocks), "pink" (sounds), "flow".
        static void Palette(GameObject hud, Canvas hudCanvas, Canvas gridCanvas, GameObject playStop, GameObject grid)
        {
            GameObject panel = Build.Go("palette", hud, 0f, 0f, 1920f, 200f);
            ((RectTransform)panel.transform).pivot = Vector2.zero;
            GUI_TabManager tabs = panel.AddComponent<GUI_TabManager>();
            // A 6-pixel line along the palette's top edge.
            tabs._img_line = Build.Image("tab_line", panel, 960f, 200f, 1920f, 6f);
            tabs._grid = grid.transform;
            tabs._canvas = hudCanvas;
            tabs._canvasGrid = gridCanvas;
            tabs._button_play = playStop;

            // The sound catalogue is initialized before it is counted, so the pink tab gets one
            // slot per sound.
            SoundCollector.singleton().Initialize();
            int sounds = SoundCollector.singleton().GetAllSoundSorecs().Count;
            // Green gets one slot fewer than PALETTE has rows; the headers land at x 100, 300 and
            // 500, at y 235 above the 200-pixel palette.
            tabs._single_tabs = new[]
            {
                Tab(panel, "green", 0, PALETTE.GetLength(0) - 1, new Color(0.3f, 0.8f, 0.3f)),
                Tab(panel, "pink", 1, sounds, new Color(1f, 0.5f, 0.8f)),
                Tab(panel, "flow", 2, FLOW.GetLength(0), new Color(1f, 0.8f, 0.2f)),
            };

            // The flow-control blocks come from no catalogue: their buttons are fixed.
            GameObject flow = tabs._single_tabs[2]._cnt;
            for (int i = 0; i < FLOW.GetLength(0); i++)
            {
                // loc_0 to loc_4 exist because the flow tab was given FLOW's row count, so this
                // Find always finds its slot.
                Image image = Build.Image(FLOW[i, 0], flow.transform.Find("loc_" + i).gameObject, 0f, 0f, 150f, 150f);
                image.sprite = Resources.Load<Sprite>("sprite/block/" + FLOW[i, 0]);
                GameObject b = image.gameObject;
                DraggableInstantiator d = b.AddComponent<DraggableInstantiator>();
                // Loading the block prefab runs its registered factory, and the button keeps that
                // Block to make copies under the grid.
                d.itemToIntantiate = Resources.Load<GameObject>("graphic_block/" + FLOW[i, 1]).GetComponent<Block>();
                d.parent = grid.transform;
            }
        }

        // A tab: its header button and its panel / scroll / content with the slots loc_0..loc_{n-1}.
        static SingleTab Tab(GameObject palette, string id, int index, int slots, Color color)
        {
            // The header is made without a target and wired on the next line, so its click calls
            // SelectTab with the tab's id.
            GameObject header = Build.Button("tab_" + id, palette, null, null, null, 100f + 200f * index, 235f, 180f, 60f).gameObject;
            GUI_TabButton button = header.AddComponent<GUI_TabButton>();
            Build.On(header.GetComponent<Button>().onClick, button, "SelectTab", id);

            GameObject panel = Build.Go("panel_" + id, palette, 960f, 100f, 1920f, 200f);
            GameObject scroll = Build.Go("scroll_" + id, panel, 0f, 0f, 1920f, 200f);
            GameObject cnt = Build.Go("cnt_" + id, scroll, 0f, 0f, 1920f, 200f);
            ScrollRect sr = scroll.AddComponent<ScrollRect>();
            sr.content = (RectTransform)cnt.transform;
            // The tab's scroll view moves in neither direction.
            sr.horizontal = false;
            sr.vertical = false;
            // Slots sit 200 apart from x -800 in a panel centred at 960, so slot i is at screen x
            // 160 + 200 i: slot 0 at 160, slot 4 at 960.
            for (int i = 0; i < slots; i++)
                Build.Go("loc_" + i, cnt, -800f + 200f * i, 0f, 150f, 150f);
            // Only the green panel is visible at the start.
            panel.SetActive(id == "green");
            return new SingleTab { id = id, _btn = button, _cnt = cnt, _color = color };
        }

        // The tooltip: its close ends by delivering the choice (EndClose), then it hides.
        static void Tooltip(GameObject hud, Canvas hudCanvas)
        {
            GameObject go = Build.Go("tooltip", hud, 960f, 540f, 300f, 150f);
            Animator a = go.AddComponent<Animator>();
            // hideTooltip, added first, is the default state; its message SetInactive reaches the
            // AnimatedActive added below, which switches the tooltip off.
            a.AddState("hideTooltip", "SetInactive");
            a.AddState("UiToolTip_open");
            a.AddState("UiToolTip_close", "EndClose", "hideTooltip");
            go.AddComponent<AnimatedActive>();
            UITooltip t = go.AddComponent<UITooltip>();
            t._canvas = hudCanvas;
            // The 4000x4000 no_click button is built first, so its later siblings draw above it; a
            // tap anywhere outside the content hits it and calls Hide.
            Build.Button("no_click", go, t, "Hide", null, 0f, 0f, 4000f, 4000f);
            Build.Image("bkg", go, 0f, 0f, 300f, 150f).raycastTarget = false;
            Build.Image("pointer_up", go, 0f, 95f, 40f, 40f).raycastTarget = false;
            Build.Image("pointer_down", go, 0f, -95f, 40f, 40f).raycastTarget = false;
            // Tooltip contents go under this zero-size object, whose children ReportOpened
            // describes.
            t._content = Build.Go("content", go, 0f, 0f, 0f, 0f);
        }

        // ---- the block prefabs ----

        static GameObject Root(string prefab, Type blocco, Type graphic, Type logic, params GB_ParameterType[] parameters)
        {
            // The root is one 250x250 cell before the grid's scale.
            GameObject go = Build.Go(prefab, null, 0f, 0f, BLOCK, BLOCK);
            go.AddComponent<RawImage>();
            // blocco must be a Block type, or this cast fails.
            Block b = (Block)go.AddComponent(blocco);
            b.prefabName = prefab;
            // Each block gets its own highlight material; the show command compares the block's
            // RawImage material with it to mark the running block.
            b.HighlightedMaterial = new Material(Shader.Find("MEC/Highlight"));
            if (graphic != null)
            {
                GraphicBlock gb = (GraphicBlock)go.AddComponent(graphic);
                // The parameter types are kept in the given order, and the defaults start empty.
                gb._parameters = new List<GB_ParameterType>(parameters);
                gb._default_params = new string[0];
            }
            if (logic != null)
                go.AddComponent(logic);
            // Every block but the start block gets a click that calls ClickDelete.
            if (blocco != typeof(BloccoStart))
                Build.Trigger(go, EventTriggerType.PointerClick, b, "ClickDelete");
            return go;
        }

        // A connector on the block's edge at sub-cell (sx, sy) of the 5x5 cell.
        static GameObject Slot(GameObject block, string name, LinkType type, int sx, int sy, bool active = true)
        {
            // Sub-cells are 50 wide, measured from the top left, with centres 25 in: sx 0 gives x
            // = -125 + 25 = -100, sx 4 gives 100 and sy 2 gives y = 0, so in sits at (-100, 0) and
            // out at (100, 0).
            GameObject go = Build.Go(name, block, -BLOCK / 2f + 25f + 50f * sx, BLOCK / 2f - 25f - 50f * sy, 40f, 40f);
            go.AddComponent<RawImage>();
            LinkSlot slot = go.AddComponent<LinkSlot>();
            slot.linkType = type;
            slot.localPosition = new Vector2(sx, sy);
            // IN slots get IN_SLOT compatibility; all others get OUT_SLOT.
            slot.compatibility = type == LinkType.IN ? BlockCells.IN_SLOT : BlockCells.OUT_SLOT;
            Build.Trigger(go, EventTriggerType.PointerClick, slot, "ClickCallback");
            // The slot is switched off only after its trigger is set, so a hidden slot is complete
            // when shown.
            go.SetActive(active);
            return go;
        }

        // A "cmd_" button of the block: it opens the tooltip of its parameter.
        static GameObject Cmd(GameObject block, string name, int step, float y, bool active = true)
        {
            // step is the parameter row passed to StepConfig: 0 for the first row, 1 for the
            // second.
            Button b = Build.Button("cmd_" + name, block, block.GetComponent<GraphicBlock>(), "StepConfig", step, 0f, y, 180f, 70f);
            b.gameObject.AddComponent<ButtonEventsDraggableItem>().parent = block.GetComponent<Block>();
            b.gameObject.SetActive(active);
            return b.gameObject;
        }

        static GameObject[] Cmds(GameObject block, string[] options, int step, float y)
        {
            // The first word names the parameter, so a row gives one button fewer than its length:
            // rotation's four words give cmd_rotation_left, cmd_rotation_right and
            // cmd_rotation_stop, all hidden at the placeholder's height.
            GameObject[] list = new GameObject[options.Length - 1];
            for (int i = 1; i < options.Length; i++)
                list[i - 1] = Cmd(block, options[i], step, y, false);
            return list;
        }

        static GB_ParameterType Param(string name)
        {
            // The upper-cased word must name a GB_ParameterType (controllerdiv gives
            // CONTROLLERDIV); an unknown word makes Enum.Parse throw when the factory runs.
            return (GB_ParameterType)Enum.Parse(typeof(GB_ParameterType), name.ToUpper());
        }

        static GameObject StartBlock()
        {
            // The start block has link logic, no GraphicBlock and only an out slot.
            GameObject go = Root("gb_start", typeof(BloccoStart), null, typeof(LinkLogic));
            Slot(go, "out", LinkType.OUT, 4, 2);
            return go;
        }

        // An action block: one or two rows, each a placeholder and its chosen option.
        static GameObject Action(string prefab, GraphicBlockType type, Type logic, string[] first, string[] second = null)
        {
            // One parameter type per row, taken from each row's first word.
            GB_ParameterType[] ps = second == null ? new[] { Param(first[0]) } : new[] { Param(first[0]), Param(second[0]) };
            GameObject go = Root(prefab, typeof(BloccoVerde), prefab == "gb_sound" ? typeof(GBSoundBlock) : typeof(GBActionBlock), logic, ps);
            GBActionBlock gb = go.GetComponent<GBActionBlock>();
            gb._graphic_block_type = type;
            Slot(go, "in", LinkType.IN, 0, 2);
            Slot(go, "out", LinkType.OUT, 4, 2);
            // Two rows sit at y 50 and -50; a single row sits at 0.
            float y = second == null ? 0f : 50f;
            // The placeholder is shown, while its options stay hidden.
            gb.ph_params1 = Cmd(go, first[0], 0, y);
            gb.gobjs_params1 = Cmds(go, first, 0, y);
            if (second != null)
            {
                gb.ph_params2 = Cmd(go, second[0], 1, -50f);
                gb.gobjs_params2 = Cmds(go, second, 1, -50f);
            }
            else
                gb.gobjs_params2 = new GameObject[0];
            return go;
        }

        static GameObject SoundBlock()
        {
            // The sound block is an action block with the playsound row, tagged MOTOR_1 and given
            // SoundLogic.
            GameObject go = Action("gb_sound", GraphicBlockType.MOTOR_1, typeof(SoundLogic), TOOLTIPS[5]);
            GBSoundBlock gb = go.GetComponent<GBSoundBlock>();
            // A sound_name text sits above the block's centre and starts hidden.
            gb._txt_name_sound = Build.Text("sound_name", go, "", 0f, 80f);
            gb._txt_name_sound.gameObject.SetActive(false);
            return go;
        }

        static GameObject ConditionBlock()
        {
            // One CONTROLLER parameter, though the block has two button rows, controller and
            // active.
            GameObject go = Root("gb_condition", typeof(BloccoGiallo), typeof(GBConditionBlock), typeof(ConditionLogic), GB_ParameterType.CONTROLLER);
            GBConditionBlock gb = go.GetComponent<GBConditionBlock>();
            Slot(go, "in", LinkType.IN, 0, 2);
            gb._exit_link = Slot(go, "out", LinkType.OUT, 4, 2);
            Cmd(go, "controller", 0, 50f);
            gb._gobjs_conditions = Cmds(go, TOOLTIPS[6], 0, 50f);
            // The active placeholder starts hidden, unlike the controller one.
            gb._go_acive_empty = Cmd(go, "active", 1, -50f, false);
            gb._gobjs_active = Cmds(go, TOOLTIPS[7], 1, -50f);
            gb._txt_sec = Build.Text("txt_sec", go, "sec", 60f, -50f);
            gb._txt_sec.gameObject.SetActive(false);
            // The timer field, like the sec text, starts hidden.
            gb._select_loop = Input(go, "input_timer", gb, -40f, -50f);
            return go;
        }

        static InputField Input(GameObject block, string name, Component target, float x, float y)
        {
            GameObject go = Build.Go(name, block, x, y, 100f, 60f);
            go.AddComponent<Image>();
            InputField f = go.AddComponent<InputField>();
            // Ending an edit calls WriteInput on the given component; with no argument, Build.On
            // adds the listener without one.
            Build.On(f.onEndEdit, target, "WriteInput");
            go.SetActive(false);
            return f;
        }

        // AND / OR: two conditions nested at the anchors, made when the block is configured.
        static GameObject SetConditionBlock(string prefab, Type logic)
        {
            GameObject go = Root(prefab, typeof(BloccoGiallo), typeof(GBSetConditionBlock), logic, GB_ParameterType.CONTROLLER, GB_ParameterType.CONTROLLER);
            GBSetConditionBlock gb = go.GetComponent<GBSetConditionBlock>();
            Slot(go, "in", LinkType.IN, 0, 2);
            Slot(go, "out", LinkType.OUT, 4, 2);
            // Two zero-size anchors at y 65 and -65.
            gb._gobjs_condition = new[] { Build.Go("place_1", go, 0f, 65f, 0f, 0f), Build.Go("place_2", go, 0f, -65f, 0f, 0f) };
            gb._gb_condition_blocks = new List<GBConditionBlock>();
            Image icon = Build.Image("icon", go, 0f, 0f, 60f, 60f);
            icon.raycastTarget = false;
            gb._rt_icon = icon.rectTransform;
            return go;
        }

        // The diverter: one entry, exits out_0..out_4 on the right edge.
        static GameObject DiverterBlock()
        {
            // The diverter has no logic component; Root skips a null type.
            GameObject go = Root("gb_diverter", typeof(BloccoBlu_SX), typeof(GBDiverterBlock), null, GB_ParameterType.CONTROLLERDIV);
            GBDiverterBlock gb = go.GetComponent<GBDiverterBlock>();
            Slot(go, "in", LinkType.IN, 0, 2);
            gb._exits = new GameObject[5];
            // Exits run down the right edge at x 100: sy 0 to 4 give y 100, 50, 0, -50 and -100.
            for (int i = 0; i < 5; i++)
                gb._exits[i] = Slot(go, "out_" + i, LinkType.OUT, 4, i);
            // A full-size background that takes no taps.
            Image other = Build.Image("other_bkg", go, 0f, 0f, BLOCK, BLOCK);
            other.raycastTarget = false;
            gb._other_bkg = other.gameObject;
            Cmd(go, "controllerdiv", 0, 50f);
            gb._gobjs_controller = Cmds(go, TOOLTIPS[8], 0, 50f);
            gb._exits_img = new[] { Build.Image("exit_yes", go, 60f, 50f, 40f, 40f).gameObject, Build.Image("exit_no", go, 60f, -50f, 40f, 40f).gameObject };
            gb._select_counter = Input(go, "input_counter", gb, 0f, -50f);
            // The exit count button starts hidden and holds the txt_exit text.
            gb._cmd_exit = Cmd(go, "nexit", 1, -50f, false);
            gb._txt_exit = Build.Text("txt_exit", gb._cmd_exit, "");
            return go;
        }

        // The join: entries in_0..in_4 on the left edge, shown by the chosen count, one exit.
        static GameObject DemuxBlock()
        {
            GameObject go = Root("gb_demux", typeof(BloccoRosso), typeof(GBDemuxBlock), typeof(LinkLogic), GB_ParameterType.NEXIT);
            GBDemuxBlock gb = go.GetComponent<GBDemuxBlock>();
            gb._inputs = new GameObject[5];
            // Inputs run down the left edge at x -100, all hidden at first.
            for (int i = 0; i < 5; i++)
                gb._inputs[i] = Slot(go, "in_" + i, LinkType.IN, 0, i, false);
            Slot(go, "out", LinkType.OUT, 4, 2);
            gb._gobjs_controller = new GameObject[0];
            // The count button is the demux's only parameter row, shown at the centre.
            gb._cmd_input = Cmd(go, "nexit", 0, 0f);
            gb._txt_input = Build.Text("txt_input", gb._cmd_input, "");
            return go;
        }

        // ---- palette buttons and tooltip contents ----

        static GameObject PaletteButton(string id, string block)
        {
            // Each palette button is a 150x150 image showing the sprite named after its id.
            Image image = Build.Image(id, null, 0f, 0f, 150f, 150f);
            image.sprite = Resources.Load<Sprite>("sprite/block/" + id);
            GameObject go = image.gameObject;
            DraggableInstantiator d = go.AddComponent<DraggableInstantiator>();
            d.itemToIntantiate = Resources.Load<GameObject>("graphic_block/" + block).GetComponent<Block>();
            // Only SoundButton gets a title text below it.
            if (id == "SoundButton")
                d._title = Build.Text("title", go, "", 0f, -60f);
            return go;
        }

        static GameObject Tooltip(string[] options)
        {
            int n = options.Length - 1;
            // n option buttons 130 apart make a row 130 n wide: rotation's three give 390.
            GameObject go = Build.Go("cnt_" + options[0] + "_tooltip", null, 0f, 0f, 130f * n, 120f);
            // Both controller and controllerdiv start with controller, so both get
            // UIControllerTooltip.
            bool sensors = options[0].StartsWith("controller");
            UIButtomTooltip t = sensors ? go.AddComponent<UIControllerTooltip>() : go.AddComponent<UIButtomTooltip>();
            for (int i = 1; i <= n; i++)
                Build.Button(options[i], go, t, "StartAction", options[i], -65f * (n - 1) + 130f * (i - 1), 0f, 120f, 100f);
            if (sensors)
            {
                UIControllerTooltip c = (UIControllerTooltip)t;
                // Both sensor rows hold _ir1, _ir2 and _pression options, so these lookups find
                // buttons such as controllerdiv_ir1.
                c._ir1 = go.transform.Find(options[0] + "_ir1").GetComponent<Button>();
                c._ir2 = go.transform.Find(options[0] + "_ir2").GetComponent<Button>();
                c._pression = go.transform.Find(options[0] + "_pression").GetComponent<Button>();
            }
            return go;
        }
    }
}
