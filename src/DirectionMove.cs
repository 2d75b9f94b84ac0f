// The first four follow NodePath.s_direction: (0,-1), (1,0), (0,1), (-1,0), with y pointing down.
public enum DirectionMove
{
    UP, RIGHT, DOWN, LEFT, NONE
}
