/// <summary>
/// Declares no named members, so its only default value is the number 0.
/// </summary>
public enum RobotActivity
{
}
