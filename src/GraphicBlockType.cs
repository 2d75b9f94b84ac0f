/// <summary>
/// Graphic block kinds, numbered from zero in declaration order.
/// </summary>
public enum GraphicBlockType
{
    MOTOR_1, MOTOR_2, MOTOR_3, CLUSTER, LINE, MOVE, TURN
}
