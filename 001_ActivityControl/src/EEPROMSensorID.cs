/*
 * Represents a sensor ID that can be built from an EEPROM card or written back to one, alongside
 * the constructors inherited from SO_SensorID. Reading decodes the stored bytes as ASCII digits
 * and hands them to the base parser. Writing stores the ID and then a current timestamp, both
 * guarded by a password. Equality accepts a plain SO_SensorID or another EEPROMSensorID and
 * compares the four ID parts.
 */
using System;
using System.Text;

using IxbeLix;
using DalroTec;
using BelvoVex;

using SO_CardControl;
using SO_CameraWrapper;


namespace ActivityControl
{

	////////////////////////////////////////////////////////////////////////////////
	//
	// * Summary: This class provides a specialized "sensor ID" which will read, write from and
	//            to EEPROM when necessary.
	//

	public class EEPROMSensorID : SO_SensorID
	{
		public EEPROMSensorID(uint modelNum, uint revision, uint year, uint productionNum)
			: base(modelNum, revision, year, productionNum)
		{
		}

		public EEPROMSensorID(SO_SensorID sensorID)
			: base(sensorID)
		{
		}

		public EEPROMSensorID(FolderPath pathToCalibrationDir)
			: base(pathToCalibrationDir)
		{
		}


		/// <summary>
		/// Any failure while reading or parsing, whatever its type, is rethrown as
		/// ArgumentException with the original as inner exception, so callers need to catch only
		/// that one type.
		/// </summary>
		public EEPROMSensorID(SO_Card eepromCardToReadFrom)
		{
			try
			{
				EEPROM_Operation eepromOp = new SensorNumberOperation(eepromCardToReadFrom);
				byte[] bytesFromEEPROM = eepromOp.ReadBytesInRange().ToBytes();
				ASCIIEncoding interpretEachByteAsAscii = new ASCIIEncoding();
				String digitsFromEEPROM = interpretEachByteAsAscii.GetString(bytesFromEEPROM);
				initializeFromDigitString(digitsFromEEPROM, false);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Failed to extract a Sensor ID value from EEPROM. \n" +
											"\n" +
											"Details follow: \n" +
											"\n" +
											ex.Message,
											"EEPROM Sensor ID value",
											ex);
			}
		}


		public override bool Equals(Object obj)
		{
			if((object)this == obj)
			{
				return true;
			}
			if(obj == null)
			{
				return false;
			}
			// Matches only when obj is exactly SO_SensorID, since the static instance's runtime
			// type is that class; its public properties are compared against this object's fields.
			if(ourBaseSensorIDForComparison.GetType() == obj.GetType())
			{
				SO_SensorID other = (SO_SensorID) obj;

				return	(	(this.myModelNum		== other.ModelNumber)	&&				
							(this.myRevision		== other.Revision)		&&
							(this.myYear			== other.Year)			&&
							(this.myProductionNum	== other.ProductionNumber)		);
			}
			if(this.GetType() == obj.GetType())
			{		
				EEPROMSensorID other = (EEPROMSensorID) obj;

				return	(	(this.myModelNum		== other.myModelNum)	&&				
							(this.myRevision		== other.myRevision)	&&
							(this.myYear			== other.myYear)		&&
							(this.myProductionNum	== other.myProductionNum)		);
			}
			SO_SensorID thisAsSensorId = new SO_SensorID(20200u,0u,0u,0u);
			if(thisAsSensorId.GetType() == obj.GetType())
			{
				return base.Equals(obj);
			}

			return false;
		}

		// eepromCardToWriteTo: the card which represents our EEPROM; must not be null
		// password:    the password which WE expect to be on the card in order to write to the card 
		public void WriteToEEPROM(SO_Card eepromCardToWriteTo, String password)
		{
			// The ID is written before the timestamp; if that write throws, no timestamp is
			// written.
			new EfficientSensorIdOperation(eepromCardToWriteTo).WriteSensorID(this, password);
			new EfficientSensorIdTimestampOperation(eepromCardToWriteTo).WriteTimestamp(SO_Time.Now, password);

		}

		private static SO_SensorID ourBaseSensorIDForComparison = new SO_SensorID(2023304100451ul);
	};

}
