/*
 * Drives the game against a simulated robot over BLE and checks the connection, the on/off switch
 * and the sensor readings the controller derives from packets. Each test starts a fresh GameRun,
 * scripts it through Do commands, and reads static state from WelnotoRobotBLE, RobotControllerBLE
 * and EngineHost.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RobotTests
    {
        static bool Ready => WelnotoRobotBLE.singleton().isConnectionReady();

        /// <summary>
        /// activeInHierarchy is true only when the object and every parent are active, so a hidden
        /// panel hides its icons too.
        /// </summary>
        static bool Shown(string name)
        {
            return GameRun.Find(name).activeInHierarchy;
        }

        // At start the game scans, picks the robot among the devices, connects and subscribes.
        [Fact]
        public void ConnectsAtStart()
        {
            using var run = new GameRun();
            Assert.True(Ready);
            Assert.Contains("SubscriptionACK: " + Robot.CH_SENSORS, run.lines);
            Assert.True(Shown("ble_on") && Shown("switch_ble_on"));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void SwitchOffAndOn()
        {
            using var run = new GameRun();
            // Do returns the log lines written while its commands ran, and clicking the on-switch
            // disconnects.
            Assert.Contains("OnDisconnected: " + Robot.ADDRESS, run.Do("click switch_ble_on", "wait 1"));
            Assert.False(Ready);
            Assert.True(Shown("ble_off") && Shown("switch_ble_off"));
            run.Do("click switch_ble_off", "wait 0.5");
            Assert.True(Ready);
            Assert.True(Shown("ble_on") && Shown("switch_ble_on"));
            Assert.Empty(EngineHost.errors);
        }

        // The readings the robot sends, as the game reads them once 8 packets have come
        // (RobotControllerBLE numbers the sensors the other way round).
        [Theory]
        [InlineData("ir1", 0, 900, 300, 1, 600)]
        [InlineData("ir0", 1, 380, 300, 0, 80)]
        [InlineData("ir1", 0, 2900, 300, -1, -1)]
        [InlineData("ir0", 1, 2000, 1600, -1, -1)]
        public void Readings(string sensor, int id, int on, int off, int seen, int intensity)
        {
            using var run = new GameRun();
            // Rows one and two give the intensity as on minus off: 900 - 300 = 600 and 380 - 300 =
            // 80.
            run.Do($"robot {sensor} {on} {off}", "robot touch 1", "wait 1");
            Assert.Equal(seen, RobotControllerBLE.CheckVisibilityIR(id));
            Assert.Equal(intensity, RobotControllerBLE.IntensityIR(id));
            Assert.True(RobotControllerBLE.CheckTouch());
            run.Do("robot touch 0", "wait 0.2");
            Assert.False(RobotControllerBLE.CheckTouch());
        }

        // One odd packet among 8 is dropped by the trimmed mean.
        [Fact]
        public void OddPacketDropped()
        {
            using var run = new GameRun();
            // This click disconnects, as SwitchOffAndOn shows, and the eight packets below then go
            // straight to the handler.
            run.Do("click switch_ble_on");
            for (int i = 0; i < 8; i++)
            {
                Robot.SetIR(1, i == 3 ? 2000 : 400, 300);
                // The message is address~channel~base64 packet; packet 3 carries 2000 and the
                // other seven carry 400, all with 300 off.
                EngineHost.SendMessage("BLEControllerEventHandler", "OnBleDidReceiveData", Robot.ADDRESS + "~" + Robot.CH_SENSORS + "~" + Convert.ToBase64String(Robot.SensorPacket()));
                run.Do("wait 0.02");
            }
            // Seven packets give 400 - 300 = 100 and the odd one gives 1700; with the odd one
            // dropped, the mean is 100.
            Assert.Equal(100, RobotControllerBLE.IntensityIR(0));
            Assert.Equal(1, RobotControllerBLE.CheckVisibilityIR(0));
        }
    }
}
