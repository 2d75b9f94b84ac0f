// Stands in for the Android BLE plug-in (Java class com.teldevio.ble.BleFramework) that
// BLEController calls: it scans, connects and subscribes as the plug-in does, answers through
// UnitySendMessage, and carries the writes and notifications of the simulated robot (Robot).
using System;
using System.Linq;
using System.Text.Json;
using com.unity3d.player;
using UnityEngine;

namespace com.teldevio.ble
{
    public class BleFramework
    {
        private const string HANDLER = "BLEControllerEventHandler";
        private const float NOTIFY_PERIOD = 0.1f;

        // What a scan finds: the robot, and nearer devices that are not robots.
        private static readonly (string name, int rssi, string address)[] DEVICES =
        {
            ("BT Speaker", -41, "5C:0A:21:7E:33:90"),
            (Robot.NAME, -58, Robot.ADDRESS),
            ("Fitness Band", -77, "E8:11:4B:02:C6:5D"),
        };

        private static BleFramework instance;

        private bool scanning;
        private bool scanned;
        private string connected;
        private string notifying;
        private float nextNotify;
        private bool writing;

        static BleFramework()
        {
            EngineHost.frameStarted += () => instance?.Frame();
            EngineHost.reset += () => instance = null;
        }

        public static BleFramework getInstance(object activity)
        {
            if (instance == null)
            {
                instance = new BleFramework();
            }
            return instance;
        }

        private void Frame()
        {
            // A write takes one frame: then the robot acknowledges it.
            if (writing)
            {
                writing = false;
                Send("OnBleDidReceiveACKWrite", "Success");
            }

            // A scan takes one frame.
            if (scanning)
            {
                scanning = false;
                scanned = true;
                Send("OnBleDidCompletePeripheralScan", "Success");
            }

            // A robot switched off is out of reach: the link is lost.
            if (connected == Robot.ADDRESS && !Robot.switchedOn)
            {
                connected = null;
                notifying = null;
                Send("OnBleDidDisconnect", Robot.ADDRESS + "~Success");
            }

            if (notifying != null && Time.time >= nextNotify)
            {
                nextNotify += NOTIFY_PERIOD;
                Send("OnBleDidReceiveData", connected + "~" + notifying + "~" + Convert.ToBase64String(Robot.SensorPacket()));
            }
        }

        private static void Send(string method, string message)
        {
            UnityPlayer.UnitySendMessage(HANDLER, method, message);
        }

        public void _InitBLEFramework()
        {
            Send("OnBleDidInitialize", "Success");
        }

        public void _ScanForPeripherals()
        {
            scanning = true;
        }

        public bool _SearchDevicesDidFinish()
        {
            return !scanning;
        }

        public string _GetListOfDevices()
        {
            var found = DEVICES.Where(d => scanned && (Robot.switchedOn || d.address != Robot.ADDRESS));
            return JsonSerializer.Serialize(new { data = found.Select(d => new { d.name, d.rssi, d.address }) });
        }

        public bool _ConnectPeripheral(string address)
        {
            bool found = scanned && DEVICES.Any(d => d.address == address) && (Robot.switchedOn || address != Robot.ADDRESS);
            if (!found || (connected != null && connected != address))
            {
                Send("OnBleDidConnect", address + "~Failed");
                return false;
            }

            connected = address;
            Send("OnBleDidConnect", address + "~Success");
            return true;
        }

        public bool _IsDeviceConnected(string address)
        {
            return connected != null && connected == address;
        }

        public void _DisconnectPeripheral(string address)
        {
            if (!_IsDeviceConnected(address))
            {
                Send("OnBleDidDisconnect", address + "~Not connected");
                return;
            }

            connected = null;
            notifying = null;
            Send("OnBleDidDisconnect", address + "~Success");
        }

        public string _GetListServices(string address)
        {
            if (!_IsDeviceConnected(address) || address != Robot.ADDRESS)
            {
                return "{\"services\":[]}";
            }

            var services = new[] { new { uuid = Robot.SERVICE, characteristics = new[] { Robot.CH_MOTORS, Robot.CH_AUDIO, Robot.CH_SENSORS } } };
            return JsonSerializer.Serialize(new { services });
        }

        public bool _SetCharacteristicNotification(string address, string uuid, bool enabled)
        {
            if (!_IsDeviceConnected(address) || address != Robot.ADDRESS || !Robot.Notifies(uuid))
            {
                return false;
            }

            notifying = enabled ? uuid : null;
            nextNotify = Time.time;
            Send("OnBleDidReceiveACKSubscription", address + "~" + uuid);
            return true;
        }

        public bool _SendData(string address, string uuid, byte[] data)
        {
            // The link takes one write at a time: one sent before the last is acknowledged fails.
            if (!writing && _IsDeviceConnected(address) && address == Robot.ADDRESS && Robot.Write(uuid, data))
            {
                writing = true;
                return true;
            }

            Send("OnBleDidReceiveACKWrite", "Failed");
            return false;
        }
    }
}
