/*
 * Opens a Touchscreen on the first adapter whose device ID contains "&MI_00", filtered to a
 * matching serial when one is given, and returns null when nothing matches.
 */
namespace ActivityControl.Touchscreens.ComplexTouchscreen
{
	using System.IO.Ports;
	using System.Linq;
	using System.Management;
	using Microsoft.Win32;
	using SO.Touchscreen;

	internal static class FindComplexTouchscreen
	{
		public static Touchscreen FindFirstComplexTouchscreen(string serialNumber)
		{
			var comPorts = CustomUsbToSerial.FindCustomUsbToSerialAdapter(additionalContent: "&MI_00");
			if (serialNumber != null)
			{
				comPorts = comPorts.Where(d => d.serial == serialNumber).ToList();
			}

			if (comPorts.Count == 0)
			{
				return null;
			}

			// Only the first match, in WMI enumeration order, is used.
			return new Touchscreen(new SerialPort(comPorts[0].port), comPorts[0].serial);
		}
	}
}
