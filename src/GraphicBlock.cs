/*
 * Base for editor blocks moving from placeholder through configuration to placed. StepConfig walks
 * _parameters from _first_config_step, opening a tooltip per parameter or an input field for
 * INPUT_TEXT, and places the block once the index passes the list. Subclasses supply
 * SelectedTooltip, ShowInputField, SetupLogicBlock and the save and load hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GraphicBlock : MonoBehaviour
{
    public GraphicBlockType _graphic_block_type;
    public List<GB_ParameterType> _parameters;
    public string[] _default_params;
    
    [HideInInspector]
    public StateGraphicBlock _actual_state;
    [HideInInspector]
    public int _first_config_step;

    public int _id_block;



    void Start()
    {
        if (_actual_state == StateGraphicBlock.NONE)
        {
            ChangeState(StateGraphicBlock.PLACEHOLDER);
            _first_config_step = 0;
        }    
    }

    public virtual void SetId(int id)
    {
        _id_block = id;
    }

    public void SetState(StateGraphicBlock sab)
    {
        // Repeating the current state does nothing.
        if (sab != _actual_state)
        {
            if(sab == StateGraphicBlock.CONFIG)
            {
                PlaySoundBuild();
            }

            ChangeState(sab);
        }
    }

    void PlaySoundBuild()
    {
        if (!TutorialManager.isActive)
        {
            // Integer Random.Range excludes the upper bound, so the clip is "Build_01" or
            // "Build_02".
            TORDAZA.Sounds.PlayClip("Build_0" + Random.Range(1, 3), false);
        }
    }

    public void PlayButtonSound()
    {
        TORDAZA.Sounds.PlayClip("Button", false);
    }

    public virtual void ChangeState(StateGraphicBlock sab)
    {
        if (sab == StateGraphicBlock.PLACED)
        {
            Block.ReleaseCurrentBlock();
        }

        _actual_state = sab;
    }

    public virtual void StepConfig(int step = -1)
    {
        LinkManager.Discard();

        //override sulle classi figlie, se c'è needing a parameter
        if (step < 0)
        {
            step = _first_config_step;
        }

        if (step >= _parameters.Count)
        {
            SetState(StateGraphicBlock.PLACED);
            return;
        }

        // On first configuration, defaults replace the tooltips: progress is marked complete, each
        // default is applied as if picked, and the block is placed and set up.
        if (_default_params.Length > 0 && _first_config_step == 0)
        {
           
            _first_config_step = _parameters.Count;
            foreach (string str in _default_params)
            {
                SelectedTooltip(str);
            }
            SetState(StateGraphicBlock.PLACED);
            SetupLogicBlock();
            return;
        }

        if (_parameters[step] == GB_ParameterType.INPUT_TEXT)
        {
            ShowInputField();
            return;
        }

        // E.g. NEXIT loads "tooltip/cnt_nexit_tooltip" and anchors it at child "cmd_nexit"; a
        // missing child throws.
        string param_name = _parameters[step].ToString().ToLower();

        string str_tooltip = "tooltip/cnt_" + param_name + "_tooltip";
        GameObject gTooltip = Instantiate(Resources.Load(str_tooltip, typeof(GameObject))) as GameObject;


        GameObject gbutton = transform.Find("cmd_" + param_name).gameObject;

        OpenTooltip(gTooltip, gbutton);

    }

    public virtual void SetupLogicBlock()
    {
    }

    public virtual void SelectedTooltip(string str_action)
    {
        Debug.Log("SelectedTooltip base " + str_action);
    }

    public virtual void ShowInputField()
    {
      
    }

    public virtual void OpenTooltip(GameObject go, GameObject reference)
    {
        if (BlockGrid.instance.deleting)
        {
            return;
        }
        UITooltip.SetContent(go);
        UITooltip.Show(reference, null, null);
    }

    /// <summary>
    /// Hides the placeholder and returns true when its name is "cmd_" plus the choice.
    /// </summary>
    public bool UpdateSingleSelection(GameObject ph_params, string str_type)
    {
        if (ph_params != null)
        {
            if (ph_params.name == "cmd_" + str_type)
            {
                ph_params.SetActive(false);
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Leaves only the button named "cmd_" plus the choice visible and clickable.
    /// </summary>
    public void UpdateSingleSelectionButtons(GameObject[] gobjs_params, string str_action)
    {
        
        foreach (GameObject gobj in gobjs_params)
        {
            string to_find = "cmd_" + str_action;
            bool uguali = gobj.name == to_find;
            Debug.Log("__ " + gobj.name + " :: " + uguali);
            gobj.SetActive(gobj.name == "cmd_" + str_action);
            gobj.transform.GetComponent<Button>().enabled = gobj.name == "cmd_" + str_action;
        }
    }

    public virtual void LoadGraphicBlock(params object[]vars)
    {
        //sovrascrivere nelle sottoclassi
    }

    public virtual object[] GetParamsGraphicBlock()
    {
        return null;
    }
}
