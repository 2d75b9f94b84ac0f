/*
 * Holds a static handle to a panel of per-motor displays and sends a command and a force to each
 * display.
 */
using UnityEngine;

public class debugMotors : MonoBehaviour
{
    public static debugMotors s_current;
    public singleDebugMotors[] single_motors;

    void Start()
    {
        s_current = this;
        // All three displays start braked with zero force.
        int[] commands = { WelnotoRobotBLE.MOTOR_BRAKE, WelnotoRobotBLE.MOTOR_BRAKE, WelnotoRobotBLE.MOTOR_BRAKE };
        float[] forces = new float[3];
        SetValues(commands,forces);
    }
    public static void SetValues(int[] p_commands, float[] p_forces)
    {
        // Goes through s_current, which is assigned in Start.
        s_current.UpdateMotors(p_commands, p_forces);
    }
    void UpdateMotors(int[] p_commands, float[] p_forces)
    {
        // Loops over single_motors, so both arrays need at least that many entries.
        for (int i = 0; i < single_motors.Length; i++)
        {
            single_motors[i].SetValueMotor(p_commands[i], p_forces[i]);
        } 
    }

}
