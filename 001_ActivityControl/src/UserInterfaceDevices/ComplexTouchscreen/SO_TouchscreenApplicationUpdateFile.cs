using System;

namespace ActivityControl.UserInterfaceDevices.ComplexTouchscreen
{
	/// <summary>
	/// This file contains embedded information about the contents of a full
	/// updatable image of the UI touchscreen.
    /// </summary>
	internal static class SO_TouchscreenApplicationUpdateFile
	{
		/// <summary>
		/// Expected md5 of the embedded application, passed to WriteFile along with its base64
		/// content.
		/// </summary>
		public const string RawContentHash = "dad08e2949efd287a6e2e4092d282ed7";

		public static readonly Version ApplicationVersion = new Version(2, 0);
		public static readonly Version HardwareVersion = new Version(1, 0);
		public static readonly Version SystemVersion = new Version(2, 0);

		/// <summary>
		/// Hardware major numbers accepted by IsTouchscreenHardwareVersionSupported.
		/// </summary>
		public static readonly Byte[] CompatibleHardwareMajors = new Byte[] {1};
	}
}
