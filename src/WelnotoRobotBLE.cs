using System.Globalization;
using SimpleJSON;
using BLE;

using UnityEngine;

using System;



/// <summary>
/// Singleton wrapper around the BLE plugin for one robot. It auto-connects to the strongest
/// matching device, finds the motor, audio and sensor characteristics, and caches the latest sensor
/// packet.
/// </summary>
public class WelnotoRobotBLE {

    // para la comunicacion con el robot
    public static string DEVICE_NAME = "EVRobot2";

    // id de las caracteristicas de motores, sonidos y sensores
    private static string CH_SENSORS = "5E366294-5436-4356-A009-7CCD1E03526D";
    private static string CH_MOTORS = "165AECF8-ED44-45E7-AAE4-63789234A30F";
    private static string CH_AUDIO = "CC9151DF-C5EB-477A-A793-287A5500FC81";

    // objeto statico para referenciar este mismo
    static private WelnotoRobotBLE robotBT = new WelnotoRobotBLE();

    // propiedades para el control de los motores
    public static int MOTOR_BRAKE = 2;
    public static int MOTOR_FORWARD = 1;
    public static int MOTOR_BACKWARD = 0;

    /// <summary>
    /// Becomes true only once the sensor subscription is acknowledged, not at connect time; Motors
    /// and PlaySound do nothing until then.
    /// </summary>
    private bool isConnected = false;

    private JSONArray devicesFounded;
    /// <summary>
    /// When true, a disconnect starts a new scan, so the robot reconnects automatically after it
    /// drops.
    /// </summary>
    private bool autoScan = true;
    private string peripheralIDConnected = string.Empty;
    private bool enableConnection = true;
    private string autoconnectDevice = string.Empty;

    // udapter de characteristics
    private string motorsWrite;
    public string soundsWrite;
    public string notifySensors;

    // ultimo valor recibido por parte de los sensores
    private byte[] lastRecievedMessageSensors = new byte[9];
    
    // delegado que informa de los ultimos valores recibidos de los sensores
    public delegate void OnDidReceiveSensorsData();

    public static OnDidReceiveSensorsData onDidReceiveSensorsData;

    // singleton
    public static WelnotoRobotBLE singleton()
    {
        return robotBT;
    }

    // configura todos lo listeners para el control de la comunicacion
    private void SetupEvent()
    {
        BLEControllerEventHandler.OnBleDidInitializeEvent += HandleOnBleDidInitializeEvent;
        BLEControllerEventHandler.OnBleDidInitializeErrorEvent += HandleOnBleDidInitializeErrorEvent;
        
        BLEControllerEventHandler.OnBleDidConnectEvent += HandleOnBleDidConnectEvent;
        BLEControllerEventHandler.OnBleDidConnectErrorEvent += HandleOnBleDidConnectErrorEvent;

        BLEControllerEventHandler.OnBleDidReceiveDataEvent += HandleOnDidReceiveDataEvent;
        BLEControllerEventHandler.OnBleDidReceiveACKSubscriptionEvent += SubscriptionACK;

        BLEControllerEventHandler.OnBleDidCompletePeripheralScanEvent += HandlePeripheralScan;
        BLEControllerEventHandler.OnBleDidDisconnectEvent += OnDisconnected;
        BLEControllerEventHandler.OnBleDidReceiveErrorWriteEvent += WriteError;
    }

    // informa si esta conectado
    public bool isConnectionReady()
    {
        return isConnected;
    }

    // inicia el plugin BLE con el nombre del dispositivo a autoconectar
    public void initialize(string autoconnect = "")
    {

        Debug.Log("initialize: " + autoconnect);
        autoconnectDevice = autoconnect;

        autoScan = true;

        // Handlers are wired and the framework started only on the first initialization; later
        // calls just update the target name and re-enable autoScan.
        if (BLEController.firstInitBLEFramework)
        {

            //	Setup all event handlers
            SetupEvent();     

            BLE.BLEController.InitBLEFramework();
        }
    }

    // desconecta si esta conectado a algun robot
    public void disconnect()
    {

        // Cleared first so that the OnDisconnected callback does not start a new scan.
        autoScan = false;

        BLEController.DisconnectPeripheral(peripheralIDConnected);
    }

    // llamada automatica cuando se desconecta del robot
    private void OnDisconnected(string peripheralID)
    {
        Debug.Log("OnDisconnected: " + peripheralID);
        peripheralIDConnected = string.Empty;
        // Resets the buffer to zeros so sensor reads stay in range before the next packet arrives;
        // ten bytes covers the highest index read, 8.
        lastRecievedMessageSensors = new byte[10];

        if (autoScan)
        {
            BLEController.ScanForPeripherals();
        }

        isConnected = false;
    }

    // ERROR: durante inicializar el BT
    private void HandleOnBleDidInitializeErrorEvent(string errorMessage)
    {
        Debug.Log("WelnotoRobotBLE: HandleOnBleDidInitializeErrorEvent: Error initializing BLE Framework: " + errorMessage);
    }

    // callback del evento de inicializar el plugin
    private void HandleOnBleDidInitializeEvent()
    {
        Debug.Log("WelnotoRobotBLE: HandleOnBleDidInitializeEvent: BLE framework successful initialization");
        BLEController.ScanForPeripherals();
    }

    public JSONArray devices
    {
        get { return devicesFounded; }
    }

    public bool connectioEnabled
    {
        get { return enableConnection; }
        set { enableConnection = value; }
    }

    // callback invocado cuando se termina de hacer el scan de los perifericos
    private void HandlePeripheralScan(JSONArray devices)
    {



        if (peripheralIDConnected != string.Empty)
        {
            return;
        }

        devicesFounded = devices;

        // conectar al robot mas cerca si esta en la lista

        if (autoconnectDevice.Length > 0 && enableConnection)
        {

            int minRSSI = int.MaxValue;
            string connectOn = string.Empty;

            foreach (JSONNode device in devices)
            {
                string name = (string)device["name"];
                if (name == autoconnectDevice)
                {
                    
                    // RSSI is negative dBm, so the smallest absolute value is the strongest
                    // signal; for example -45 (45) beats -70 (70).
                    int rssi = Mathf.Abs(device["rssi"].AsInt);


                    if (rssi < minRSSI)
                    {
                        minRSSI = rssi;
                        connectOn = (string)device["address"];
                    }
                }
            }

            if (connectOn.Length > 0)
            {
                BLEController.ConnectPeripheral(connectOn);
            }
            else
            {
                BLEController.ScanForPeripherals();
            }
        }
    }

    private void HandleOnBleDidConnectErrorEvent(string errorMessage)
    {
        Debug.Log("WelnotoRobotBLE: HandleOnBleDidConnectErrorEvent: Error connect BLE Framework: " + errorMessage);
    }

    // invocado cuando se conecta con algun robot
    private void HandleOnBleDidConnectEvent(string peripheralID)
    {
        // guarda la id del robot conectado
        peripheralIDConnected = peripheralID;

        // obtener todos las caracteristicas que le interesan
        ScanServices();
    }

    public void StartScan()
    {
        BLEController.ScanForPeripherals();
    }

    // escaneo de todas las caracteristicas disponibles
    private void ScanServices()
    {

        string JSONString = BLEController.GetListOfServices(peripheralIDConnected);
        JSONNode jn = JSONNode.Parse(JSONString);
        JSONArray services = jn["services"].AsArray;

        for (int i = 0; i < services.Count; i++)
        {
            JSONNode node = services[i];
            JSONArray chars = node["characteristics"].AsArray;

            for (int j = 0; j < chars.Count; j++)
            {
                // id de las caracteristicas le interesan
                string currentUUID = (string)chars[j];
                if (stringContains(currentUUID, CH_MOTORS))
                {
                    motorsWrite = currentUUID;
                }
                if (stringContains(currentUUID, CH_AUDIO))
                {
                    soundsWrite = currentUUID;
                }
                if (stringContains(currentUUID, CH_SENSORS))
                {
                    notifySensors = currentUUID;
                }
            }
        }

        // se activan las notificaciones de los sensores

        BLEController.SetCharacteristicNotification(peripheralIDConnected, notifySensors, true);
    }

    // acknowledgement de la subscripcion
    private void SubscriptionACK(string UuidCharacteristic)
    {
        Debug.Log("SubscriptionACK: " + UuidCharacteristic);
        isConnected = true;
    }

    // llamada cuando se reciben nuevos valores actualizados por parte de los sensores, para actualizar la variable

    private void HandleOnDidReceiveDataEvent(string UuidCharacteristic, byte[] data)
    {
        if (data == null || data.Length <= 0)
        {
            Debug.Log("DATA NULL");
            return;
        }

        if (stringContains(UuidCharacteristic, CH_SENSORS))
        {
            // The cached buffer takes the length of each packet. Reads assume at least 9 bytes; a
            // shorter packet makes IRValueON/OFF or TouchPressed throw.
            if (lastRecievedMessageSensors.Length != data.Length)
            {
                lastRecievedMessageSensors = new byte[data.Length];
            }

            Array.Copy(data, lastRecievedMessageSensors, data.Length);

            if (onDidReceiveSensorsData != null)
            {
                onDidReceiveSensorsData();
            }
        }

    }

    // informa del ultimo valor infrarojo activo en el sensor
    public int IRValueON(int idSensor)
    {
        int startByteOffset = idSensor * 2;

        byte[] IRValue = new byte[] { lastRecievedMessageSensors[startByteOffset + 1],
			lastRecievedMessageSensors[startByteOffset] };

        return ByteToInt(IRValue);
    }

    // informa del ultimo valor infrarojo apagado en el sensor
    public int IRValueOFF(int idSensor)
    {
        // The "off" readings follow the two "on" pairs, starting at byte 4; sensor 1 uses bytes 6
        // and 7.
        int startByteOffset = 4 + idSensor * 2;

        byte[] IRValue = new byte[] { lastRecievedMessageSensors[startByteOffset + 1],
			lastRecievedMessageSensors[startByteOffset] };

        return ByteToInt(IRValue);
    }

    // informa del estado del sensor táctil
    public bool TouchPressed()
    {
        return lastRecievedMessageSensors[8] != 0;
    }

    // convierte el mensaje de los sensores en un string
    public string RecievedMessageSensorsToString(int idSensor)
    {
        int ON = IRValueON(idSensor);
        int OFF = IRValueOFF(idSensor);

        return "ON: " + ON.ToString() + " - OFF: " + OFF.ToString() + " - DIFF: " + (ON - OFF).ToString();
    }

    // función para el control de los motores con parametros de comando, fuerza y duración
    public void Motors(int[] commands, float[] forces, float[] times)
    {
        if(!isConnected){
            return;
        }
        byte[] message = new byte[9];

        for (int i = 0; i < 3; i++)
        {
            message[i * 3] = (byte)commands[i];
            // Force is not clamped; a value above 1 wraps around when cast to byte.
            message[i * 3 + 1] = (byte)(forces[i] * 255f);
			float fixTime = Mathf.Clamp(times[i], 0, 2.55f);
			int t = (int)(fixTime*100);
            message[i * 3 + 2] = (byte)t;
        }

        BLEController.WriteCommand(peripheralIDConnected, motorsWrite, message);
    }

    // reproduce un sonido, loop siendo activo o no
    public void PlaySound(int sample, bool loop)
    {
        if(!isConnected){
            return;
        }
        byte s = 255;

        byte sampleFixed = (byte)sample;

        byte l = 0;
        if (loop)
        {
            l = 128;
        }

        if (sample >= 0)
        {
            s = (byte)(sampleFixed | l);
        }
        byte[] message = new byte[] { s };
        
        BLEController.WriteCommand(peripheralIDConnected, soundsWrite, message);
    }

    // callback si ocurre un error al escribir sobre alguna caracteristica
    private void WriteError()
    {
        Debug.Log("WriteError");
        // Lets the plugin move on to its next queued write after a failure, so one failed write
        // does not stall the queue.
        BLEController.NextWriteFromError();
    }

    // funcion para encontrar un substring en un string

    static bool stringContains(string id, string what)
    {
        if (id == null || what == null)
            return false;

        return (id.ToLower().Contains(what.ToLower()));
    }

    // convierte un arreglo de bytes en un string
    public static string BytesToString(byte[] data)
    {
        string hex = string.Empty;

        for (int i = 0; i < data.Length; i++)

        {

            hex += string.Format("{0:X2}", data[i]);

        }

        return hex.ToLower();
    }


    // convierte un string en un arreglo de bytes
    public static byte[] StringToBytes(string hexString)
    {
        // An odd-length string gives a single zero byte rather than an error; invalid hex digits
        // make byte.Parse throw.
        if (hexString.Length % 2 != 0)
        {
            return new byte[1];
        }

        byte[] returnBytes = new byte[hexString.Length / 2];

        for (int i = 0; i < returnBytes.Length; i++)
        {

            string str = hexString.Substring(i * 2, 2);

            returnBytes[i] = byte.Parse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        }

        return returnBytes;

    }

    // convierte un arreglo de bytes en un integer
    public int ByteToInt(byte[] b)
    {

        int i = 0;
        // Big-endian fold: {0x12,0x34} gives 0x1234. More than 4 bytes would shift the earlier
        // ones out.
        for (int j = 0; j < b.Length; j++)
        {
            i = i << 8 | b[j];
        }
        return i;
    }

}
