/*
 * Program block that queues itself with LogicBlockManager on the first Evaluate after a reset, and
 * plays its sample when PostEvaluate is called. Each Evaluate still passes control to the next
 * block. The played flag keeps the block from being queued again until OnExitBlock,
 * StartSimulation or StopSimulation clears it.
 */
using UnityEngine;

/// <summary>
/// Block that plays a robot sample once when entered; the manager stops it on the next step.
/// </summary>
public class SoundLogic : LogicBlock
{
    private int id;
    private bool loop;
    private bool played = false;

    public override void Evaluate()
    {
        if (!played)
        {
            LogicBlockManager.AddToPostEvaluate(this);
            played = true;
        }
        base.Evaluate();
        if (next)
        {
            next.Evaluate();
        }
    }

    public override void PostEvaluate()
    {
        RobotControllerBLE.PlaySound(id, loop);
    }

    public override void OnExitBlock()
    {
        base.OnExitBlock();
        if (next)
        {
            next.OnExitBlock();
        }
        played = false;
    }

    public override void StartSimulation()
    {
        base.StartSimulation();
        played = false;
    }

    public override void StopSimulation()
    {
        played = false;
    }

    public override void Setup(object[] vars)
    {
        id = (int)vars[0];
        // vars[0] must be a boxed int and vars[1] a boxed bool; any other boxed type throws
        // InvalidCastException.
        loop = (bool)vars[1];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { id, loop };
        return ps;
    }
}
