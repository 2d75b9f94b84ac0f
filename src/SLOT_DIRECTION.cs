/// <summary>
/// Four sides, left, right, top and bottom, valued 0 to 3 in order.
/// </summary>
public enum SLOT_DIRECTION
{
    left, right, top, bottom
}
