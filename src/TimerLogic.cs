using UnityEngine;

public class TimerLogic : LogicBlock
{
}
