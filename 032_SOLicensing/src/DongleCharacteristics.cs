using System.Collections.Generic;

using DalroTec;
using BelvoVex;
using IxbeLix;
using SO.SensorInfo;

namespace SO.Licensing
{
    /// <summary>
    /// The encoded dongle characteristics of a scanner (its sensor identifier and calibration
    /// data), as kept in the EEPROM and compared by the access sentinel. Encoding is the IxbeLix
    /// one.
    /// </summary>
    public static class DongleCharacteristics
    {
        public static SO_ByteArray Encode(SensorID sensorID, FolderPath calibrationFolder)
        {
            return IxbeLixgrapher.EncodeDongleCharacteristics(ToSO_SensorID(sensorID), calibrationFolder);
        }

        public static SO_ByteArray Encode(SensorID sensorID, IList<byte[]> loadedCalibrationData)
        {
            SO_ByteArray bytes = null;
            if (null != loadedCalibrationData)
            {
                bytes = new SO_ByteArray();
                foreach (byte[] fileBytes in loadedCalibrationData)
                {
                    bytes.Add(fileBytes);
                }
            }
            return IxbeLixgrapher.EncodeDongleCharacteristics(ToSO_SensorID(sensorID), bytes);
        }

        /// <summary>
        /// The calibration data that Encode hashes, read ahead; null when there is none.
        /// </summary>
        public static IList<byte[]> LoadCalibrationDataFromFolder(FolderPath calibrationFolder)
        {
            SO_ByteArray bytes = SO_Hasher.LoadCalibrationFolderDataForHashing(calibrationFolder);
            return null == bytes ? null : new List<byte[]> { bytes.ToBytes() };
        }

        private static SO_SensorID ToSO_SensorID(SensorID sensorID)
        {
            return new SO_SensorID((uint)sensorID.ModelNumber, (uint)sensorID.Revision, (uint)sensorID.Year, (uint)sensorID.ProductionNumber);
        }
    }
}
