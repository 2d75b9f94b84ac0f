using UnityEngine;

/// <summary>
/// Condition on an infrared sensor: holds while the sensor sees something (seen) or sees
/// nothing (!seen). A dazzled sensor holds neither.
/// </summary>
public class IRLogic : LogicBlock
{
    protected int idIR;
    protected bool seen;

    public override void Evaluate()
    {
        int visibility = RobotControllerBLE.CheckVisibilityIR(idIR);
        if (visibility >= 0 && (visibility == 1) == seen)
        {
            onValidEvaluation(next);
        }
    }

    public override void Setup(params object[] vars)
    {
        idIR = (int)vars[0];
        seen = (bool)vars[1];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { seen };
        return ps;
    }
}
