/*
 * A program block that drives the robot's two motors with one intensity. It sends its command once
 * per activation rather than on every Evaluate. When a TurnLogic is found along the brother chain,
 * both blocks are driven together by a combined move-and-turn command. Exit and stop both clear
 * the activation and stop the motors.
 */
using UnityEngine;

public class MoveLogic : LogicBlock
{
    /// <summary>
    /// Read from vars[0] in Setup; that value must be a boxed float, or the unboxing cast throws.
    /// </summary>
    private float intensity;
    private bool activated = false;
    public override void Evaluate()
    {
        if (!activated)
        {
            CheckMoveTurn();
            // CheckMoveTurn marks this block activated when a turn sibling is found, so the plain
            // forward command is skipped.
            if (!activated)
            {
                Motors(intensity);
            }
            activated = true;
        }
        base.Evaluate();
        if (next)//next
        {
            next.Evaluate();
        }
    }
    public override void OnExitBlock()
    {
        base.OnExitBlock();
        if (next)//next
        {
            next.OnExitBlock();
        }
        activated = false;
        Motors(0);
    }

    public override void StopSimulation()
    {
        activated = false;
        Motors(0);
    }

    public override void Setup(object[] vars)
    {
        intensity = (float)vars[0];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { intensity };
        return ps;
    }

    public void JustActivated()
    {
        activated = true;
    }

    private void CheckMoveTurn()
    {
        LogicBlock brother_block = brother;
        TurnLogic tl = null;
        // Starts at brother and follows brotherBlock links, stopping at the first TurnLogic.
        while (brother_block != null)
        {
            tl = brother_block as TurnLogic;
            if (tl != null)
            {
                break;
            }
            brother_block = brother_block.brotherBlock;
        }
        if (tl != null)
        {
            MotorsTurn(this, tl);
        }
    }

    public static void MotorsTurn(MoveLogic ml, TurnLogic tl)
    {
        ml.JustActivated();
        // With zero intensity nothing is sent and only the move block is marked activated.
        if (ml.intensity == 0)
        {
            return;
        }
        // Both motors are set without sending, then one motor is overridden with the turn value
        // and the command is sent. Example: positive intensity with a right turn gives motor 1
        // +TURN_VALUE.
        Motors(ml.intensity, false);
        if (ml.intensity > 0)
        {
            RobotControllerBLE.BlockMotorCommand((tl.isRight ? 1 : 0), (tl.isRight ? RobotControllerBLE.TURN_VALUE : -RobotControllerBLE.TURN_VALUE), true, 8888888f);
        }
        else
        {
            RobotControllerBLE.BlockMotorCommand((tl.isRight ? 1 : 0), (tl.isRight ? -RobotControllerBLE.TURN_VALUE : RobotControllerBLE.TURN_VALUE), true, 8888888f);
        }
        tl.JustActivated();
    }

    public static void Motors(float intensity, bool updateCommand = true)
    {
        // Motor 0 gets the negated intensity and motor 1 the value itself; only the second call
        // carries updateCommand.
        RobotControllerBLE.BlockMotorCommand(0, -intensity, false, 8888888f);
        RobotControllerBLE.BlockMotorCommand(1, intensity, updateCommand, 8888888f);
    }
}
