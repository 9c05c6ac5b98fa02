/*
 * Reads the processor's manufacturer, name and identifiers from the first Win32_Processor instance
 * in WMI. It uses the shared extract helpers, so a missing instance or property leaves an empty
 * string.
 */
using System.Management;

namespace SO_Reflection
{
    /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
    public class ProcessorCharacteristics : ManagementCharacteristics
    {
        /// <summary>
        /// Queries WMI on every call; on a machine reporting several processors, only the first
        /// instance is used.
        /// </summary>
        public static ProcessorCharacteristics Get()
        {
            ManagementClass mc = new ManagementClass("Win32_Processor");
            return new ProcessorCharacteristics(GetFirstObject(mc.GetInstances()));
        }

        /// <summary>
        /// Public, so any processor instance, not only the first, can be wrapped; a null object
        /// gives empty strings throughout.
        /// </summary>
        public ProcessorCharacteristics(ManagementObject managementObj)
        {
            myManufacturer = extractStringCharacteristic(managementObj, "Manufacturer");
            myName = extractStringCharacteristic(managementObj, "Name");
            myProcessorID = extractStringCharacteristic(managementObj, "ProcessorId");
            myUniqueID = extractStringCharacteristic(managementObj, "UniqueId");
        }

        private string myManufacturer;
        private string myName;
        private string myProcessorID;
        private string myUniqueID;

        public string Manufacturer { get { return myManufacturer; } }
        public string Name { get { return myName; } }
        public string ProcessorID { get { return myProcessorID; } }
        public string UniqueID { get { return myUniqueID; } }
    }
}
