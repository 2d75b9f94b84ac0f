using UnityEngine;

public class TouchLogic : LogicBlock
{
}
