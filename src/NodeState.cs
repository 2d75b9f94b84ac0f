/// <summary>
/// Six node states, START to ANALIZED, valued 0 to 5 in this order.
/// </summary>
public enum NodeState
{
    START, END, OPEN, LOCKED, PATH, ANALIZED
}
