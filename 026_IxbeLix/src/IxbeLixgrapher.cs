/*
 * Exposes the library as static calls, each holding a named, system-wide mutex while it delegates
 * to SO_Encoder.Current or SO_Hasher. Unlock creates one ModuleUnlocker on first use. Once that
 * unlocker accepts the access code, Unlock passes a TickCount-based value to SO_Encoder.ul. The
 * remaining methods interpret activation codes, check PINs, hash dongle characteristics and encode
 * or decode messages.
 */
using System;

using DalroTec;
using BelvoVex;

namespace IxbeLix
{
	public sealed class IxbeLixgrapher
	{
		#region module unlock

		/// <summary>
		/// Returns false before Unlock has ever been called, because no unlocker exists yet.
		/// </summary>
		internal static bool IsLocked { get { return isLocked(); } }

		#endregion

		#region module unlock

		private static int getSE()
		{
			int h1 = 10400;
			h1 = h1 + 699 * h1;
			int h2 = h1 + 12476;
			
			return h2;
		}

		/// <summary>
		/// The XOR is taken at the moment of the call, so the value passed to SO_Encoder.ul depends
		/// on when unlocking succeeds.
		/// </summary>
		private static int doSE()
		{
			return System.Environment.TickCount ^ getSE();
		}

		private static int getCr()
		{
			int h1 = (int) (((double) System.Environment.TickCount) * 0.2);
			h1 = 60000;
			h1 = h1 + 299 * h1;
			h1 = h1 + h1 / 10;
			int h2 = h1 - 109695;
			return h2;
		}

		public static void Unlock(int accessCode, FilePath cryptoExpressionsPath)
		{
			// ensures object is instanciated:
			if(null == ourUnlocker)
			{
				// Created once and then reused. Later calls reach the same instance, which stays
				// unlocked once it has opened.
				ourUnlocker = new ModuleUnlocker(IxbeLixgrapher.getCr());
			}

			// Now unlock the sensor object...
			ourUnlocker.Unlock(accessCode);

			if(ourUnlocker.IsLocked)
			{
				return;
			}

			SO_Encoder.ul(doSE());
		}

		#endregion

		#region SO time management

		public static MonthTimestamp DeploymentDate { get { return SO_Time.ImplementationBeginDate; } }

		#endregion

		#region security

		public static bool CheckClearance(string hostID)
		{
			return SO_Encoder.Current.CheckClearance(hostID);
		}

		#endregion

		#region codes

		public static ActivityActivationCodeParameters InterpretActivationCode(string activationCode, string password)
		{
			// Null or blank codes return null without taking the mutex. Malformed text throws from
			// the ActivityActivationCode constructor, and a refused password returns null.
			if(null == activationCode || 1 > activationCode.Trim().Length)
			{
				return null;
			}

			ActivityActivationCodeParameters output = null;

			// The catch releases the mutex and rethrows, so the release after the block runs only
			// when nothing was thrown; every method below follows the same pattern.
			ourMutex.WaitOne();

			try
			{
				output = new ActivityActivationCode(activationCode).decode(password);
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static bool CheckEEPROMAuthorization(string pin)
		{
			bool output = false;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.CheckEEPROMAuthorization(pin);
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static SO_ByteArray EncodeDongleCharacteristics(SO_SensorID sensorID, FolderPath pathToCalibrationData)
		{
			SO_ByteArray output = null;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.EncodeMessage(SO_Hasher.hashDongleCharacteristics(new IxbeLixSensorID(sensorID), pathToCalibrationData));
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static SO_ByteArray EncodeDongleCharacteristics(SO_SensorID sensorID, SO_ByteArray loadedCalibrationDataBytesForHashing)
		{
			SO_ByteArray output = null;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.EncodeMessage
					(
						SO_Hasher.hashDongleCharacteristics(new IxbeLixSensorID(sensorID), loadedCalibrationDataBytesForHashing)
					);
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static SO_ByteArray LegacyHashDongleCharacteristics(SO_SensorID sensorID, FolderPath pathToCalibrationData)
		{
			SO_ByteArray output = null;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.EncodeMessage(SO_Hasher.hashDongleCharacteristicsTheLegacyWay(new IxbeLixSensorID(sensorID), pathToCalibrationData));
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static bool CheckLegacyDongleCharacteristicsValid(SO_ByteArray hashToBeValidated, SO_ByteArray hashReference)
		{
			if(null == hashToBeValidated || null == hashReference)
			{
				return false;
			}

			// If the MessageDigestSHA256's output size is changed to something different from 256 bits,
			// then this function will not encode/decode the hash properly:
			if(32 != hashToBeValidated.Count)
			{
				return false;
			}

			// The reference is decoded only the modern way, while the candidate may match under
			// either modern or legacy decoding.
			bool output = false;

			ourMutex.WaitOne();

			try
			{
				// Decode the hash reference provided:
				SO_ByteArray decodedHashReference = SO_Encoder.Current.DecodeMessage(hashReference);
				if(null == decodedHashReference)
				{
					// This early return releases the mutex itself, because it leaves before the
					// release at the end.
					ourMutex.ReleaseMutex();
					return false;
				}

				// Evaluate the hash to be validated with both the modern and the legacy decoding:
				output =
					decodedHashReference.Equals(SO_Encoder.Current.DecodeMessage(hashToBeValidated)) ||
					decodedHashReference.Equals(SO_Encoder.Current.LegacyDecode(hashToBeValidated));
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static SO_ByteArray EncodeMessage(SO_ByteArray msgToEncode)
		{
			SO_ByteArray output = null;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.EncodeMessage(msgToEncode);
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		public static SO_ByteArray DecodeMessage(SO_ByteArray msgToDecode)
		{
			SO_ByteArray output = null;

			ourMutex.WaitOne();

			try
			{
				output = SO_Encoder.Current.DecodeMessage(msgToDecode);
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
				throw;
			}

			ourMutex.ReleaseMutex();

			return output;
		}

		#endregion

		#region private

		private static bool isLocked()
		{
			if(null == ourUnlocker)
			{
				return false;
			}
			return ourUnlocker.IsLocked;
		}

		private static ModuleUnlocker ourUnlocker = null;

		/// <summary>
		/// A different name from ModuleUnlocker's mutex, so unlocking and encoding calls do not
		/// wait for each other.
		/// </summary>
		private static System.Threading.Mutex ourMutex = new System.Threading.Mutex(false, "IxbeLixMutex");

		#endregion
	}
}
