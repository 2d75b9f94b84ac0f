/// <summary>
/// Condition kinds. NONE is zero and the rest count up from one.
/// </summary>
public enum GB_ConditionType
{
    NONE = 0, TIMER, IR1, IR2, PRESSION, COUNTER, RANDOM
}
