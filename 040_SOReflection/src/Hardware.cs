/*
 * Reads motherboard and memory facts from WMI. Each characteristics class queries one WMI class,
 * takes its first instance through GetFirstObject, and copies chosen properties into fields once,
 * when it is constructed. The extract helpers turn any failure into an empty string or zero, so
 * those cases do not throw. Failures include a null instance, a missing property or a value that
 * does not parse.
 */
using System;
using System.Management;

namespace SO_Reflection
{
    /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
    public class BaseBoardCharacteristics : ManagementCharacteristics
    {
        /// <summary>
        /// Queries WMI on every call and reads only the first Win32_BaseBoard instance; when there
        /// is none, every property is an empty string.
        /// </summary>
        public static BaseBoardCharacteristics Get()
        {
            ManagementClass mc = new ManagementClass("Win32_BaseBoard");
            return new BaseBoardCharacteristics(GetFirstObject(mc.GetInstances()));
        }

        private BaseBoardCharacteristics(ManagementObject managementObj)
        {
            myManufacturer = extractStringCharacteristic(managementObj, "Manufacturer");
            myModel = extractStringCharacteristic(managementObj, "Model");
            myName = extractStringCharacteristic(managementObj, "Name");
            mySerialNumber = extractStringCharacteristic(managementObj, "SerialNumber");
        }

        private string myManufacturer;
        private string myModel;
        private string myName;
        private string mySerialNumber;

        public string Manufacturer { get { return myManufacturer; } }
        public string Model { get { return myModel; } }
        public string Name { get { return myName; } }
        public string SerialNumber { get { return mySerialNumber; } }
    }
    /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
    public class ManagementCharacteristics
    {
        /// <summary>
        /// The loop returns on its first element, so this yields the first instance in enumeration
        /// order, or null for an empty collection.
        /// </summary>
        public static ManagementObject GetFirstObject(ManagementObjectCollection mgtObjects)
        {
            foreach (ManagementObject mgtObject in mgtObjects)
                return mgtObject;

            return null;
        }

        /// <summary>
        /// Any exception is swallowed and yields an empty string. This covers a null object, an
        /// unknown property name or a null property value.
        /// </summary>
        protected internal static string extractStringCharacteristic(ManagementObject managementObj, string characteristicToRetrieve)
        {
            try { return managementObj[characteristicToRetrieve].ToString(); } catch (Exception) { return ""; }
        }
        /// <summary>
        /// Parses the property's text. Non-numeric text, a value outside 0 to 4294967295, or any
        /// other failure gives 0, the same result as a genuine zero.
        /// </summary>
        protected internal static uint extractUIntCharacteristic(ManagementObject managementObj, string characteristicToRetrieve)
        {
            try { return Convert.ToUInt32(managementObj[characteristicToRetrieve].ToString()); } catch (Exception) { return 0; }
        }
        /// <summary>
        /// Same rules as the uint version, over the ulong range; the memory counters use this one.
        /// </summary>
        protected internal static ulong extractULongCharacteristic(ManagementObject managementObj, string characteristicToRetrieve)
        {
            try { return Convert.ToUInt64(managementObj[characteristicToRetrieve].ToString()); } catch (Exception) { return 0; }
        }

        //prevent instantiation
        protected ManagementCharacteristics()
        {
        }
    }

    /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
    public class OperatingSystemCharacteristics : ManagementCharacteristics
    {
        /// <summary>
        /// Each construction runs a new WMI query, so the free-memory values are a snapshot from
        /// that moment.
        /// </summary>
        public OperatingSystemCharacteristics()
        {
            ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
            ManagementObject managementObj = GetFirstObject(mc.GetInstances());
            // The WMI number in kilobytes is converted to bytes; if no instance was found, all four
            // fields stay 0.
            myTotalVisibleMemorySizeInBytes = extractULongCharacteristic(managementObj, "TotalVisibleMemorySize") * 1024UL;
            myFreePhysicalMemoryInBytes = extractULongCharacteristic(managementObj, "FreePhysicalMemory") * 1024UL;
            myTotalVirtualMemorySizeInBytes = extractULongCharacteristic(managementObj, "TotalVirtualMemorySize") * 1024UL;
            myFreeVirtualMemoryInBytes = extractULongCharacteristic(managementObj, "FreeVirtualMemory") * 1024UL;
        }

        private ulong myTotalVisibleMemorySizeInBytes;
        private ulong myFreePhysicalMemoryInBytes;
        private ulong myTotalVirtualMemorySizeInBytes;
        private ulong myFreeVirtualMemoryInBytes;

        public ulong TotalVisibleMemorySizeInBytes { get { return myTotalVisibleMemorySizeInBytes; } }
        public ulong FreePhysicalMemoryInBytes { get { return myFreePhysicalMemoryInBytes; } }
        public ulong TotalVirtualMemorySizeInBytes { get { return myTotalVirtualMemorySizeInBytes; } }
        public ulong FreeVirtualMemoryInBytes { get { return myFreeVirtualMemoryInBytes; } }
    }
}
