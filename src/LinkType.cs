/// <summary>
/// Slot kinds. BloccoBlu_SX follows only its shown OUT slots.
/// </summary>
public enum LinkType
{
    IN, OUT, BOTH
}
