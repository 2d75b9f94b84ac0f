using UnityEngine;

/// <summary>
/// Condition on the touch sensor: holds while it is pressed (or released).
/// </summary>
public class TouchLogic : LogicBlock
{
    private bool pressed;

    public override void Evaluate()
    {
        if (RobotControllerBLE.CheckTouch() == pressed)
        {
            onValidEvaluation(next);
        }
    }

    public override void Setup(object[] vars)
    {
        pressed = (bool)vars[0];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { pressed };
        return ps;
    }
}
