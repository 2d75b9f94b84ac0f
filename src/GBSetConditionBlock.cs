/*
 * Configures a compound condition block holding condition sub-blocks, each made from a prefab at
 * one of the anchors in _gobjs_condition. Configuration is a chain: StepConfig creates the
 * sub-block for the current step and starts its configuration with PlacedCondition as callback,
 * which advances the step and calls StepConfig again until parameters or anchors run out and the
 * block is placed. Saving and loading use a two-element array of the sub-blocks' own parameter
 * arrays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

public class GBSetConditionBlock : GraphicBlock
{
    public GameObject[] _gobjs_condition;
    public List<GBConditionBlock> _gb_condition_blocks;
    public RectTransform _rt_icon;

    public override void SetId(int id)
    {
        // Scaled down to 0.35 before the id is stored.
        transform.localScale = new Vector3(0.35f, 0.35f, 1.0f);
        base.SetId(id);
    }

    public void CleanAll()
    {
        foreach (GameObject gobj in _gobjs_condition)
        {
            foreach (Transform t in gobj.transform)
            {
                Destroy(t.gameObject);
            }
        }

        // The conditions hang from this block, not from the anchors.
        foreach (GBConditionBlock gb_condition_block in _gb_condition_blocks)
        {
            Destroy(gb_condition_block.gameObject);
        }
        _gb_condition_blocks.Clear();
    }

    public override void ChangeState(StateGraphicBlock sab)
    {
        switch (sab)
        {
            case StateGraphicBlock.PLACEHOLDER:
                _first_config_step = 0;
                CleanAll();
                break;
            case StateGraphicBlock.CONFIG:
                StepConfig(-1);
                break;
        }

        base.ChangeState(sab);
    }

    /// <summary>
    /// The base version is not called, so no link is discarded and default parameters are never
    /// applied. E.g. with two parameters and two anchors, step 0 creates condition_1, its callback
    /// creates condition_2, and the next callback reaches step 2 and places the block.
    /// </summary>
    public override void StepConfig(int step = -1)
    {
        if (step < 0)
        {
            step = _first_config_step;
        }

        

        if (step >= _parameters.Count || step >= _gobjs_condition.Length)
        {
            SetState(StateGraphicBlock.PLACED);
            return;
        }

        GameObject gBlock = Instantiate(Resources.Load("graphic_block/gb_condition", typeof(GameObject))) as GameObject;
        gBlock.transform.parent = transform;
        gBlock.transform.localPosition = _gobjs_condition[step].transform.localPosition;
        gBlock.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        gBlock.name = "condition_" + (step + 1);
        GBConditionBlock gb_condition_block = gBlock.GetComponent<GBConditionBlock>();
        // Without the component the chain stops and the block stays unplaced.
        if (gb_condition_block == null)
        {
            Debug.Log("Condition no found");
            return;
        }

        ButtonEventsDraggableItem bedi = gBlock.AddComponent<ButtonEventsDraggableItem>();
        bedi.parent = GetComponent<DraggableItem>();

        gb_condition_block.HideExit();
        gb_condition_block.FixedBlock();
        _gb_condition_blocks.Add(gb_condition_block);

        gb_condition_block.StepConfig(new GBConditionBlock.PlacedState(PlacedCondition));

    }

    /// <summary>
    /// Sub-block placed: keeps the icon on top and moves to the next step.
    /// </summary>
    public void PlacedCondition()
    {
        MoveInHierarchy();
        _first_config_step++;
        StepConfig();
    }

    /// <summary>
    /// Needs two tracked sub-blocks.
    /// </summary>
    public override object[] GetParamsGraphicBlock()
    {
        object[] to_return = new object[2];
        to_return[0] = _gb_condition_blocks[0].GetParamsGraphicBlock();
        to_return[1] = _gb_condition_blocks[1].GetParamsGraphicBlock();

        return to_return;
    }

    public void MoveInHierarchy(int delta = 0)
    {
        // The last sibling renders above the sub-blocks added after the icon.
        _rt_icon.transform.SetSiblingIndex(transform.childCount);
    }



    /// <summary>
    /// Marks configuration complete and PLACED directly, then builds one sub-block per saved array.
    /// </summary>
    public override void LoadGraphicBlock(object[] vars)
    {
        _first_config_step = _parameters.Count;
        _actual_state = StateGraphicBlock.PLACED;
        InstantiateConditionBlock(0, (object[])vars[0]);

        InstantiateConditionBlock(1, (object[])vars[1]);
    }

    /// <summary>
    /// Same placement as StepConfig, without a name or extra component; an object[] argument binds
    /// to params as is, so the sub-block gets the saved parameters unwrapped.
    /// </summary>
    private void InstantiateConditionBlock(int step, params object[] vars)
    {
        GameObject gBlock = Instantiate(Resources.Load("graphic_block/gb_condition", typeof(GameObject))) as GameObject;
        gBlock.transform.parent = transform;
        gBlock.transform.localPosition = _gobjs_condition[step].transform.localPosition;
        gBlock.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);

        GBConditionBlock gb_condition_block = gBlock.GetComponent<GBConditionBlock>();
        if (gb_condition_block == null)
        {
            Debug.Log("Condition no found");
            return;
        }

        gb_condition_block.HideExit();
        gb_condition_block.FixedBlock();
        _gb_condition_blocks.Add(gb_condition_block);

        gb_condition_block.LoadGraphicBlock(vars);
    }

}
