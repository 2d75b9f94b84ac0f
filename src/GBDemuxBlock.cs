using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements the behavior of the demux element
/// </summary>
public class GBDemuxBlock : GraphicBlock
{
    public GameObject[] _gobjs_controller; // List of game object to shows on number of output configuration
    public GameObject[] _inputs; // List of input connector for AND and OR elements

    public GameObject _cmd_input; // Command image to display


    public Text _txt_input; // Text field to print number of input edge
    private int _n_input_active;

    /// <summary>
    /// Change the actual state of this graphic element to especified status
    /// </summary>
    /// <param name="sab">New status for this graphic element</param>
    public override void ChangeState(StateGraphicBlock sab)
    {
        switch (sab)
        {
            case StateGraphicBlock.PLACEHOLDER:
                this._first_config_step = 0;
                break;

            case StateGraphicBlock.CONFIG:
                this.StepConfig();
                break;
        }

        base.ChangeState(sab);
    }

    /// <summary>
    /// Open the tooltip selection buttons on the tooltip panel
    /// </summary>
    public override void OpenTooltip(GameObject go, GameObject reference)
    {
        if (BlockGrid.instance.deleting)
            return;
        // The tooltip is shown first, and then the command button is disabled until a choice
        // returns.
        UITooltip.Show(reference, this.SelectedTooltip, go);

        ActivateButton(false);
    }

    /// <summary>
    /// Set graphic demux number of exit esges, by the option selection
    /// </summary>
    /// <param name="str_condition"></param>
    public override void SelectedTooltip(string str_condition)
    {
        // A null choice only re-enables the button. The exit count stays as it was.
        if (str_condition == null)
        {
            ActivateButton(true);
            return;
        }

        string[] strs = str_condition.Split('_');
        if (strs.Length < 2)
            return;

        string str_type = strs[0];
        string str_value = strs[1];

        if(str_type == "nexit") //number of exit
        {
            // int.Parse throws if the text after "nexit_" is not a whole number.
            this.SetNumberExit(int.Parse(str_value));

            this.SetState(StateGraphicBlock.PLACED);
            ActivateButton(true);
        }
    }

    /// <summary>
    /// Set a number of exist generating a graphic representation of a demux block with exits
    /// </summary>
    /// <param name="n">Number of exits edges</param>
    private void SetNumberExit(int n = -1)
    {
        this._cmd_input.SetActive(true);
        // A count below 2, including the default -1, only blanks the label. The connectors stay
        // unchanged.
        if (n < 2)
        {
            _txt_input.text = " ";
            return;
        }

        this._txt_input.text = n.ToString();

        this.ActivateExit(n);
    }

    /// <summary>
    /// Configure connector active for this edge
    /// </summary>
    /// <param name="n">Number of exit edges. Values 2-5</param>
    private void ActivateExit(int n = 2, bool only_logic = false)
    {
        // A count of 0 hides every connector and keeps the stored count.
        if (n == 0)
        {
            foreach (GameObject go in _inputs)
            {
                go.SetActive(false);
            }

            return;
        }

        // Changing the count removes all existing links, because different connectors become
        // active.
        if(this._n_input_active != n)
            this.transform.GetComponent<Block>().DeleteLinks(LinkType.BOTH, true, true);

        this._n_input_active = n;
        foreach (GameObject go in _inputs)
        {
            go.SetActive(false);
        }

        System.Collections.Generic.List<int> ar_activate_index = new System.Collections.Generic.List<int>();
        // Connectors are picked symmetrically around index 2. For example, 2 exits use indexes 1
        // and 3, and 4 exits use 0, 1, 3 and 4. Counts of 4 and above need at least five entries
        // in _inputs. Any count above 5 leaves every connector hidden.
        if (n == 2)
        {
            ar_activate_index.Add(1);
            ar_activate_index.Add(3);
        }
        else if(n== 3)
        {
            ar_activate_index.Add(1);
            ar_activate_index.Add(2);
            ar_activate_index.Add(3);
        }
        else if (n == 4)
        {
            ar_activate_index.Add(0);
            ar_activate_index.Add(1);
            ar_activate_index.Add(3);
            ar_activate_index.Add(4);
        }
        else if (n == 5)
        {
            ar_activate_index.Add(0);
            ar_activate_index.Add(1);
            ar_activate_index.Add(2);
            ar_activate_index.Add(3);
            ar_activate_index.Add(4);
        }

        Debug.Log("ActivateExit " + n);

        for (int i = 0; i < ar_activate_index.Count; i++)
        {
            int index_of_edges = ar_activate_index[i];

            Debug.Log(" AE " + index_of_edges + " __ " + _inputs.Length);

            Image im = _inputs[index_of_edges].GetComponent<Image>();

            _inputs[index_of_edges].SetActive(true);
            // In logic-only mode the connector stays active but its image is hidden.
            if (only_logic)
            {
                if (im != null)
                {
                    im.enabled = false;
                }
            }
            else
            {
                if (im != null)
                {
                    im.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Enable or disable the command button when it is shown
    /// </summary>
    private void ActivateButton(bool active)
    {
        if(this._cmd_input.activeSelf)
            _cmd_input.GetComponent<Button>().enabled = active;
    }

    /// <summary>
    /// Get number of exit options to return a graphic block representation
    /// </summary>
    public override object[] GetParamsGraphicBlock()
    {
        object[] objs = new object[1];
        // A block that was never configured saves 0.
        objs[0] = this._n_input_active;
        return objs;
    }

    /// <summary>
    /// Load a struct configuration, saved from program storaged on the drive, and display a graphic block with this values
    /// </summary>
    /// <param name="vars"></param>
    public override void LoadGraphicBlock(object[] vars)
    {
        // The block is placed with the saved count, without opening its tooltip. The value at
        // index 0 must be an int, or the cast throws.
        this.SetState(StateGraphicBlock.PLACED);
        this.SetNumberExit((int) vars[0]);
        ActivateButton(true);
    }
}
