/*
 * Program block that starts its motor with the set intensity on the first Evaluate after a reset
 * and sets it to 0 on exit or when the simulation stops. Each Evaluate passes control on to the
 * next block, if there is one. The activated flag keeps the start command from being sent again
 * until OnExitBlock or StopSimulation clears it.
 */
using UnityEngine;

/// <summary>
/// Block that drives one motor (0, 1 or the gripper 2) with a signed intensity.
/// </summary>
public class MotorLogic : LogicBlock
{
    private int motor;
    private float intensity;
    private bool activated = false;

    public override void Evaluate()
    {
        if (!activated)
        {
            RobotControllerBLE.BlockMotorCommand(motor, intensity, true, 8888888f);
            activated = true;
        }
        base.Evaluate();
        if (next)
        {
            next.Evaluate();
        }
    }

    public override void OnExitBlock()
    {
        base.OnExitBlock();
        if (next)
        {
            next.OnExitBlock();
        }
        activated = false;
        RobotControllerBLE.BlockMotorCommand(motor, 0);
    }

    public override void StopSimulation()
    {
        activated = false;
        RobotControllerBLE.BlockMotorCommand(motor, 0);
    }

    public override void Setup(object[] vars)
    {
        // vars[0] must be a boxed int and vars[1] a boxed float; a boxed double, for instance,
        // throws InvalidCastException.
        motor = (int)vars[0];
        intensity = (float)vars[1];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { intensity };
        return ps;
    }
}
