/// <summary>
/// A block that runs together with the blocks touching it; the first of the row is the main one.
/// </summary>
public interface IStackable
{
    IStackable GetNextStackable();
    void AssignMain(IStackable main);
    IStackable GetMain();
}
