/// <summary>
/// Three popup kinds, SIMPLE, SIMPLE_YES and FAQ, valued 0 to 2 in order.
/// </summary>
public enum POPUP_TYPE
{
    SIMPLE, SIMPLE_YES, FAQ
}
