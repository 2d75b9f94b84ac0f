// Stands in for the robot "EVRobot2", the device behind the BLE plug-in stand-in
// (com.teldevio.ble.BleFramework): it holds the sensor readings it notifies and prints every
// motor and sound packet it receives.
//
// The host's `robot` command sets the readings:
//   robot ir0|ir1 ON OFF  what infrared sensor 0 or 1 reads with its light on and off (0..65535),
//                         numbered as WelnotoRobotBLE.IRValueON/OFF number them; RobotControllerBLE
//                         swaps them (its CheckVisibilityIR(0) reads sensor 1). The game sees
//                         something when ON - OFF > 90 (180 for its sensor 1 in learn mode's
//                         activity_10; the preset Activity10 keeps 90), and reads -1 (dazzled)
//                         when OFF > 1500 or ON > 2800. It averages the last 8 packets, so a
//                         change takes up to 0.8 s to show. A fresh robot reads ON 350, OFF 300
//                         on both: nothing seen.
//   robot touch 0|1       the touch sensor released or pressed (a fresh robot: released).
//   robot off|on          the robot switched off (out of reach: the plug-in reports the link
//                         lost and scans miss it) or on again (a fresh robot: on).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Robot
{
    public const string NAME = "EVRobot2";
    public const string ADDRESS = "D4:36:39:5B:E2:07";

    public const string SERVICE = "0c6d3f10-8a8e-4b4b-9a53-3f7b0e52a1c4";
    public const string CH_SENSORS = "5e366294-5436-4356-a009-7ccd1e03526d";
    public const string CH_MOTORS = "165aecf8-ed44-45e7-aae4-63789234a30f";
    public const string CH_AUDIO = "cc9151df-c5eb-477a-a793-287a5500fc81";

    private const int DEFAULT_ON = 350;
    private const int DEFAULT_OFF = 300;
    private const byte SOUND_STOP = 255;
    private const byte SOUND_LOOP = 128;

    private static readonly string[] COMMANDS = { "BACKWARD", "FORWARD", "BRAKE" };

    private static int[] irOn;
    private static int[] irOff;
    private static bool touch;

    // Switched off (`robot off`): out of reach, its link drops and it answers no scan.
    public static bool switchedOn { get; private set; }

    static Robot()
    {
        Reset();
        EngineHost.reset += Reset;
    }

    private static void Reset()
    {
        irOn = new int[] { DEFAULT_ON, DEFAULT_ON };
        irOff = new int[] { DEFAULT_OFF, DEFAULT_OFF };
        touch = false;
        switchedOn = true;
    }

    public static void SetIR(int sensor, int on, int off)
    {
        irOn[sensor] = Math.Clamp(on, 0, 65535);
        irOff[sensor] = Math.Clamp(off, 0, 65535);
    }

    public static void SetTouch(bool pressed)
    {
        touch = pressed;
    }

    public static void SwitchOn(bool on)
    {
        switchedOn = on;
    }

    // 9 bytes: ON of sensor 0 and 1, OFF of sensor 0 and 1 (two bytes each, low byte first), touch.
    public static byte[] SensorPacket()
    {
        byte[] packet = new byte[9];

        for (int i = 0; i < 2; i++)
        {
            Put(packet, i * 2, irOn[i]);
            Put(packet, 4 + i * 2, irOff[i]);
        }
        packet[8] = (byte)(touch ? 1 : 0);

        return packet;
    }

    private static void Put(byte[] packet, int offset, int value)
    {
        packet[offset] = (byte)value;
        packet[offset + 1] = (byte)(value >> 8);
    }

    public static bool Notifies(string uuid)
    {
        return Same(uuid, CH_SENSORS);
    }

    // Takes a write on one of the robot's characteristics; false when it has no such one.
    public static bool Write(string uuid, byte[] data)
    {
        if (Same(uuid, CH_MOTORS))
        {
            EngineHost.Print(MotorsLine(data));
            return true;
        }
        if (Same(uuid, CH_AUDIO) && data.Length == 1)
        {
            EngineHost.Print(SoundLine(data[0]));
            return true;
        }
        return false;
    }

    // Each motor: [command, force 0..255, time in hundredths of a second].
    private static string MotorsLine(byte[] data)
    {
        StringBuilder line = new StringBuilder("robot: motors");

        for (int i = 0; i + 2 < data.Length; i += 3)
        {
            string command = data[i] < COMMANDS.Length ? COMMANDS[data[i]] : data[i].ToString();
            int force = (int)Math.Round(data[i + 1] * 100 / 255.0);
            line.Append(string.Format(CultureInfo.InvariantCulture, " {0}={1} {2}% {3:0.00}s", i / 3, command, force, data[i + 2] / 100.0));
        }

        return line.ToString();
    }

    // The sample id, with the top bit set to loop it; 255 stops.
    private static string SoundLine(byte sound)
    {
        if (sound == SOUND_STOP)
        {
            return "robot: sound stop";
        }
        return "robot: sound " + (sound & ~SOUND_LOOP) + ((sound & SOUND_LOOP) != 0 ? " loop" : "");
    }

    private static bool Same(string uuid, string other)
    {
        return string.Equals(uuid, other, StringComparison.OrdinalIgnoreCase);
    }
}
