using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Implements the behavior of the Action Element
/// </summary>
public class GBActionBlock : GraphicBlock
{
    // Placeholder and list for the first parameters of the Single Motor block
    public GameObject ph_params1;
    public GameObject[] gobjs_params1;

    // Placeholder and list for the second parameters of the Single Motor block
    public GameObject ph_params2;
    public GameObject[] gobjs_params2;

    private void CleanParams(GameObject[] gobjs)
    {
        for(int i=0; i<gobjs.Length; i++)
        {
            gobjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Change the actual state of this object
    /// </summary>
    /// <param name="sab">New state of this object</param>
    public override void ChangeState(StateGraphicBlock sab)
    {
        // The base class sees the new state before the parameter buttons are reset or
        // configuration continues.
        base.ChangeState(sab);
        switch(sab)
        {
            case StateGraphicBlock.PLACEHOLDER:
                // Configuration restarts from the first parameter whenever the block goes back to
                // a placeholder.
                this._first_config_step = 0;
                // Hides every option in both rows, so a reused placeholder shows no earlier
                // choice.
                CleanParams(gobjs_params1);
                CleanParams(gobjs_params2);
                break;
            case StateGraphicBlock.CONFIG:
                this.StepConfig();
                break;
        }
    }

    public override void OpenTooltip(GameObject go, GameObject reference)
    {
        // While the grid is deleting blocks, clicks on this block must not open a tooltip.
        if (BlockGrid.instance.deleting)
            return;

        // All buttons stay disabled while the tooltip is open, so a second tooltip cannot be
        // opened over it. SelectedTooltip enables them again.
        this.DisableAllButton();      
        UITooltip.Show(reference, this.SelectedTooltip, go);
    }

    /// <summary>
    /// Perform the associated action of the Action element
    /// </summary>
    /// <param name="str_action">Type and Subtype of action, separted by '_'</param>
    public override void SelectedTooltip(string str_action)
    {
        // A null or one-character value means the tooltip closed without a choice. The buttons are
        // enabled again and nothing else changes.
        if (str_action == null || str_action.Length <= 1)
        {
            EnableActiveButtons();
            return;
        }

        string[] strs = str_action.Split('_');
        if (strs.Length < 2)
            return;

        string str_type = strs[0];

        // The full string, not only the type, is passed on because the option buttons are matched
        // against the whole choice.
        this.UpdateGraphic(str_type, str_action);
        this.EnableActiveButtons();        

        // A block that is already placed sends every edited option straight to its logic block.
        if (this._actual_state == StateGraphicBlock.PLACED)
        {
            this.SetupLogicBlock();
        }
            

        // Each choice moves configuration one parameter forward. With two parameters, the first
        // choice moves the step from 0 to 1 and opens the next step. The second choice moves it to
        // 2, which places the block and sets up its logic. Once the step equals the count, later
        // choices do not advance it.
        if(this._first_config_step < _parameters.Count)
        {            
            _first_config_step++;

            if(_first_config_step == _parameters.Count)
            {
                this.SetState(StateGraphicBlock.PLACED);
                this.SetupLogicBlock();
            }
            else
            {
                this.StepConfig();
            }

        }
    }

    /// <summary>
    /// Update the view changing all button for selected action
    /// </summary>
    /// <param name="str_type">Action type</param>
    /// <param name="str_action">Action subtype and type</param>
    public void UpdateGraphic(string str_type, string str_action)
    {
        // if is modifiying single motor actions
        if (UpdateSingleSelection(this.ph_params1, str_type))
        {
            UpdateSingleSelectionButtons(gobjs_params1, str_action);
            return;
        }

        // if is modifiying single motor actions
        if (UpdateSingleSelection(this.ph_params2, str_type))
        {
            UpdateSingleSelectionButtons(gobjs_params2, str_action);
            return;
        }
    }

    /// <summary>
    /// Disable all button
    /// </summary>
    public void DisableAllButton()
    {
        foreach (GameObject go in gobjs_params1)
        {
            go.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
        }

        foreach (GameObject go in gobjs_params2)
        {
            go.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
        }

        if (this.ph_params1 != null)
            ph_params1.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;

        if (this.ph_params2 != null)
            ph_params2.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
    }

    /// <summary>
    /// Enable all active button renaning the Placeholders disabled 
    /// </summary>
    public void EnableActiveButtons()
    {
        foreach (GameObject go in gobjs_params1)
        {
            if (go.activeSelf)
            {
                go.transform.GetComponent<UnityEngine.UI.Button>().enabled = true;
            }
        }

        foreach (GameObject go in gobjs_params2)
        {
            if (go.activeSelf)
            {
                go.transform.GetComponent<UnityEngine.UI.Button>().enabled = true;
            }
        }

        if(this.ph_params1 != null && ph_params1.activeSelf)
            ph_params1.GetComponent<UnityEngine.UI.Button>().enabled = true;

        if (this.ph_params2 != null && ph_params2.activeSelf)
            ph_params2.GetComponent<UnityEngine.UI.Button>().enabled = true;        
    }

    /// <summary>
    /// Get the name of the first active param in the array. The param must be active
    /// </summary>
    /// <param name="ph">Placeholder</param>
    /// <param name="ar_params">Array of params from differents action types</param>
    /// <returns>The name of the first active param in the array. The param must be active, else return 'none' word</returns>
    public string GetActiveParam(GameObject ph, GameObject[] ar_params)
    {
        if (ph.activeSelf)
            return ph.name;

        foreach (GameObject go in ar_params)
        {
            if (go.activeSelf)
            {
                return go.name;
            }
        }
        return "none";
    }

    // Functions for a form logical value from a specified action from an_action element 

    /// <summary>
    /// Get the instensity of a single motor (1 or 2) from an_action block
    /// </summary>
    /// <returns>Value of the instensity and rotation to logical model</returns>
    private float GetIntensitySingleMotor()
    {
        string str_action = this.GetActiveParam(ph_params1, gobjs_params1);        
        // A name equal to "cmd_" plus the first parameter means the placeholder is still shown, so
        // nothing has been chosen and the motor is off.
        if (str_action == "cmd_"+this._parameters[0].ToString().ToLower() || str_action.Contains("stop"))
            return 0;

        // Any rotation that is not "left" counts as positive.
        float f_rotation = 1;
        if (str_action.Contains("left"))
            f_rotation = -1;

        string str_speed = this.GetActiveParam(ph_params2, gobjs_params2);
        // A low speed is scaled by SPEED_LOW and a high speed is full scale. For example, left at
        // speed_2 gives -1.
        if (str_speed.Contains("speed_1")) //low speed
        {
            return f_rotation * RobotControllerBLE.SPEED_LOW;
        }
        else if (str_speed.Contains("speed_2")) // high speed
        {
            return f_rotation * 1;
        }
        else
            return 0;
    }

    /// <summary>
    /// Get the intensity of the cluster motor
    /// </summary>
    /// <returns>Value of the intensity and direction of the cluster motor [-100 ; 100]</returns>
    private float GetIntensityCluster()
    {
        RobotDescription rd = PlayerRobot.selected_robot_decription;
        // The sign follows the robot description, so "open" on a robot whose cluster motor is not
        // direct gives -CLUSTER_VALUE.
        float f_rotation = (rd._direct_cluster_motor) ? 1 : -1;
        string str_action = this.GetActiveParam(ph_params1, gobjs_params1);
        if (str_action == "cmd_" + this._parameters[0].ToString().ToLower() || str_action.Contains("stop"))
            return 0;
        else if (str_action.Contains("open"))
        {
            return RobotControllerBLE.CLUSTER_VALUE * f_rotation;
        }
        else if (str_action.Contains("close"))
        {
            return -RobotControllerBLE.CLUSTER_VALUE * f_rotation;            
        }
        else
            return 0;
    }

    /// <summary>
    /// Get the speed of line following robot movement
    /// </summary>
    /// <returns>Return the speed values associated of the speed buttons [0; 1]</returns>
    private float GetSpeedLine()
    {
        string str_action = this.GetActiveParam(ph_params1, gobjs_params1);
        // An unchosen speed or speed_0 gives 0. Otherwise the result is SPEED_LOW or 1.
        if (str_action == "cmd_" + this._parameters[0].ToString().ToLower() || str_action.Contains("speed_0"))
            return 0;
        else if (str_action.Contains("speed_1")) //slow
        {
            return RobotControllerBLE.SPEED_LOW;
        }
        else if (str_action.Contains("speed_2")) //fast
        {
            return 1;
        }
        else
            return 0;
    }

    private float GetIntensityMove()
    {
        string str_action = this.GetActiveParam(ph_params1, gobjs_params1);
        if (str_action == "cmd_" + this._parameters[0].ToString().ToLower() || str_action.Contains("move_stop"))
            return 0;

        // The rotation stays 0 unless "up" or "down" was chosen, so any speed still gives 0.
        float f_rotation = 0;
        if (str_action.Contains("move_up"))
            f_rotation = 1;

        if (str_action.Contains("move_down"))
            f_rotation = -1;

        str_action = this.GetActiveParam(ph_params2, gobjs_params2);
        // The speed row is compared against the second parameter, not the first.
        if (str_action == "cmd_" + this._parameters[1].ToString().ToLower() || str_action.Contains("speed_0"))
            return 0;
        else if (str_action.Contains("speed_1")) //low speed
        {
            return f_rotation * RobotControllerBLE.SPEED_LOW;
        }
        else if (str_action.Contains("speed_2")) // high speed
        {
            return f_rotation * 1;
        }
        else
            return 0;
    }

    private float GetIntensityTurn()
    {
        string str_action = this.GetActiveParam(ph_params1, gobjs_params1);
        if (str_action == "cmd_" + this._parameters[0].ToString().ToLower() || str_action.Contains("turn_stop"))
            return 0;

        float f_rotation = 0;
        if (str_action.Contains("turn_right"))
            f_rotation = 1;

        if (str_action.Contains("turn_left"))
            f_rotation = -1;

        // The result is only -1, 0 or 1. A turn carries no speed.
        return f_rotation;
    }

    /// <summary>
    /// Transform the options from graphic block selected into a logical values and associated to the logical block of this object
    /// </summary>
    public override void SetupLogicBlock()
    {
        LogicBlock lb = this.transform.GetComponent<LogicBlock>();
        // Blocks without a LogicBlock component keep only their graphic state.
        if (lb == null)
            return;

        switch(this._graphic_block_type)
        {
            //Verify if this graphic block is an subtype 'Motor +' of action block. If true, do calc to value of the numerical and rotation
            case GraphicBlockType.MOTOR_1:
                lb.Setup(0, this.GetIntensitySingleMotor());
                break;

            case GraphicBlockType.MOTOR_2:
                lb.Setup(1, this.GetIntensitySingleMotor());
                break;

            case GraphicBlockType.MOTOR_3:
                lb.Setup(2, this.GetIntensitySingleMotor());
                break;

            case GraphicBlockType.CLUSTER:
                // The cluster uses the same index as MOTOR_3.
                lb.Setup(2, this.GetIntensityCluster());
                break;

            case GraphicBlockType.LINE:
                lb.Setup(this.GetSpeedLine());
                break;

            case GraphicBlockType.MOVE:
                lb.Setup(this.GetIntensityMove());
                break;

            case GraphicBlockType.TURN:
                lb.Setup(this.GetIntensityTurn());
                break;
        }

    }

    /// <summary>
    /// Return the actual values configurations for this block, saving the robot state.
    /// </summary>
    /// <returns>Values associated of the configuration of this element</returns>
    public override object[] GetParamsGraphicBlock()
    {
        return base.GetComponent<LogicBlock>().GetParamsForGraphicBlock();
    }

    /// <summary>
    /// Load values from action logic block and create a representation of this values into blockgrid
    /// </summary>
    /// <param name="vars">Values to configure this graphic element</param>
    public override void LoadGraphicBlock(object[] vars)
    {        
        // The step is set to the parameter count before the replayed choices below. They then
        // neither advance configuration nor call StepConfig, and, because the state is PLACED,
        // each one pushes values to the logic block.
        this._first_config_step = _parameters.Count;
        this._actual_state = StateGraphicBlock.PLACED;

        //Check type of action block: SINGLE_MOTOR
        //Configure using the numerical value and the rotation value (positive and negative)
        if(this._graphic_block_type == GraphicBlockType.MOTOR_1 || this._graphic_block_type == GraphicBlockType.MOTOR_2 || this._graphic_block_type == GraphicBlockType.MOTOR_3)
        {
            float value = (float)vars[0];
            if (value == 0)
            {                
                // Two choices are needed because speed and rotation live in separate placeholders.
                SelectedTooltip("speed_0");
                SelectedTooltip("rotation_stop");
            }
            else
            {
                if (value > 0)
                    SelectedTooltip("rotation_right"); 
                else
                    SelectedTooltip("rotation_left");

                // This mirrors GetIntensitySingleMotor: a magnitude of at least 1 was saved as
                // high speed, and anything smaller as low speed.
                if (Mathf.Abs(value) >= 1) //high speed
                    SelectedTooltip("speed_2");
                else
                    SelectedTooltip("speed_1");
            }            
        }

        if (this._graphic_block_type == GraphicBlockType.CLUSTER)
        {
            float value = (float)vars[0] * (PlayerRobot.selected_robot_decription._direct_cluster_motor ? 1 : -1);
            if (value > 0)
                SelectedTooltip("cluster_open");
            else if (value < 0)
                SelectedTooltip("cluster_close");
            else
                SelectedTooltip("cluster_stop");
        }

        if (this._graphic_block_type == GraphicBlockType.LINE)
        {
            float value = (float)vars[0];
            if (value <= 0)
            {
                SelectedTooltip("speed_0");
            }

            // A saved value strictly between 0 and 1 restores the slow button.
            if (value > 0f && value < 1f)
            {
                SelectedTooltip("speed_1");
            }

            if (value >= 1f)
            {
                SelectedTooltip("speed_2");
            }
        }

        if (this._graphic_block_type == GraphicBlockType.TURN)
        {
            float value = (float)vars[0];
            if (value == 0)
            {
                SelectedTooltip("turn_stop");
            }
            else if (value < 0)
            {
                SelectedTooltip("turn_left");
            }
            else
            {
                SelectedTooltip("turn_right");
            }

        }

        if (this._graphic_block_type == GraphicBlockType.MOVE)
        {
            float value = (float)vars[0];
            
            if (value == 0)
            {
                SelectedTooltip("move_stop");
                SelectedTooltip("speed_0");
                // A stopped move also shows speed_0, and returning here skips the direction and
                // speed logic below.
                return;
            }
            
            if (value > 0)
            {
                SelectedTooltip("move_up");
            }
            else
            {
                SelectedTooltip("move_down");
            }

            if (Mathf.Abs(value) >= 1f) //high speed
                SelectedTooltip("speed_2");
            else
                SelectedTooltip("speed_1");

        }
    }
}
