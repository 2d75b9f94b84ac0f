/// <summary>
/// NONE is fixed at 0, the default of an unset field, and PLACEHOLDER, CONFIG and PLACED follow as
/// 1 to 3; TutorialManager checks a block's parameters only once it is PLACED.
/// </summary>
public enum StateGraphicBlock
{
    NONE = 0, PLACEHOLDER, CONFIG, PLACED
}
