using UnityEngine;

public class SoundLogic : LogicBlock
{
}
