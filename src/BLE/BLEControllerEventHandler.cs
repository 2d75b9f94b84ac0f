/*
 * Turns status strings into static C# events. Each private handler takes one string. A status of
 * exactly "Success" raises the matching success event, and any other status raises the matching
 * error event. Connect and disconnect messages carry '~'-separated fields: peripheral ID first,
 * then status. Data messages carry the characteristic in field 1 and a Base64 payload in field 2.
 * Scan completion does not read the device list from its message; it fetches the list from
 * BLEController as JSON. The events are static, so subscribers never need a reference to the
 * component.
 */
using UnityEngine;
using SimpleJSON;
using System;


namespace BLE{
	/// <summary>
	/// BLE controller event handler.
	/// </summary>
	public class BLEControllerEventHandler : MonoBehaviour
	{
		#region delegates

		#region OnBleDidInitializeEvent
		public delegate void OnBleDidInitializeEventDelegate();
		
		public static event OnBleDidInitializeEventDelegate OnBleDidInitializeEvent;
		
		/// <summary>
		/// Only the exact text "Success" counts as success; an empty or differently cased status
		/// goes to the error event with the full message.
		/// </summary>
		private void OnBleDidInitialize(string message)
		{
			if (message == "Success")
			{
				if (OnBleDidInitializeEvent != null)
				{
					OnBleDidInitializeEvent();
				}
			}
			else
			{
				if (OnBleDidInitializeErrorEvent != null)
				{
					OnBleDidInitializeErrorEvent(message);
				}
			}
		}
		#endregion

		#region OnBleDidInitializeErrorEvent
		public delegate void OnBleDidInitializeErrorEventDelegate(string errorMessage);
		
		public static event OnBleDidInitializeErrorEventDelegate OnBleDidInitializeErrorEvent;
		#endregion

		#region OnBleDidConnectEvent
		public delegate void OnBleDidConnectEventDelegate(string peripheralID);

		public static event OnBleDidConnectEventDelegate OnBleDidConnectEvent;

		private void OnBleDidConnect(string message)
		{
			// For example, "AA:BB~Success" gives ID "AA:BB" and status "Success". A message
			// without a '~' throws IndexOutOfRangeException before any event fires.
			string[] temp = message.Split('~');
			string peripheralID = temp[0];
			string status = temp [1];

			if (status == "Success")
			{
				if (OnBleDidConnectEvent != null)
				{
					OnBleDidConnectEvent(peripheralID);
				}
			}
			else
			{
				if (OnBleDidConnectErrorEvent != null)
				{
					// Error subscribers get the whole raw message, ID included, rather than just
					// the status field.
					OnBleDidConnectErrorEvent(message);
				}
			}
		}

		public delegate void OnBleDidConnectErrorEventDelegate(string errorMessage);
		
		public static event OnBleDidConnectErrorEventDelegate OnBleDidConnectErrorEvent;

		public delegate void OnBleDidDisconnectEventDelegate(string peripheralID);

		public static event OnBleDidDisconnectEventDelegate OnBleDidDisconnectEvent;

		private void OnBleDidDisconnect(string message)
		{
			string[] temp = message.Split('~');
			string peripheralID = temp[0];
			string status = temp [1];
			
			if (status == "Success")
			{
				if (OnBleDidDisconnectEvent != null)
				{
					OnBleDidDisconnectEvent(peripheralID);
				}
			}
			else
			{
				if (OnBleDidDisconnectErrorEvent != null)
				{
					// As with connect, error subscribers get the unsplit message.
					OnBleDidDisconnectErrorEvent(message);
				}
			}
		}

		public delegate void OnBleDidDisconnectErrorEventDelegate(string errorMessage);
		
		public static event OnBleDidDisconnectErrorEventDelegate OnBleDidDisconnectErrorEvent;

		#endregion

		#region OnBleDidReceiveWriteEvent
		public delegate void OnBleDidReceiveAckWriteEventDelegate();

		public static event OnBleDidReceiveAckWriteEventDelegate OnBleDidReceiveAckWriteEvent;

		public delegate void OnBleDidReceiveACKSubscriptionEventDelegate(string UuidCharacteristic);

		public static event OnBleDidReceiveACKSubscriptionEventDelegate OnBleDidReceiveACKSubscriptionEvent;

		public delegate void OnBleDidReceiveDataEventDelegate(string UuidCharacteristic, byte[] data);

		public static event OnBleDidReceiveDataEventDelegate OnBleDidReceiveDataEvent;

		/// <summary>
		/// The error event takes no arguments, so the failure text is dropped here.
		/// </summary>
		private void OnBleDidReceiveACKWrite(string message)
		{
			if (message == "Success")
			{
				if (OnBleDidReceiveAckWriteEvent != null)
				{
					OnBleDidReceiveAckWriteEvent();
				}
			}
			else
			{
				if (OnBleDidReceiveErrorWriteEvent != null)
				{
					OnBleDidReceiveErrorWriteEvent();
				}
			}
		}

		/// <summary>
		/// The message is only split when someone is subscribed. Field 0 is ignored and field 1 is
		/// passed on, so a message with fewer than two fields throws only when a listener exists.
		/// </summary>
		private void OnBleDidReceiveACKSubscription(string message)
		{
			if (OnBleDidReceiveACKSubscriptionEvent != null)
			{
				string[] temp = message.Split('~');
				string uuidCharacteristic = temp [1];
				
				OnBleDidReceiveACKSubscriptionEvent(uuidCharacteristic);
			}
		}

		/// <summary>
		/// Parsing runs before the subscriber check, so bad Base64 throws FormatException even with
		/// no listeners. For example, "id~uuid~AQI=" yields characteristic "uuid" and bytes {1, 2}.
		/// </summary>
		private void OnBleDidReceiveData(string message)
		{
			string[] temp = message.Split('~');
			string uuidCharacteristic = temp [1];
			byte[] data = Convert.FromBase64String (temp [2]);

			if (OnBleDidReceiveDataEvent != null)
			{
				OnBleDidReceiveDataEvent(uuidCharacteristic, data);
			}
		}
		#endregion

		#region OnBleDidCompletePeripheralScanEvent
		public delegate void OnBleDidCompletePeripheralScanEventDelegate(JSONArray peripherals);
		
		public static event OnBleDidCompletePeripheralScanEventDelegate OnBleDidCompletePeripheralScanEvent;
		
		public delegate void OnBleDidCompletePeripheralScanErrorEventDelegate(string errorMessage);
		
		public static event OnBleDidCompletePeripheralScanErrorEventDelegate OnBleDidCompletePeripheralScanErrorEvent;
		
		private void OnBleDidCompletePeripheralScan(String message)
		{
			if (message == "Success")
			{
				// When jn["data"] is null, subscribers receive the empty array made on the next
				// line instead of null.
				string JSONString = BLEController.GetListOfDevices();
				JSONNode jn = JSONNode.Parse(JSONString);
				JSONArray peripherals = new JSONArray();
				if (jn["data"] != null)
				{
					peripherals= jn["data"].AsArray;
				}

				if (OnBleDidCompletePeripheralScanEvent != null)
				{
					OnBleDidCompletePeripheralScanEvent(peripherals);
				}
			}
			else
			{
				if (OnBleDidCompletePeripheralScanErrorEvent != null)
				{
					OnBleDidCompletePeripheralScanErrorEvent(message);
				}
			}
		}
		#endregion
		#endregion

		#region Static Error Write proprieties

		public delegate void OnBleDidReceiveErrorWriteEventDelegate();

		/// <summary>
		/// Raised by OnBleDidReceiveACKWrite for any status other than "Success".
		/// </summary>
		public static event OnBleDidReceiveErrorWriteEventDelegate OnBleDidReceiveErrorWriteEvent;
		#endregion

	}
}
