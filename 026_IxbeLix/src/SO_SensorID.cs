using System;
using System.Globalization;
using System.Text.RegularExpressions;

using BelvoVex;
using DalroTec;

namespace IxbeLix
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// * Summary: A scanner's sensor ID: model number, revision, year and production
	//            number, written "SO-MMMMMRRYYPPPP" (calibration folder names, as
	//            SO.SensorInfo.SensorID) or as the 13 digits MMMMMRRYYPPPP (EEPROM).
	//

	public class SO_SensorID
	{
		public SO_SensorID(uint modelNum, uint revision, uint year, uint productionNum)
		{
			myModelNum = modelNum;
			myRevision = revision;
			myYear = year;
			myProductionNum = productionNum;
		}

		public SO_SensorID(SO_SensorID sensorID)
			: this(sensorID.myModelNum, sensorID.myRevision, sensorID.myYear, sensorID.myProductionNum)
		{
		}

		public SO_SensorID(FolderPath pathToCalibrationDir)
			: this(regex().Match(pathToCalibrationDir.ToString()).Value)
		{
		}

		public SO_SensorID(string sensorID)
		{
			initializeFromDigitString(sensorID, true);
		}

		public SO_SensorID(ulong digits)
		{
			initializeFromDigitString(digits.ToString("D" + ourDigitCount, CultureInfo.InvariantCulture), false);
		}

		protected SO_SensorID()
		{
		}

		public uint ModelNumber => myModelNum;
		public uint Revision => myRevision;
		public uint Year => myYear;
		public uint ProductionNumber => myProductionNum;

		/// <summary>The same sensor ID as the settings' SO.SensorInfo.SensorID: each converts into the other.</summary>
		public static implicit operator SO.SensorInfo.SensorID(SO_SensorID id)
		{
			return id == null ? null : new SO.SensorInfo.SensorID(id.myModelNum, id.myRevision, id.myYear, id.myProductionNum);
		}

		public static implicit operator SO_SensorID(SO.SensorInfo.SensorID id)
		{
			return id == null ? null : new SO_SensorID(id.ModelNumber, id.Revision, id.Year, id.ProductionNumber);
		}

		public static Regex regex()
		{
			return new Regex(@"SO-\d{13}");
		}

		/// <summary>
		/// Reads the 13 digits MMMMMRRYYPPPP; with withSeparators the written form is read too
		/// (its "SO-" dropped). Throws ArgumentException for any other text.
		/// </summary>
		protected void initializeFromDigitString(string digits, bool withSeparators)
		{
			string value = (digits ?? string.Empty).Trim().TrimEnd('\0');
			Match match = regex().Match(value);
			if(withSeparators && match.Success)
			{
				value = match.Value.Substring(3);
			}
			if(ourDigitCount != value.Length || !ulong.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out _))
			{
				throw new ArgumentException(string.Format("\"{0}\" is not a sensor ID", digits), "digits");
			}
			myModelNum = uint.Parse(value.Substring(0, 5), CultureInfo.InvariantCulture);
			myRevision = uint.Parse(value.Substring(5, 2), CultureInfo.InvariantCulture);
			myYear = uint.Parse(value.Substring(7, 2), CultureInfo.InvariantCulture);
			myProductionNum = uint.Parse(value.Substring(9, 4), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The 13 digits as a number, in the 6 little-endian bytes the EEPROM keeps.
		/// </summary>
		public SO_ByteArray ToNumberBytes()
		{
			ulong number = ulong.Parse(string.Format(CultureInfo.InvariantCulture, "{0:D5}{1:D2}{2:D2}{3:D4}", myModelNum, myRevision, myYear, myProductionNum), CultureInfo.InvariantCulture);
			return new SO_ByteArray(BitConverter.GetBytes(number)).Sub(0, 6);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "SO-{0:D5}{1:D2}{2:D2}{3:D4}", myModelNum, myRevision, myYear, myProductionNum);
		}

		public override bool Equals(object obj)
		{
			SO_SensorID other = obj as SO_SensorID;
			return (object)other != null
				&& myModelNum == other.myModelNum
				&& myRevision == other.myRevision
				&& myYear == other.myYear
				&& myProductionNum == other.myProductionNum;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		private const int ourDigitCount = 13;

		protected uint myModelNum;
		protected uint myRevision;
		protected uint myYear;
		protected uint myProductionNum;
	}
}
