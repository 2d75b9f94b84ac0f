/*
 * Wraps a native Android Bluetooth LE plugin for Unity, forwarding each operation by name to a
 * Java singleton and sending writes one after another through a queue. InitBLEFramework must run
 * first. It creates a persistent handler object and subscribes WriteACK to that handler's
 * ack-write event. WriteCommand appends to three parallel lists whose head is the write awaiting
 * acknowledgement. Each ack, or a NextWriteFromError call, removes the head and sends the next
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BLE
{
    public class BLEController
    {
        /// <summary>
        /// Null until InitBLEFramework runs, so it also serves as the initialized flag that makes
        /// the setup below happen once.
        /// </summary>
        private static BLEControllerEventHandler eventController = null;

        /// <summary>
        /// True until the first InitBLEFramework call has created the handler.
        /// </summary>
        public static bool firstInitBLEFramework
        {
            get { return eventController == null; }
        }

        public static void InitBLEFramework()
        {
            if (eventController == null)
            {
                GameObject eventHandlerObject = new GameObject("BLEControllerEventHandler");
                eventController = eventHandlerObject.AddComponent<BLEControllerEventHandler>();
                // Keeps the handler alive across scene loads, so the static reference and the ack
                // subscription stay valid.
                GameObject.DontDestroyOnLoad(eventHandlerObject);

                if (Application.platform == RuntimePlatform.Android)
                    AndroidCall("_InitBLEFramework");

                // Subscribed inside the null guard, so repeated init calls add no second
                // subscription and each ack dequeues exactly one write.
                BLEControllerEventHandler.OnBleDidReceiveAckWriteEvent += WriteACK;
            }
        }

        /// <summary>
        /// Looks up the current activity and the plugin singleton again on every call, and the
        /// using blocks release each JNI reference before returning.
        /// </summary>
        private static void AndroidCall(string name, params object[] args)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaClass cls = new AndroidJavaClass("com.teldevio.ble.BleFramework"))
                    {
                        using (AndroidJavaObject obj = cls.CallStatic<AndroidJavaObject>("getInstance", currentActivity))
                        {
                            obj.Call(name, args);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as the void overload, but returns the Java method's result converted to T.
        /// </summary>
        private static T AndroidCall<T>(string name, params object[] args)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaClass cls = new AndroidJavaClass("com.teldevio.ble.BleFramework"))
                    {
                        using (AndroidJavaObject obj = cls.CallStatic<AndroidJavaObject>("getInstance", currentActivity))
                        {
                            return obj.Call<T>(name, args);
                        }
                    }
                }
            }
        }

        public static void ScanForPeripherals()
        {
            // A scan starts only once the previous search reports it has finished; otherwise the
            // call returns silently.
            if (!SearchDevicesDidFinish())
            {
                return;
            }

            AndroidCall("_ScanForPeripherals");
        }

        public static bool SearchDevicesDidFinish()
        {
            return AndroidCall<bool>("_SearchDevicesDidFinish");
        }

        public static bool IsDeviceConnected(string peripheralID)
        {
            return AndroidCall<bool>("_IsDeviceConnected", peripheralID);
        }

        public static string GetListOfDevices()
        {
            return AndroidCall<string>("_GetListOfDevices");
        }

        public static string GetListOfServices(string peripheralID)
        {
            return AndroidCall<string>("_GetListServices", peripheralID);
        }

        public static bool ConnectPeripheralAtIndex(int peripheralIndex)
        {
            return AndroidCall<bool>("_ConnectPeripheralAtIndex", peripheralIndex);
        }

        public static bool ConnectPeripheral(string peripheralID)
        {
            return AndroidCall<bool>("_ConnectPeripheral", peripheralID);
        }

        public static void DisconnectPeripheral(string peripheralID)
        {
            AndroidCall("_DisconnectPeripheral", peripheralID);
        }

        private static bool SendData(string peripheralID, string Uuid, byte[] data, int length)
        {
            return AndroidCall<bool>("_SendData", peripheralID, Uuid, data);
        }

        public static bool ReadData(string peripheralID, string Uuid)
        {
            return true;
        }

        public static bool SetCharacteristicNotification(string peripheralID, string Uuid, bool enabled)
        {
            return AndroidCall<bool>("_SetCharacteristicNotification", peripheralID, Uuid, enabled);
        }


        static List<byte[]> commands = new List<byte[]>();
        static List<string> uuidCommands = new List<string>();
        static List<string>
            peripheralCommands = new List<string>();

        public static void WriteCommand(string peripheralID, string chUuid, byte[] data)
        {
            // When the queue is empty, the data is sent at once; either way it joins the queue,
            // whose head is the write in flight until its ACK.
            if (commands.Count == 0)
            {
                SendData(peripheralID, chUuid, data, data.Length);
            }
            // The three lists are appended together so that index i in each describes the same
            // write, and WriteACK relies on this alignment.
            uuidCommands.Add(chUuid);
            commands.Add(data);
            peripheralCommands.Add(peripheralID);
        }


        /// <summary>
        /// Runs on each write acknowledgement: it drops the head, which is the write just
        /// confirmed, then sends the new head. Example: writes A then B leave [A, B] with only A
        /// sent. The ack for A leaves [B] and sends B, and the ack for B empties the queue.
        /// </summary>
        static void WriteACK()
        {
            // An ack that arrives with an empty queue, such as after ClearWriteCommands, is
            // ignored.
            if (commands.Count > 0)
            {
                commands.RemoveAt(0);
                uuidCommands.RemoveAt(0);
                peripheralCommands.RemoveAt(0);

                if (commands.Count > 0)
                {
                    string p = peripheralCommands[0];
                    string uuid = uuidCommands[0];
                    byte[] data = commands[0];

                    SendData(p, uuid, data, data.Length);
                }
            }
        }

        /// <summary>
        /// Treats a failed write as done, so the queue moves on instead of waiting for an ack.
        /// </summary>
        public static void NextWriteFromError()
        {
            WriteACK();
        }

        /// <summary>
        /// Empties the queue, so the next WriteCommand sends at once.
        /// </summary>
        public static void ClearWriteCommands()
        {
            commands.Clear();
            uuidCommands.Clear();
            peripheralCommands.Clear();
        }
    }
}
