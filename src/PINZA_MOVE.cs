/// <summary>
/// Three moves, OPEN, CLOSE and STOP, valued 0 to 2 in this order.
/// </summary>
public enum PINZA_MOVE
{
    OPEN, CLOSE, STOP
}
