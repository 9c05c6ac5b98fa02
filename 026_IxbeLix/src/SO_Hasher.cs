using DalroTec;
using BelvoVex;

namespace IxbeLix
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// * Summary: Hashes a scanner's dongle characteristics (sensor ID and calibration
	//            data) for the encoder. The hash belongs to the activation-code cipher,
	//            which is not part of this source tree, so no hash is made (null), and
	//            no dongle characteristics ever match.
	//

	internal static class SO_Hasher
	{
		public static SO_ByteArray hashDongleCharacteristics(IxbeLixSensorID sensorID, FolderPath pathToCalibrationData) => null;

		public static SO_ByteArray hashDongleCharacteristics(IxbeLixSensorID sensorID, SO_ByteArray loadedCalibrationDataBytesForHashing) => null;

		public static SO_ByteArray hashDongleCharacteristicsTheLegacyWay(IxbeLixSensorID sensorID, FolderPath pathToCalibrationData) => null;

		public static SO_ByteArray LoadCalibrationFolderDataForHashing(FolderPath calibrationDirectory) => null;
	}
}
