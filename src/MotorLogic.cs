using UnityEngine;

public class MotorLogic : LogicBlock
{
}
