/*
 * Drives the block-programming screen: playing and stopping the scheme, delete mode with its tab
 * animation, grid reset, and saving and loading the project. StartScheme checks the tutorial and
 * robot connection, then CreateLogic turns each grid block into logic and hands the list and start
 * block to LogicBlockManager. The manager calls SchemeFinished, registered in Awake, to restore
 * the buttons. The robot's project file is read in Start and written when leaving through
 * ReturMainMenu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GUI_Crea : MonoBehaviour
{
    [Space(10)]
    public static GUI_Crea s_current;
    /// <summary>
    /// Robot key set by SetNew_ROBOT; part of the project file name.
    /// </summary>
    public static string ROBOT;

    public Button play;
    public Button stop;
    public Button rubber;
    public Button pencil;
    public Button save;
    public Button load;
    public Sprite _sprite_learn;
    public Image _img_title;

    Animator _anim;

    /// <summary>
    /// Delete-mode flag flipped by ToggleDeleteMode and copied to the grid.
    /// </summary>
    bool _status_canel;

    private void Awake()
    {
        LogicBlockManager.onSchemeFinishedEventDelegate = SchemeFinished;

        s_current = this;
    }

    public void PencilClick()
    {
        if (_anim == null)
        {
            _anim = transform.GetComponent<Animator>();
        }

        // Acts only from the closed tab state, as RubberClick acts only from TabAnim, so a click
        // in the wrong state neither animates nor toggles delete mode.
        if (_anim.GetCurrentAnimatorStateInfo(0).IsName("tab_closed"))
        {
            _anim.SetTrigger("open_tab");
            ToggleDeleteMode();
        }
    }

    public void RubberClick()
    {
        if (_anim == null)
        {
            _anim = transform.GetComponent<Animator>();
        }

        if (_anim.GetCurrentAnimatorStateInfo(0).IsName("TabAnim"))
        {
            _anim.SetTrigger("close_tab");
            ToggleDeleteMode();
        }
    }

    /// <summary>
    /// Entering delete mode disables each grid block's Block component and every Button and
    /// InputField beneath it; leaving enables them again.
    /// </summary>
    public void ToggleDeleteMode()
    {
        _status_canel = !_status_canel;

        BlockGrid.instance.deleting = _status_canel;
        bool setNewValue = BlockGrid.instance.deleting == false;

        foreach (Block block in BlockGrid.instance.blockList)
        {
            block.enabled = setNewValue;
            DisableInteractable(block.transform, setNewValue);
        }
    }

    /// <summary>
    /// Walks the hierarchy depth first, setting enabled on each Button and InputField found.
    /// </summary>
    void DisableInteractable(Transform t, bool state)
    {
        var btn = t.GetComponent<Button>();
        if (btn != null)
        {
            btn.enabled = state;
        }
        var inputField = t.GetComponent<InputField>();
        if (inputField != null)
        {
            inputField.enabled = state;
        }
        foreach (Transform child in t.transform)
        {
            DisableInteractable(child, state);
        }
    }

    public static void SetNew_ROBOT(string l_robot)
    {
        ROBOT = l_robot;
        PlayerRobot.SetSelectdRobotByBuild(ROBOT);

        string str_build_name = PlayerRobot.GetBuildDescription(ROBOT, PlayerRobot.selected_robot);

        // The title joins the translated create label to the translated build name.
        GUI_Main_Base.sSetTitle(Localization.getTranslation("$001$CREA", '$') + " - " + Localization.getTranslation(str_build_name, '$'));
        GUI_TabManager.ResetTab();

    }

    public void SchemeFinished()
    {
        StopScheme();
    }

    public void StartScheme()
    {
        if (TutorialManager.isActive)
        {
            SystemPopup.OpenSimplePopUp("$004$TUTORIAL", "$417$L'attività non è completa.\nFinisci gli step rimanenti del tutorial prima di far partire l'attività.", TutorialManager.CallbackPopup);
            return;
        }

        if (!WelnotoRobotBLE.singleton().isConnectionReady())
        {
            SystemPopup.OpenSimplePopUp("$004$TUTORIAL", "$418$Connetti il Robot prima di far partire l'attività.", TutorialManager.CallbackPopup);
            return;
        }

        // Realtime control is switched off before the scheme runs.
        RobotControllerBLE.RealtimeMode(false);

        CreateLogic();
        
        LogicBlockManager.StartScheme();
        stop.gameObject.SetActive(true);
        play.gameObject.SetActive(false);
    }



    public void StopScheme()
    {
        LogicBlockManager.StopScheme();
        play.gameObject.SetActive(true);
        stop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every grid block must carry a LogicBlock and a BloccoStart must exist. brotherBlock is
    /// cleared in its own pass first, so values set while one block is rebuilt are not wiped by a
    /// later block's clearing.
    /// </summary>
    public void CreateLogic()
    {
        BlockGrid blockGrid = FindObjectOfType<BlockGrid>();
        List<LogicBlock> list = new List<LogicBlock>();
        if (blockGrid.blockList.Count == 0)
        {
            return;
        }
        // PATCH
        foreach (Block block in blockGrid.blockList)
        {
            block.GetComponent<LogicBlock>().brotherBlock = null;
        }
        foreach (Block block in blockGrid.blockList)
        {
            LogicBlock logic = block.GetComponent<LogicBlock>();
            logic.CreateLogicFromBlock(block);
            list.Add(logic);
        }

        BloccoStart start = FindObjectOfType<BloccoStart>();
        LogicBlockManager.Setup(list, start.GetComponent<LogicBlock>());
    }

    public void ResetGrid()
    {
        SystemPopup.OpenQuestionPopUp("$097$RESET","$098$Vuoi cancellare tutto il progetto?", ResponsedResetGrid);
    }

    public void ResponsedResetGrid(RESPONSE_POPUP rp)
    {
        // Only YES clears the grid, then the start block is placed again.
        if(rp == RESPONSE_POPUP.YES)
        {
            BlockGrid.instance.ClearAll();
            BlockGrid.instance.PlaceStartBlock();
        }
    }

    // Use this for initialization
    void Start()
    {
        _status_canel = false;

        // Without a selected player robot nothing is loaded and no title is set.
        if (PlayerRobot.s_current == null)
        {
            return;
        }

        if (PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_FREE)
        {

            RobotDescription rd = PlayerRobot.selected_robot_decription;
            // E.g. ROBOT "A" gives persistentDataPath + "/current_A.lab"; read only in free mode.
            string file_name = Application.persistentDataPath + "/current_" + ROBOT + ".lab";
            if (System.IO.File.Exists(file_name) && PlayerRobot.s_current != null && PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_FREE)
            {
                SchemeSerializer.DeserializePrjFromDisk(file_name, true);
            }

            string str_app_robot = PlayerRobot.GetDescriptionByID(ROBOT, rd._builds);
            GUI_Main_Base.sSetTitle(Localization.getTranslation("$001$CREA", '$') + " - " + Localization.getTranslation(str_app_robot, '$'));
        }
        else
        {
            // A learn activity: title and image come from the activity, the tutorial button
            // appears and the exit button is hidden.
            RobotDescription rd = PlayerRobot.selected_robot_decription;
            string str_app_robot = PlayerRobot.GetDescriptionByID(TutorialManager.ACTIVITY, rd._learns);

            if (_img_title != null && _sprite_learn != null)
            {
                _img_title.sprite = _sprite_learn;
            }

            GUI_Main_Base.sSetTitle(Localization.getTranslation(str_app_robot, '$'));

            SystemPopup.ShowButtonForTutorial(true);

            GUI_Main_Base.ShowExitButton(false);
        }


    }

    /// <summary>
    /// Saves to the robot's file, except during an activity.
    /// </summary>
    void Exit()
    {

        string file_name = Application.persistentDataPath + "/current_" + ROBOT + ".lab";


        if (!TutorialManager.isActivity)
        {
            SchemeSerializer.SerializePrjOnDisk(file_name);
        }


    }

    public static void ExitMainMenu()
    {

        s_current.ReturMainMenu();
    }


    /// <summary>
    /// Ignored while the FAQ popup is open; the scheme stops and the project is saved before the
    /// main menu scene loads.
    /// </summary>
    public void ReturMainMenu()
    {

        if (SystemPopup.isOpenFaq)
        {
            return;
        }

        LinkManager.Discard();

        GUI_Main_Base.ShowExitButton(true);
        SystemPopup.ShowButtonForTutorial(false);


        StopScheme();


        Exit();


        SceneManager.LoadScene("scenes/MainMenu");

    }

    // Update is called once per frame
    void Update()
    {



    }
}
