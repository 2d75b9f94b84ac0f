using UnityEngine;

public class IRLogic : LogicBlock
{
    protected int idIR;
    protected bool seen;
}
