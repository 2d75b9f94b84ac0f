using UnityEngine;

/// <summary>
/// Condition that holds once the given seconds have passed since its first evaluation after a
/// reset, and keeps holding until the next reset.
/// </summary>
public class TimerLogic : LogicBlock
{
    private float seconds;
    private bool started = false;
    private float startTime;

    public override void Evaluate()
    {
        if (!started)
        {
            started = true;
            startTime = Time.time;
        }
        if (Time.time - startTime >= seconds)
        {
            onValidEvaluation(next);
        }
    }

    public override void OnExitBlock()
    {
        base.OnExitBlock();
        started = false;
    }

    public override void StartSimulation()
    {
        base.StartSimulation();
        started = false;
    }

    public override void StopSimulation()
    {
        started = false;
    }

    public override void Setup(object[] vars)
    {
        seconds = (float)vars[0];
    }

    public override object[] GetParamsForGraphicBlock()
    {
        object[] ps = { seconds };
        return ps;
    }

    public override string ToString()
    {
        return base.ToString() + " - seconds: " + seconds.ToString();
    }
}
