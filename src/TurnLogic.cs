/*
 * A program block that spins the robot with a signed intensity, whose sign picks the direction. It
 * sends its command once per activation. When a MoveLogic sibling is found, MoveLogic.MotorsTurn
 * drives both blocks instead. Exit and stop clear the activation and stop the motors.
 */
using UnityEngine;

public class TurnLogic : LogicBlock
{
    bool activated = false;
    private float intensity;

    public override void Evaluate()
    {
        if (!activated)
        {
            CheckMoveTurn();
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
        MoveLogic.Motors(0);
    }

    public override void Setup(object[] vars)
    {
        intensity = ((float)vars[0]);
    }
    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { intensity };
        return ps;
    }

    private void CheckMoveTurn()
    {
        LogicBlock brother_block = brother;
        MoveLogic ml = null;
        while (brother_block != null)
        {
            ml = brother_block as MoveLogic;
            if (ml != null)
            {
                break;
            }
            brother_block = brother_block.brotherBlock;
        }
        if (ml != null)
        {
            ml.JustActivated();
            MoveLogic.MotorsTurn(ml, this);
            // MotorsTurn marks this block only for nonzero move intensity, so this line covers the
            // zero case too.
            activated = true;
        }
    }

    public void JustActivated()
    {
        activated = true;
    }

    public bool isRight
    {
        // Zero intensity counts as not right.
        get { return (intensity > 0); }
    }

    public static void Motors(float intensity)
    {
        // Zero delegates to MoveLogic.Motors(0), which stops both motors.
        if (intensity == 0)
        {
            MoveLogic.Motors(0);
        }
        else
        {
            // Both motors get the same negated value, unlike MoveLogic's opposite signs; for
            // example 0.3 sends -0.3 to each.
            RobotControllerBLE.BlockMotorCommand(0, -intensity, false, 8888888f);
            RobotControllerBLE.BlockMotorCommand(1, -intensity, true, 8888888f);
        }
    }
}
