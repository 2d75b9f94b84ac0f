using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Implements the behavior of Condition Element
/// </summary>
public class GBConditionBlock : GraphicBlock
{    
    // List of all grapthic condition buttons to show
    public GameObject[] _gobjs_conditions;

    // PLaceholder and list of all active states, used for active sensors and the timer
    public GameObject _go_acive_empty;
    public GameObject[] _gobjs_active;

    // Exit link of this block. Used when this block is added into single block grid
    public GameObject _exit_link;

    // Timer text field active on 'Timer' type condition
    public Text _txt_sec;
    public delegate void PlacedState();
    public PlacedState _placed_state;

    // Input field for condition timer
    public InputField _select_loop;
    private const string DEFAULT_SECONDS = "3";

    private GB_ConditionType _selcted_condition;
    private LogicBlock _logic_block_active;
    private float _f_timer;

    /// <summary>
    /// Hides the condition row, the active-state row, the placeholder and the timer input and label
    /// together.
    /// </summary>
    private void CleanAll()
    {
        foreach(GameObject go in _gobjs_conditions)
        {
            go.SetActive(false);
        }

        foreach(GameObject go in _gobjs_active)
        {
            go.SetActive(false);
        }

        _go_acive_empty.SetActive(false);
        _select_loop.gameObject.SetActive(false);
        _txt_sec.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reset the logic block if a exit link change to incoming block exist
    /// </summary>
    public void ResetLogicBlock()
    {
        // Links change while blocks are being deleted. Resetting at that point is skipped.
        if (BlockGrid.instance.deleting)
            return;

        this.CleanAll();
        
        // delete flag activation if exit this graphic block
        if (_parameters.Count > 1)
            _parameters.RemoveAt(1);

        this.StepConfig(0);
    }

    /// <summary>
    /// Change the actual state of this graphic element to especified status
    /// </summary>
    /// <param name="sab">New state for this object</param>
    public override void ChangeState(StateGraphicBlock sab)
    {
        switch (sab)
        {
            case StateGraphicBlock.PLACEHOLDER:
                this._first_config_step = 0;
                this.CleanAll();
                this._logic_block_active = null;
                break;

            case StateGraphicBlock.CONFIG:
                this.StepConfig();
                break;

            case StateGraphicBlock.PLACED:
                // The callback set through StepConfig(PlacedState) runs before the base class sees
                // the PLACED state.
                if (_placed_state != null)
                    _placed_state();
                break;
        }

        base.ChangeState(sab);
    }

    /// <summary>
    /// Open configuration input text field
    /// </summary>
    public override void ShowInputField()
    {        
        this.EnableAllButton(false);
        _txt_sec.gameObject.SetActive(true);
        
        _select_loop.gameObject.SetActive(true);
        // The default of 3 seconds is applied at once, so the block becomes placed even if the
        // user never edits the field.
        _select_loop.text = DEFAULT_SECONDS;
        WriteInput(_select_loop.text);
       StartCoroutine(WaitEndFrame());
        
    }

    /// <summary>
    /// Waits until the end of the frame because the input field was only activated this frame. The
    /// whole text is then selected, so typing replaces it.
    /// </summary>
    IEnumerator WaitEndFrame()
    {
        yield return new WaitForEndOfFrame();
        _select_loop.caretPosition = 0;
        _select_loop.selectionAnchorPosition = _select_loop.text.Length;
    }

    public void WriteInput(string str_edit)
    {        
        // An empty argument re-reads the field's current text. A non-empty one is written into the
        // field.
        if (str_edit == null || str_edit.Length <= 0)
            str_edit = _select_loop.text;
        else
            _select_loop.text = str_edit;       

        // Parsing uses the current culture. On failure the timer becomes 0, the block is not
        // placed and its buttons stay disabled.
        if (!float.TryParse(str_edit, out _f_timer))
        {
            _f_timer = 0;
            return;
        }        

        TutorialManager.OnValueInserted(_f_timer);
        Debug.Log("WI ::" + str_edit);
        SetupLogicBlock();
        this._first_config_step = _parameters.Count;
        this.SetState(StateGraphicBlock.PLACED);            
        this.EnableAllButton(true);
    }

    public override void OpenTooltip(GameObject go, GameObject reference)
    {        
        if (BlockGrid.instance.deleting)
            return;

        this.EnableAllButton(false);
        UITooltip.Show(reference, this.SelectedTooltip, go);
    }

    /// <summary>
    /// Condifure all option selected for this block depending of the type of option
    /// </summary>
    /// <param name="str_condition">Text of option selected with word 'controller' or 'active' at first place followed of the type of this option</param>
    public override void SelectedTooltip(string str_condition)
    {
        // Closing the tooltip without a choice falls back to the timer condition.
        if (str_condition == null || str_condition.Length <= 1)
        {
            this.SelectedTooltip("controller_timer");
            return;
        }

        string[] strs = str_condition.Split('_');
        if (strs.Length < 2)
            return;

        string str_type = strs[0];
        string str_value_condition = strs[1];
                
        if(str_type == "controller") // if is a selection of type controller condition update all images
        {
            // Delete previus activation parameter
            if (this._parameters.Count >=2)
                _parameters.RemoveAt(1);

            this.UpdateGraphicCondition(str_condition);
            // Sensor conditions get an on/off second parameter that starts at "active_on". The
            // timer gets a text input instead.
            if(str_value_condition != GB_ConditionType.TIMER.ToString().ToLower()) // enable things for sensor type or timer
            {
                this.SetSecondParameter(GB_ParameterType.ACTIVE);
                this._go_acive_empty.SetActive(true);
                foreach (GameObject go in this._gobjs_active)
                    go.SetActive(false);

                this.AddLogic(str_value_condition);
                this.SelectedTooltip("active_on");
                // The block is already fully configured, so the step is moved to the end.
                this._first_config_step = _parameters.Count;
            }
            else // is a timer configuration
            {
                this.SetSecondParameter(GB_ParameterType.INPUT_TEXT);
                this.AddLogic(str_value_condition);
                this.ShowInputField();
            }

            return;
        }

        if (str_type == "active") // if it's a selection of active or inactive conditions only adjust active_on/_inactive with _stat buttons
        {            
            this._go_acive_empty.SetActive(false);

            foreach(GameObject go in this._gobjs_active)
            {
                string str_type_a = "cmd_"+str_condition;
                // Only the button named "cmd_" plus the choice is shown and clickable.
                go.SetActive(go.name==str_type_a);

                UnityEngine.UI.Button uib = go.transform.GetComponent<UnityEngine.UI.Button>();
                if (uib != null)
                {
                    uib.enabled = (go.name == str_type_a);
                }
            }

            this.SetState(StateGraphicBlock.PLACED);
            this.SetupLogicBlock();
        }

        this.EnableAllButton(true);
    }

    private void SetSecondParameter(GB_ParameterType pt)
    {
        // Keeps the second parameter at index 1, whether it is being added or replaced.
        if (_parameters.Count <= 1)
        {
            _parameters.Add(pt);
        }
        else
        {
            _parameters[1] = pt;
        }
    }

    private IEnumerator NextStepConfig(int n_step)
    {
        // Waits 0.15 seconds before the next configuration step.
        yield return new WaitForSeconds(0.15f);
        this.StepConfig(n_step);
    }

    private void EnableAllButton(bool enable)
    {
        // Only direct, active children are affected.
        foreach(Transform tr in this.transform)
        {
            if (tr.gameObject.activeSelf)
            {
                UnityEngine.UI.Button ui_b = tr.GetComponent<UnityEngine.UI.Button>();
                if(ui_b != null)
                {
                    ui_b.enabled = enable;
                }
            }
            
        }
    }

    private void UpdateGraphicCondition(string str_value_condition)
    {
        string str_type = "cmd_" + str_value_condition;
        foreach (GameObject go in this._gobjs_conditions)
        {            
            go.SetActive(str_type ==  go.name);
        }
    }

    public void StepConfig(PlacedState p_placed_state)
    {
        this._placed_state = p_placed_state;
        this.StepConfig();
    }

    /// <summary>
    /// Get the clas name association with the logic block relative for differrents condition types
    /// </summary>
    /// <param name="gbct">Graphic block condition type</param>
    /// <returns>string of the class name for a logic block</returns>
    private string GetLogicClassName(GB_ConditionType gbct)
    {
        if (gbct == GB_ConditionType.IR1 || gbct == GB_ConditionType.IR2)
            return "IRLogic";

        if (gbct == GB_ConditionType.PRESSION)
            return "TouchLogic";

        return "TimerLogic";
    }

    /// <summary>
    /// Add a logical controller component for the associeted graphic type
    /// </summary>
    /// <param name="str_value">List of parameters to configure a logical controller</param>
    public void AddLogic(string str_value)
    {
        //Get type of controller and conver it to word
        GB_ConditionType LOGIC_TYPE = (GB_ConditionType)System.Enum.Parse(typeof(GB_ConditionType), str_value.ToUpper());

        // If is an same type that still has its logic, do not add a new component
        if (LOGIC_TYPE == this._selcted_condition && this._logic_block_active != null)
            return;

        // else, get the component associated and remove it
        if(this._selcted_condition != GB_ConditionType.NONE)
        {
            string pre_class_name = GetLogicClassName(this._selcted_condition);
            // Logic objects are found by their class name, which is the name given to the child
            // object below.
            Transform tr = this.transform.Find(pre_class_name);
            if(tr != null)
                GameObject.Destroy(tr.gameObject);
        }

        // change the condition to a actual logic condition
        _selcted_condition = LOGIC_TYPE;

        // and add the component associated
        string class_name = GetLogicClassName(this._selcted_condition);
        // Resolved by its bare name. If it does not resolve, no logic child is created.
        System.Type _type = System.Type.GetType(class_name);
        if (_type == null)
            return;

        GameObject controller = new GameObject(class_name);
        controller.AddComponent(_type);
        controller.transform.parent = this.transform;

        LogicBlock[] ar_logic = controller.GetComponents<LogicBlock>();
        // With a single LogicBlock that one is used. Otherwise the second one is used.
        if (ar_logic.Length == 1)
        {
            _logic_block_active = ar_logic[0];
        }
        else
        {
            _logic_block_active = ar_logic[1];
        }
    }

    /// <summary>
    /// Get a boolean value associated with a sensor condition. If is a inactive sensor, return false.
    /// </summary>
    /// <returns>Boolean of a sensor.</returns>
    private bool GetActiveSensor()
    {
        // A visible placeholder means no state was chosen, which counts as inactive.
        if (this._go_acive_empty.activeSelf)
            return false;

        foreach (GameObject go in _gobjs_active)
        {
            if (go.activeSelf && go.name.Contains("active_on"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Configure the logical condition block
    /// </summary>
    public override void SetupLogicBlock()
    {
        // configure 'pression sensor's values
        if (_selcted_condition == GB_ConditionType.PRESSION)
        {            
            this._logic_block_active.Setup(GetActiveSensor());
        }

        // configure 'IR1 sensor's value
        if (_selcted_condition == GB_ConditionType.IR1)
        {
            this._logic_block_active.Setup(0, GetActiveSensor());
        }

        // configure 'IR2 sensor's value
        if (_selcted_condition == GB_ConditionType.IR2)
        {
            this._logic_block_active.Setup(1, GetActiveSensor());
        }

        // configure the input timer value
        if(_selcted_condition == GB_ConditionType.TIMER)
        {
            _logic_block_active.Setup(_f_timer);
        }        
    }

    /// <summary>
    /// Get the actual values configurations for this block, saving the robot state.
    /// </summary>
    /// <returns>Values associated of the configuration of this element</returns>
    public override object[] GetParamsGraphicBlock()
    {
        // Saved layout: element 0 is the condition type, followed by the logic block's own values.
        // This layout is what LoadGraphicBlock reads back.
        object[] vars = this._logic_block_active.GetParamsForGraphicBlock();
        object[] vars_final = new object[vars.Length+1];
        vars_final[0] = this._selcted_condition;

        for (int i = 0; i < vars.Length; i++)
        {
            vars_final[i + 1] = vars[i];
        }

        return vars_final;
    }

    /// <summary>
    /// Configure this graphic block with values stored in a saved robot program
    /// </summary>
    /// <param name="vars">Values associated with the configuration of the robot</param>
    public override void LoadGraphicBlock(object[] vars)
    {
        //vars[0] = logicValue of type of condition
        //vars[1] = boolean value for sectory condition or float value for timer condition 
        
        this.CleanAll();
        // Marks the block as configured and placed, so the replayed choices below update the logic
        // directly.
        this._first_config_step = _parameters.Count;
        this._actual_state = StateGraphicBlock.PLACED;

        GB_ConditionType gb_type = (GB_ConditionType)vars[0];
        this.SelectedTooltip("controller_" + gb_type.ToString().ToLower());

        if(gb_type != GB_ConditionType.TIMER)
        {            
            // A sensor condition must have a bool at index 1, and a timer a float, or the cast
            // throws.
            bool b_active = (bool)vars[1];
            if(b_active)
                this.SelectedTooltip("active_on");
            else
                this.SelectedTooltip("active_off");
        }
        else
        {
            float f_value = (float)vars[1];
            // Goes through WriteInput, so the value is parsed again and the block is placed.
            WriteInput(f_value.ToString());            
       }
    }

    /// <summary>
    /// Disable the exit dot to unconnect a block
    /// </summary>
    public void HideExit()
    {
        if(_exit_link != null)
            _exit_link.SetActive(false);
    }

    /// <summary>
    /// Avoid the blocks can be selected and moved
    /// </summary>
    public void FixedBlock()
    {
        // With the Block disabled and raycasts off, the block can no longer be selected or
        // dragged.
        this.transform.GetComponent<Block>().enabled = false;
        RawImage img = this.transform.GetComponent<RawImage>();
        img.raycastTarget = false;
    }
}
