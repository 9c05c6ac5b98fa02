/*
 * Lists serial-port devices from WMI whose device ID contains the given vendor and product IDs,
 * and optionally extra text. For each match it reads the COM port name from the device's registry
 * parameters, then cuts the ID back to a parent key and takes that key's first subkey name as the
 * serial. Entries missing any of these pieces are logged or skipped.
 */
namespace ActivityControl.Touchscreens.ComplexTouchscreen
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Management;
	using Microsoft.Win32;
	using SO.Logging;

	internal class CustomUsbToSerial
	{
		private static readonly Logger log = Logger.GetClassLogger();

		public const ushort TouchscreenProductId = 0x100;
		public const ushort SelnoTiaUsbVendorId = 0x347C;

		/// <returns> Enumerable of name of COM-port for this touchscreen </returns>
		public static List<(string port, string serial)> FindCustomUsbToSerialAdapter(
			ushort vendorId = SelnoTiaUsbVendorId,
			ushort productId = TouchscreenProductId,
			string additionalContent = null)
		{
			log.Debug($"Searching for USB-To-Serial devices with vid {vendorId}, pid {productId}, {additionalContent}");

			// The WQL query filters Win32_PnPEntity by a fixed device-class GUID.
			using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{4d36e978-e325-11ce-bfc1-08002be10318}'"))
			{
				var ret = new List<(string port, string serial)>();
				foreach (var queryObj in searcher.Get())
				{
					var deviceId = queryObj["DeviceId"]?.ToString()?.ToLowerInvariant();
					if (deviceId == null)
					{
						continue;
					}

					log.Debug("Enumerated USB-To-Serial device " + deviceId);

					// IDs are compared in lowercase hex with four digits: the defaults give
					// "vid_347c" and "pid_0100".
					if (!deviceId.Contains("vid_" + vendorId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant())
						|| !deviceId.Contains("pid_" + productId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant()))
					{
						continue;
					}

					if (additionalContent != null && !deviceId.Contains(additionalContent.ToLowerInvariant()))
					{
						continue;
					}

					log.Debug("Reading registry for COM port number.");

					// Read COM port name from registry
					var comPort = Registry.GetValue("HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Enum\\" + deviceId + "\\Device Parameters", "PortName", "")?.ToString();
					if (comPort == null)
					{
						log.Warn("Couldn't read COM port number.");
						continue;
					}

					// Read serial number from registry
					if (deviceId.LastIndexOf("\\") == -1)
					{
						log.Warn("Couldn't find device path end.");
						continue;
					}

					// Example: "usb\vid_347c&pid_0100&mi_00\6&1a&0&0000" becomes
					// "usb\vid_347c&pid_0100&mi_00", then "usb\vid_347c&pid_0100" after the last
					// '&'. An '&' at index 0 or no '&' at all is rejected.
					var devicePath = deviceId.Substring(0, deviceId.LastIndexOf("\\"));
					if (devicePath.LastIndexOf("&") < 1)
					{
						log.Warn("Couldn't extract device parent path.");
						continue;
					}

					devicePath = devicePath.Substring(0, devicePath.LastIndexOf("&"));

					using (var deviceKey = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Enum\\" + devicePath))
					{
						// If several subkeys exist, the first name returned is used.
						var serial = deviceKey?.GetSubKeyNames().FirstOrDefault();

						if (serial == null)
						{
							continue;
						}

						log.Info($"Found correct USB-To-Serial device {deviceId}, serial {serial} on port {comPort}");
						ret.Add((comPort, serial));
					}
				}

				return ret;
			}
		}
	}
}
