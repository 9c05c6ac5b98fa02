using System;

using static GlobalMembers;

namespace IxbeLix
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// * Summary: The sensor ID in the compact form an activation code carries: the
	//            model number above 20200, the revision, the year and the production
	//            number, each cut to its bit count, packed in that order into ByteCount
	//            bytes, most significant first (the compact form SensorID reads).
	//

	internal sealed class IxbeLixSensorID
	{
		public const int ByteCount = (ourModelNumBitCount + ourSubModelNumBitCount + ourYearBitCount + ourProductionNumBitCount) / 8;

		public IxbeLixSensorID(SO_SensorID sensorID)
		{
			myBits = (((sensorID.ModelNumber - 20200u) % (1u << ourModelNumBitCount)) << (ourSubModelNumBitCount + ourYearBitCount + ourProductionNumBitCount))
				| ((sensorID.Revision % (1u << ourSubModelNumBitCount)) << (ourYearBitCount + ourProductionNumBitCount))
				| ((sensorID.Year % (1u << ourYearBitCount)) << ourProductionNumBitCount)
				| (sensorID.ProductionNumber % (1u << ourProductionNumBitCount));
		}

		public IxbeLixSensorID(byte[] bytes)
		{
			if(null == bytes || ByteCount != bytes.Length)
			{
				throw new ArgumentOutOfRangeException("bytes", "A compact sensor ID has " + ByteCount + " bytes");
			}
			for(int i = 0; i < ByteCount; ++i)
			{
				myBits = (myBits << 8) | bytes[i];
			}
		}

		public byte[] ToBytes()
		{
			byte[] bytes = new byte[ByteCount];
			for(int i = 0; i < ByteCount; ++i)
			{
				bytes[i] = (byte) (myBits >> (8 * (ByteCount - 1 - i)));
			}
			return bytes;
		}

		public override string ToString()
		{
			return new SO_SensorID(
				20200u + field(ourSubModelNumBitCount + ourYearBitCount + ourProductionNumBitCount, ourModelNumBitCount),
				field(ourYearBitCount + ourProductionNumBitCount, ourSubModelNumBitCount),
				field(ourProductionNumBitCount, ourYearBitCount),
				field(0, ourProductionNumBitCount)).ToString();
		}

		private uint field(int shift, int bitCount)
		{
			return (myBits >> shift) & ((1u << bitCount) - 1u);
		}

		private readonly uint myBits;
	}
}
