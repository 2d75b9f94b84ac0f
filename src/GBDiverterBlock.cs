/*
 * Configures a diverter block in the visual editor: the user picks a controller from a tooltip,
 * which attaches matching logic components and lays out exits, and some controllers then ask for a
 * second value. Tooltip choices arrive in SelectedTooltip as "key_value" strings. A
 * "controllerdiv" choice runs AddLogic, UpdateGraphicCondition and ActivateExit, then asks for a
 * counter value, offers an exit count, or finishes at once. SetupLogicBlock pushes the final
 * values into the child logic component. GetParamsGraphicBlock and LoadGraphicBlock save the
 * choice and restore it by replaying the same tooltip strings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class GBDiverterBlock : GraphicBlock
{
    /// <summary>
    /// Controller buttons; only the one named "cmd_" plus the chosen tooltip string stays active.
    /// </summary>
    public GameObject[] _gobjs_controller;
    public GameObject _other_bkg;
    /// <summary>
    /// Exit connection points indexed 0 to 4 by ActivateExit; the four- and five-exit layouts need
    /// five entries.
    /// </summary>
    public GameObject[] _exits;
    public GameObject[] _exits_img;
    public InputField _select_counter;
    public GameObject _cmd_exit;
    public Text _txt_exit;

    /// <summary>
    /// NONE until the first choice; AddLogic compares against it to skip a repeated choice.
    /// </summary>
    GB_ConditionType _selected_controller;
    /// <summary>
    /// Set only when a child logic object is created; RANDOM leaves it unchanged, and the RANDOM
    /// paths below never read it.
    /// </summary>
    LogicBlock _logic_block_active;
    /// <summary>
    /// Counter value parsed by WriteInput; 0 after a failed parse.
    /// </summary>
    int _n_cicli_counter;
    /// <summary>
    /// Exit count last laid out by ActivateExit; a different count deletes the block's links.
    /// </summary>
    int _n_exit_random;

    public override void ChangeState(StateGraphicBlock sab)
    {
        switch (sab)
        {
            case StateGraphicBlock.PLACEHOLDER:
                // Controller and progress are forgotten so the next configuration starts at the
                // first parameter.
                _first_config_step = 0;
                _selected_controller = GB_ConditionType.NONE;
                CleanAll();
                break;
            case StateGraphicBlock.CONFIG:
                // Resumes configuration at _first_config_step through the base StepConfig.
                StepConfig(-1);
                break;
        }

        base.ChangeState(sab);
    }

    public override void ShowInputField()
    {
        // Controller buttons stay disabled while the number is typed; WriteInput enables them
        // again.
        ActivateButton(false);

        _select_counter.gameObject.SetActive(true);
        _select_counter.text = "2";
        _select_counter.ActivateInputField();
        _select_counter.Select();


        // The selection is set after the field's activation has taken effect, so the default "2"
        // is fully selected and typing replaces it.
        StartCoroutine(WaitEndFrame());

    }

    IEnumerator WaitEndFrame()
    {
        yield return new WaitForEndOfFrame();
        _select_counter.caretPosition = 0;
        _select_counter.selectionAnchorPosition = _select_counter.text.Length;
    }

    /// <summary>
    /// Commits the counter value: an explicit string wins, otherwise the field text is used. E.g.
    /// "5" parses to 5, the counter logic gets Setup(5) and the block is placed; "abc" sets the
    /// value to 0 and returns with the block unplaced and its buttons still disabled.
    /// </summary>
    public void WriteInput(string str_edit = null)
    {
        if (str_edit == null || str_edit.Length <= 0)
        {
            str_edit = _select_counter.text;
        }

        if (!int.TryParse(str_edit, out _n_cicli_counter))
        {
            _n_cicli_counter = 0;
            return;
        }

        TutorialManager.OnValueInserted(_n_cicli_counter);
        Debug.Log("WI ::" + str_edit);
        SetupLogicBlock();
        SetState(StateGraphicBlock.PLACED);
        ActivateButton(true);
    }

    public void ResetLogicBlock()
    {
        if (BlockGrid.instance.deleting)
        {
            return;
        }
        CleanButton();

        // Drops the second parameter at index 1 so configuration restarts with the controller
        // choice only.
        if (_parameters.Count > 1)
        {
            _parameters.RemoveAt(1);
        }

        StepConfig(0);

        ExitCounter(false);
    }

    void ExitCounter(bool on = true)
    {
        foreach (GameObject gobj in _exits_img)
        {
            gobj.SetActive(on);
        }
    }

    public override void OpenTooltip(GameObject go, GameObject reference)
    {
        if (BlockGrid.instance.deleting)
        {
            return;
        }
        UITooltip.Show(reference, (res) => SelectedTooltip(res), go);
        ActivateButton(false);

    }

    /// <summary>
    /// An empty or one-character result counts as choosing the random controller; a result without
    /// an underscore is ignored.
    /// </summary>
    public override void SelectedTooltip(string str_condition)
    {
        if (str_condition == null || str_condition.Length <= 1)
        {
            SelectedTooltip("controllerdiv_random");
            return;
        }

        string[] strs = str_condition.Split('_');
        if (strs.Length < 2)
        {
            return;
        }
        string key = strs[0];
        string value = strs[1];

        Debug.Log("str " + str_condition);
        //se click sui controller
        if (key == "controllerdiv")
        {
            // AddLogic runs first because it sets _selected_controller, which
            // UpdateGraphicCondition and the branches below read.
            AddLogic(value);
            UpdateGraphicCondition(str_condition);
            ActivateButton(true);

            if (_selected_controller == GB_ConditionType.COUNTER)
            {
                // Counter: two working exits without images, a second parameter for the typed
                // value and the input field; placement waits for WriteInput.
                ActivateExit(2, true);
                SetSecondParameter(GB_ParameterType.INPUT_TEXT);
                ShowInputField();
                ExitCounter(true);
            }
            else if (_selected_controller == GB_ConditionType.RANDOM)
            {
                // Random: the exit-count button appears with a blank label, then a default of two
                // exits goes through the nexit branch, which also places the block.
                SetSecondParameter(GB_ParameterType.NEXIT);
                SetNumberExit(0);
                SelectedTooltip("nexit_2");
            }
            else
            {
                // IR and pressure controllers need no second value, so the logic is set up
                // straight away.
                ActivateExit(2, true);


                SetupLogicBlock();
                ActivateButton(true);
            }

        }
        else if (key == "nexit")
        {
            // int.Parse throws on a non-numeric value. E.g. "nexit_3" labels the button 3, shows
            // exits 1, 2 and 3 and places the block; SetupLogicBlock does nothing for RANDOM.
            int value_int = int.Parse(value);
            SetNumberExit(value_int);

            SetState(StateGraphicBlock.PLACED);
        
            SetupLogicBlock();
            ActivateButton(true);
        }

    }

    IEnumerator NextStepConfig(int n_step)
    {
        // Waits 0.15 seconds of scaled game time.
        yield return new WaitForSeconds(0.15f);
        StepConfig(n_step);
    }

    /// <summary>
    /// With one entry this appends after the controller parameter, otherwise it overwrites index 1,
    /// so switching controllers never grows the list.
    /// </summary>
    private void SetSecondParameter(GB_ParameterType pt)
    {
        if (_parameters.Count <= 1)
        {
            _parameters.Add(pt);
        }
        else
        {
            _parameters[1] = pt;
        }
    }

    void UpdateGraphicCondition(string str_value_condition)
    {
        //str_value_condition   :: controllerdiv_ir
        string str_type = "cmd_" + str_value_condition;
        // E.g. "controllerdiv_ir1" keeps only "cmd_controllerdiv_ir1" active.
        foreach (GameObject gobj in _gobjs_controller)
        {
            gobj.SetActive(str_type == gobj.name);
        }

        // IR and pressure use the block's own RawImage; counter and random show _other_bkg
        // instead.
        bool active_gobj = _selected_controller == GB_ConditionType.IR1 || _selected_controller == GB_ConditionType.IR2 || _selected_controller == GB_ConditionType.PRESSION;
        SetBkg(active_gobj);

    }

    void ActivateButton(bool active)
    {
        foreach (GameObject gobj in _gobjs_controller)
        {
            if (gobj.activeSelf)
            {
                gobj.GetComponent<Button>().enabled = active;
            }
        }
        if (_cmd_exit.activeSelf)
        {
            _cmd_exit.GetComponent<Button>().enabled = active;
        }
        if (active)
        {
            // Marks every parameter as done, so a later StepConfig(-1) only places the block.
            _first_config_step = _parameters.Count;
        }
        Block.ReleaseCurrentBlock();
    }

    void CleanButton()
    {
        foreach (GameObject gobj in _gobjs_controller)
        {
            gobj.SetActive(false);
        }
        _select_counter.gameObject.SetActive(false);
        _cmd_exit.SetActive(false);
    }
    void CleanAll()
    {
        SetBkg(true);
        CleanButton();
        // Takes ActivateExit's early branch, so links and _n_exit_random stay untouched.
        ActivateExit(0);
        ExitCounter(false);

    }

    void SetBkg(bool if_bkg)
    {
        RawImage img_dvt = transform.GetComponent<RawImage>();
        img_dvt.enabled = if_bkg;
        _other_bkg.SetActive(!if_bkg);
    }

    /// <summary>
    /// Slots used: 2 exits → 1,3; 3 → 1,2,3; 4 → 0,1,3,4; 5 → all; any other n leaves all hidden.
    /// only_logic keeps an exit active but disables its Image.
    /// </summary>
    void ActivateExit(int n = 2, bool only_logic = false)
    {
        if (n == 0)
        {
            foreach (GameObject go in _exits)
            {
                go.SetActive(false);
            }
            return;
        }
        // E.g. moving from 2 to 3 exits clears the links, while re-applying 2 keeps them; the
        // first call also deletes, since the field starts at 0.
        if (_n_exit_random != n)
        {
            GetComponent<Block>().DeleteLinks(LinkType.BOTH, true, true);
        }
        _n_exit_random = n;

        foreach (GameObject go in _exits)
        {
            go.SetActive(false);
        }

        List<int> my_index = new List<int>();

        if (n == 2)
        {
            my_index.Add(1);
            my_index.Add(3);
        }
        else if (n == 3)
        {
            my_index.Add(1);
            my_index.Add(2);
            my_index.Add(3);
        }
        else if (n == 4)
        {
            my_index.Add(0);
            my_index.Add(1);
            my_index.Add(3);
            my_index.Add(4);
        }
        else if (n == 5)
        {
            my_index.Add(0);
            my_index.Add(1);
            my_index.Add(2);
            my_index.Add(3);
            my_index.Add(4);
        }

        Debug.Log("ActivateExit " + n);
        for (int i = 0; i < my_index.Count; i++)
        {
            int index = my_index[i];
            Debug.Log(" AE " + index + " __ " + _exits.Length );
            Image img_exit = _exits[index].GetComponent<Image>();

            _exits[index].SetActive(true);

            if (only_logic)
            {
                if (img_exit != null)
                {
                    img_exit.enabled = false;
                }
            }
            else
            {
                if (img_exit != null)
                {
                    img_exit.enabled = true;
                }
            }
        }

    }

    void SetNumberExit(int n = -1)
    {
        _cmd_exit.SetActive(true);
        // Values below 2 leave a blank label and the current exits; otherwise the number labels
        // the button and that many visible exits are laid out.
        if (n < 2)
        {
            _txt_exit.text = " ";
            return;
        }
        string name_txt = n + "";
        Debug.Log("----- " + name_txt);
        _txt_exit.text = name_txt;
        ActivateExit(n);
    }

    string GetLogicClassName(GB_ConditionType gbct)
    {

        if (gbct == GB_ConditionType.IR1 || gbct == GB_ConditionType.IR2)
        {
            return "IRLogic";
        }
        else if (gbct == GB_ConditionType.PRESSION)
        {
            return "TouchLogic";
        }
        else if (gbct == GB_ConditionType.COUNTER)
        {
            return "CounterLogic";
        }

        // RANDOM and NONE fall through to "NULL".
        return "NULL";
    }

    public void AddLogic(string str_value)
    {
        // Upper-cased before parsing, so "ir1" becomes IR1; an unknown name throws.
        GB_ConditionType gb_type = (GB_ConditionType)Enum.Parse(typeof(GB_ConditionType), str_value.ToUpper());
        if (gb_type == _selected_controller)
        {
            return;
        }

        LogicBlock oldLogicBlock = transform.GetComponent<LogicBlock>();
        if (oldLogicBlock != null)
        {
            // Unity's Destroy removes the component and the child object at the end of the frame.
            Destroy(oldLogicBlock);
        }

        if (_selected_controller != GB_ConditionType.NONE)
        {
            string oldLogicName = GetLogicClassName(_selected_controller);
            Transform t = transform.Find(oldLogicName);
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }

        //aggiungi il nuovo

        _selected_controller = gb_type;

        string logic_classname = GetLogicClassName(_selected_controller);

        // Looked up by simple name through reflection; when no type is found, no child object is
        // created.
        Type type = Type.GetType(logic_classname);
        if (type != null)
        {
            GameObject gobj_logic = new GameObject(logic_classname);
            gobj_logic.AddComponent(type);
            gobj_logic.transform.parent = transform;

            _logic_block_active = gobj_logic.GetComponent<LogicBlock>();
        }

        //aggiunge la classe logica per il logicblock

        Type type2 = null;
        // Random gets SplitLogic on this object; every other controller gets DiverterLogic.
        if (_selected_controller == GB_ConditionType.RANDOM)
        {
            type2 = Type.GetType("SplitLogic");
        }
        else
        {
            type2 = Type.GetType("DiverterLogic");
        }

        if (type2 != null)
        {
            gameObject.AddComponent(type2);
        }

    }


    /// <summary>
    /// The counter gets its value, pressure gets true, and the two IR controllers get 0 or 1 with
    /// true.
    /// </summary>
    public override void SetupLogicBlock()
    {
        if (_selected_controller == GB_ConditionType.RANDOM)
        {
            return;
        }

        if (_selected_controller == GB_ConditionType.COUNTER)
        {
            _logic_block_active.Setup(_n_cicli_counter);
        }
        else if (_selected_controller == GB_ConditionType.PRESSION)
        {
            _logic_block_active.Setup(true);
        }
        else if (_selected_controller == GB_ConditionType.IR1)
        {
            _logic_block_active.Setup(0, true);
        }
        else if (_selected_controller == GB_ConditionType.IR2)
        {
            _logic_block_active.Setup(1, true);
        }


    }

    /// <summary>
    /// Controller first: Random stores its exit count, e.g. [RANDOM, 3]; others append the child
    /// logic's own parameters.
    /// </summary>
    public override object[] GetParamsGraphicBlock()
    {
        if (_selected_controller == GB_ConditionType.RANDOM)
        {
            object[] to_return = new object[2];
            to_return[0] = _selected_controller;
            to_return[1] = _n_exit_random;
            return to_return;
        }
        
        object[] vars = _logic_block_active.GetParamsForGraphicBlock();
        object[] vars_final = new object[vars.Length + 1];
        vars_final[0] = _selected_controller;
        for (int i = 0; i < vars.Length; i++)
        {
            vars_final[i + 1] = vars[i];
        }
        
        return vars_final;
    }

    public override void LoadGraphicBlock(object[] vars)
    {
        _first_config_step = 0;
        _selected_controller = GB_ConditionType.NONE;

        CleanAll();
        // The state is written directly, skipping ChangeState and its base side effects.
        _actual_state = StateGraphicBlock.PLACEHOLDER;

        Debug.Log(" --- " + vars.Length);
        
        GB_ConditionType my_gb_type = (GB_ConditionType)vars[0];
        // E.g. COUNTER replays as "controllerdiv_counter".
        SelectedTooltip("controllerdiv_" + my_gb_type.ToString().ToLower());
        //load del controller

        if (my_gb_type == GB_ConditionType.COUNTER)
        {
            // The saved value must be a boxed int; WriteInput then sets up the logic and places
            // the block.
            int n_cicli_counter = (int)vars[1];
            _select_counter.text = n_cicli_counter.ToString();
            WriteInput(n_cicli_counter.ToString());
        }
        else if (my_gb_type == GB_ConditionType.RANDOM)
        {
            int n_exit_random = (int)vars[1];
            // The replay has already laid out two exits, so a saved count such as 4 lays out again
            // and deletes the block's links.
            SelectedTooltip("nexit_" + n_exit_random);
        }



    }


}
