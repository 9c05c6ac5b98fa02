/*
 * Converts activation codes between their text form and their byte form, and decodes them into a
 * sensor ID, a reseller, a feature and a validity period. A code string loses its prefix and
 * separators. Each character is then mapped to 5 bits, and every 13 characters are packed into one
 * 64-bit block that becomes 8 bytes; ToString runs the same path backwards.
 * ActivityActivationCode.decode checks a password and tries the legacy decoding first. It falls
 * back to modern decoding unless the legacy result carries the junk transaction-number marker. The
 * decoded bytes feed ActivityActivationCodeParameters: the leading bytes are the sensor ID, and
 * the rest is a transaction number that names one of the ActivityFeature subclasses by its 16-bit
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalroTec;
using SO.Resources;

namespace IxbeLix
{
	//*// class ActivationCode ///////////////////////////////////////////////////
	public abstract class ActivationCode
	{
		#region object construction and destruction

		/// <summary>
		/// Builds a code from raw bytes. A null array leaves myBytes null without checking the
		/// password. A non-null array needs a password that SO_Encoder accepts for generation and
		/// exactly getByteCount() bytes. The array is stored by reference, so later changes made by
		/// the caller show through in ToString.
		/// </summary>
		protected ActivationCode(byte[] encodedBytesAC, string password)
		{
			myBytes = null;

			if(null != encodedBytesAC)
			{
				if(null == password)
				{
					throw new ArgumentNullException("password", "A password must be provided in order to generate an activation code");
				}

				// Ensure that the password provided authorizes the identification of an
				// activation code encoder:
				//
				if(false == SO_Encoder.Current.CheckActivationCodeGenerationAuthorization(password))
				{
					throw new ArgumentException("The password provided does not authorize the generation of an activation code", "password");
				}

				// getByteCount is abstract and is called from the base constructor, so the derived
				// override runs before the derived constructor body; it may rely only on static
				// data.
				if(encodedBytesAC.Length != getByteCount())
				{
					throw new ArgumentOutOfRangeException("The byte array used to indicate an activation code is not valid", "encodedBytesAC");
				}
				myBytes = encodedBytesAC;
			}
		}

		/// <summary>
		/// Parses the text form. A null or blank string leaves myBytes null instead of throwing, so
		/// ToString must not be called on such an object.
		/// </summary>
		protected ActivationCode(string encodedStrAC)
		{
			myBytes = null;

			if(null != encodedStrAC && 0 < encodedStrAC.Trim().Length)
			{
				string cleanedStrAC = encodedStrAC;
				cleanedStrAC = cleanedStrAC.Trim();

				// Remove the prefix: ensure that the Activation Code is preceded by the correct prefix:
				string prefix = Prefix;
				if(null != prefix && 0 < prefix.Length)
				{
					// The prefix must sit at index 0, not merely appear somewhere in the code.
					// IndexOf(string) without a StringComparison compares using the current
					// culture.
					if(false == cleanedStrAC.IndexOf(prefix).Equals(0))
					{
						throw new System.ArgumentException
							(
								string.Format
									(
										"An activation code of the type \"{0}\" must start with the prefix \"{1}\"",
										Type, prefix
									)
							);
					}
					cleanedStrAC = cleanedStrAC.Substring(prefix.Length);
				}

				// Remove any valid separators from the provided code in order to access only the characters
				// encoding information:
				//
				cleanedStrAC = cleanedStrAC.Replace("-", string.Empty);
				// Dashes and dots may appear anywhere, so "ABCD-EFGHI" and "ABCD.EFGHI" both
				// reduce to "ABCDEFGHI" before the length is checked; the uppercase step then
				// makes lowercase input acceptable.
				cleanedStrAC = cleanedStrAC.Replace(".", string.Empty);

				// Ensure that the resulting code expression only has capital letters:
				cleanedStrAC = cleanedStrAC.ToUpperInvariant();

				// Ensure that the activation code provided has the right amount of characters in order to be valid:
				//
				if(getCharacterCount() != cleanedStrAC.Length)
				{
					// The length is checked only after the prefix and separators are removed, so
					// getCharacterCount() counts encoding characters alone.
					throw new System.ArgumentOutOfRangeException
						(
							string.Format
								(
									"The text used to indicate an activation code, \"{0}\", is not valid",
									encodedStrAC
								),
							"encodedStrAC"
						);
				}

				// Convert the string made of our custom encoding of each block of 5 bits of the
				// activation code to a byte array:
				//
				List<ulong> encodingMaterial = new List<ulong>();
				// A character's position in EncoderString is its 5-bit value. Position i goes into
				// block i / 13 at bit offset (i % 13) * 5, so the 13 offsets within a block are 0,
				// 5, 10, ..., 60.
				int encodingChar = 0;
				for(int i = 0; i < cleanedStrAC.Length; ++i)
				{
					// IndexOf returns -1 for a character outside the alphabet, which the range
					// test below rejects.
					encodingChar = EncoderString.IndexOf(cleanedStrAC[i]);
					if(0 > encodingChar || EncoderString.Length <= encodingChar)
					{
						throw new System.ArgumentException
							(
								string.Format("The activation code provided, \"{0}\", is not valid", encodedStrAC),
								"encodedStrAC"
							);
					}

					// Prevent any changes in the intrepretation of the provided code. Note that code 0
					// is always valid since it would represent an empty shift...
					if((CharsPerBlock - 1).Equals(i % CharsPerBlock) && 15 < encodingChar)
					{
						// The last character of a block lands at bit 60, where a 64-bit value has
						// only 4 bits left. Values 16 to 31 would lose their top bit and alias a
						// smaller value, so they are refused. For example, index 15 adds 15 << 60,
						// but 16 << 60 would overflow to 0.
						throw new System.ArgumentException
							(
								string.Format("The activation code provided, \"{0}\", is not valid", encodedStrAC),
								"encodedStrAC"
							);
					}

					// Add a new block to the list of code blocks:
					if(0.Equals(i % CharsPerBlock))
					{
						// A new block starts at i = 0, 13, 26 and so on. A trailing block with
						// fewer than 13 characters keeps its unused high bits at zero and still
						// becomes a full 8-byte group below.
						encodingMaterial.Add(0);
					}

					// Add the new set of 5 bits encoding information to the current code block being built:
					encodingMaterial[encodingMaterial.Count - 1] += Convert.ToUInt64(encodingChar) << ((i % CharsPerBlock) * 5);
				}

				// Convert the block of encoded material into the bytes array:
				List<byte> encodedBytes = new List<byte>();
				// Each block is written by reversing the byte order that GetBytes returns. This
				// mirrors the reversal that ToString applies before ToUInt64, so both directions
				// agree whatever the machine's byte order. A code of n characters gives 8 * ceil(n
				// / 13) bytes; 26 characters, for example, give 16 bytes.
				foreach(ulong block in encodingMaterial)
				{
					byte[] bytes = BitConverter.GetBytes(block);
					for(int i = bytes.Length - 1; i >= 0; --i)
					{
						encodedBytes.Add((byte) bytes.GetValue(i));
					}
				}

				// Set the current object byte array value:
				myBytes = encodedBytes.ToArray();
			}
		}

		#endregion

		#region converters

		/// <summary>
		/// Writes the prefix, then 13 characters for each 8-byte block, lowest 5 bits first, which
		/// undoes the packing done by the string constructor. myBytes must be set, otherwise
		/// reading its Length throws.
		/// </summary>
		public override string ToString()
		{
			string output = Prefix;

			// Split the bytes that make up the activation code into blocks of 8 bytes, each of which
			// is encoded 5 bits at a time using the 32 characters of EncoderString:
			int blockCount = this.myBytes.Length / 8 + (0 == this.myBytes.Length % 8 ? 0 : 1);
			List<ulong> encodingMaterial = new List<ulong>();
			List<byte> key4SplitBlocks = new List<byte>();

			// Process each block of 8 bytes into 5 bit long encoding material which will be used
			// in order to create a list of characters using our own encoding based on the base 32
			// 32 chars alphabeth: EncoderString.
			while(encodingMaterial.Count < blockCount)
			{
				int currentBlockStart = 8 * encodingMaterial.Count;
				int currentBlockEnd = currentBlockStart + Math.Min(this.myBytes.Length, currentBlockStart + 8) - 1;
				// currentBlockSize is measured in bits. A full 8-byte block gives 64, so the shift
				// loop below visits 0, 5, ..., 60 and emits 13 characters.
				int currentBlockSize = (currentBlockEnd - currentBlockStart + 1) * 8;

				// Copy the bytes of the current block in reverse order into the 64 bits value
				// that is going to be encoded:
				key4SplitBlocks.Clear();
				// Reading the block backwards before ToUInt64 mirrors the byte reversal in the
				// string constructor, so parsing this output restores the same bytes.
				for(int i = currentBlockEnd; i >= currentBlockStart; --i)
				{
					key4SplitBlocks.Add((byte) this.myBytes.GetValue(i));
				}
				encodingMaterial.Add(BitConverter.ToUInt64(key4SplitBlocks.ToArray(), 0));

				// Now iterate through that 64 bits integer by jumps of 5 bits:
				for(int encodingBlockShift = 0; encodingBlockShift < currentBlockSize; encodingBlockShift += 5)
				{
					// At shift 60 the mask 31 << 60 keeps only bits 60 to 63. The last character
					// of a full block is therefore always one of the first 16 alphabet characters,
					// which is what the string constructor's check expects.
					UInt64 encodingMask = (UInt64) 31 << encodingBlockShift;
					int encodingCharIndex = (int) ((encodingMaterial[encodingMaterial.Count - 1] & encodingMask) >> encodingBlockShift);
					output = output + EncoderString.Substring(encodingCharIndex, 1);
				}
			}

			// Insert the - separators in the final output string:
			output = output.Insert(Prefix.Length + 4, "-");
			output = output.Insert(Prefix.Length + 10, "-");

			// Return the activation code:
			return output;
		}

		#endregion

		#region internal static attributes

		/// <summary>
		/// Has 32 characters, so each one stands for exactly 5 bits. Both directions use positions
		/// in this string, so reordering it changes every code.
		/// </summary>
		static private string EncoderString { get { return "123456789ABCDEFGHJKLMNPQRTUVWXYZ"; } }
		/// <summary>
		/// 13 characters cover the 64 bits of one block: 13 * 5 = 65, and the top bit is never
		/// used.
		/// </summary>
		static public int CharsPerBlock { get { return 13; } }

		#endregion

		#region internal abstract methods

		/// <summary>
		/// Both counts are read inside the base constructors, before any derived constructor body
		/// has run.
		/// </summary>
		protected abstract int getByteCount();
		protected abstract int getCharacterCount();

		protected abstract string Type { get; }

		#endregion

		#region internal virtual attributes

		/// <summary>
		/// Empty by default. That skips the prefix check during parsing and adds nothing in
		/// ToString, and the dash positions in ToString are offset by its length.
		/// </summary>
		protected virtual string Prefix { get { return ""; } }

		#endregion

		// The bytes that encode the information inside the activation code:
		protected byte[] myBytes;

		static private readonly ResourceManager s_resources = ResourceManager.Instance;
	}

	//*// class ActivationCodeParameters /////////////////////////////////////////
	
	public abstract class ActivationCodeParameters
	{
		#region constructors

		/// <summary>
		/// Create a set of ActivityActivationCodeParameters with fields copied from those provided:
		/// </summary>
		/// <param name="associatedReseller">
		/// Represent the values of the fields associated to the new instance of this class.
		/// <para/> Should not be null. However, in some cases there is no invariant conditions
		/// imposed on the values of those fields so this condition will not throw an exception.
		/// </param>
		protected ActivationCodeParameters(Reseller associatedReseller, Feature associatedFeature, MonthTimestamp availabilityDate, int numMonthsAvailable)
		{
			// Initialize the internal membres values:
			myTAN = null;

			// Create the internal transaction number with the new values provided:
			if((Reseller)null != associatedReseller && (Feature)null != associatedFeature && (MonthTimestamp)null != availabilityDate)
			{
				// The transaction number is built only when reseller, feature and date are all
				// present. Otherwise myTAN stays null and the getters below return null.
				myTAN = new SO_TransactionNumber(associatedReseller, associatedFeature, availabilityDate, numMonthsAvailable);
			}
		}

		/// <summary>
		/// Decode the bytes provided in the argument in order to provide the information in the decoded sequence
		/// of bytes provided:
		/// </summary>
		/// <param name="decodedBytes">
		/// The decoded bytes of the transaction number; Can be null...
		/// </param>
		protected ActivationCodeParameters(SO_ByteArray decodedBytes)
		{
			// Initialize the internal membres values:
			myTAN = null;

			// Create the initial values to null unless the byte array provided is different from a null value:
			if((SO_ByteArray)null != decodedBytes)
			{
				// Create a new internal transaction number and initialize it's values from the bytes provided:
				myTAN = new SO_TransactionNumber(decodedBytes.ToBytes());
			}
		}

		#endregion

		#region data access

		/// <summary>
		/// Access the interal reseller object:
		/// </summary>
		public Reseller Reseller
		{
			get
			{
				// All three getters return null instead of throwing when no transaction number was
				// built.
				if(null == myTAN)
				{
					return null;
				}
				return myTAN.getReseller();
			}
		}

		/// <summary>
		/// Access the activation code's start date:
		/// </summary>
		public MonthTimestamp StartDate
		{
			get
			{
				if(null == myTAN)
				{
					return null;
				}
				return myTAN.getStartDate();
			}
		}

		/// <summary>
		/// Access the activation code's expiration date:
		/// </summary>
		public MonthTimestamp ExpirationDate
		{
			get
			{
				if(null == myTAN)
				{
					return null;
				}
				return myTAN.getExpirationDate();
			}
		}

		#endregion

		#region external methods

		/// <summary>
		/// Reads myTAN directly, so it needs parameters that were built with a transaction number.
		/// </summary>
		public virtual byte[] ToBytes()
		{
			return myTAN.ToBytes();
		}

		#endregion

		#region protected methods

		protected UInt16 getFeatureCode()
		{
			if(null == myTAN)
			{
				// 0xFFFF marks a missing transaction number. No listed feature uses that code, so
				// ActivityFeature.fromCode throws ArgumentException for it.
				return (UInt16) 0xFFFF;
			}
			return myTAN.getFeatureCode();
		}

		#endregion

		#region protected/private attributes

		/// <summary>
		/// Carries the reseller, feature code and dates together; null means the inputs were
		/// missing.
		/// </summary>
		private SO_TransactionNumber myTAN;

		#endregion
	}

	//*// class ActivityActivationCode ///////////////////////////////////////////
	
	public class ActivityActivationCode : ActivationCode
	{
		#region object construction and destruction

		public ActivityActivationCode(byte[] encodedBytesAC, string password) : base(encodedBytesAC, password) { }

		/// <summary>
		/// Accepts text in the format written by ToString; the base constructor documents which
		/// variations are tolerated.
		/// </summary>
		internal ActivityActivationCode(string encodedStrAC) : base (encodedStrAC) { }

		#endregion

		#region conversion

		/// <summary>
		/// Returns null both when the password is refused and when legacy decoding fails, so
		/// callers cannot tell which check rejected the code. Malformed text has already thrown in
		/// the constructor.
		/// </summary>
		internal ActivityActivationCodeParameters decode(string password)
		{
			// Ensure that the password provided authorizes the identification of an
			// activation code encoder:
			//
			if(false == SO_Encoder.Current.CheckActivationCodeInterpretationAuthorization(password))
			{
				return null;
			}

			// Decode the bytes of the activation code the legacy way:
			SO_ByteArray decInput = SO_Encoder.Current.LegacyDecode(new SO_ByteArray(myBytes));
			// Legacy decoding runs first for every code. Its output is kept only when the bytes
			// after the sensor ID carry the junk marker; otherwise the raw myBytes are decoded
			// again the modern way and the legacy result is discarded.
			if(null == decInput)
			{
				return null;
			}

			// Create an seqence of bytes that will contain the decoded result of the
			// current object information:
			SO_ByteArray decodedBytes = null;

			// Take the decoded bytes of the decoded input that follow the crypto sensor ID and
			// check for the legacy junk TAN marker. If that is the case, we don't decode any further
			// otherwise we decode the activation code as a modern one:
			//
			if(SO_TransactionNumber.representsJunkTAN(decInput.Sub(IxbeLixSensorID.ByteCount).ToBytes()))
			{
				// Keep the legacy decoded bytes:
				decodedBytes = decInput;
			}
			else
			{
				// Ok, we consider the activation code as a modern one. Let's modern decode it:
				decodedBytes = SO_Encoder.Current.DecodeMessage(new SO_ByteArray(myBytes));
			}

			// Return a newly created object with the elements provided in the decoded array...
			return new ActivityActivationCodeParameters(decodedBytes);
		}

		#endregion

		#region internal attributes

		/// <summary>
		/// Appears in the prefix error message raised by the base string constructor.
		/// </summary>
		protected override string Type { get { return "Activity"; } }

		#endregion

		#region internal methods

		// Returns the size of the internal activation code bytes representation in the form of a count of bytes:
		protected override int getByteCount()
		{
			// The sensor ID length plus 5. CharacterCount derives its answer from the same sum,
			// and the two must stay in step.
			return IxbeLixSensorID.ByteCount + 5;
		}

		// Returns the size of the internal activation code string representation in the form of a count of utf8 chars:
		protected override int getCharacterCount()
		{
			return CharacterCount;
		}

		/// <summary>The characters of an activity activation code, dashes not counted.</summary>
		public static int CharacterCount
		{
			get
			{
				int byteCount = IxbeLixSensorID.ByteCount + 5;

				// Compute the amount of blocks containing information:
				return ((CharsPerBlock * byteCount) / 8) + ((CharsPerBlock * byteCount) % 8 == 0 ? 0 : 1);
			}
		}

		#endregion
	}

	/// <summary>
	/// Splits decoded bytes into a leading sensor ID of IxbeLixSensorID.ByteCount bytes and a
	/// trailing transaction number, which the base class handles. ToBytes joins them again in the
	/// same order.
	/// </summary>
	public sealed class ActivityActivationCodeParameters : ActivationCodeParameters
	{
		#region constructors

		/// <summary>
		/// Create a set of ActivityActivationCodeParameters with fields copied from those provided:
		/// </summary>
		/// <param name="sensorID">
		/// Represent the values of the fields associated to the new instance of this class.
		/// <para/> Should not be null. However, in some cases there is no invariant conditions
		/// imposed on the values of those fields so this condition will not throw an exception.
		/// </param>
		public ActivityActivationCodeParameters(SO_SensorID sensorID, Reseller associatedReseller, ActivityFeature associatedFeature, MonthTimestamp availabilityDate, int numMonthsAvailable) : base(associatedReseller, associatedFeature, availabilityDate, numMonthsAvailable)
		{
			// Initialize the internal membres values:
			mySensorID = null;

			// A null sensor ID leaves mySensorID null, and SensorID then returns null.
			if((SO_SensorID)null != sensorID)
			{
				mySensorID = new IxbeLixSensorID(sensorID);
			}
		}

		/// <summary>
		/// Decode the bytes provided in the argument in order to provide the information in the decoded sequence
		/// of bytes provided:
		/// </summary>
		/// <param name="decodedBytes">
		/// The decoded bytes made of the crypto sensor ID followed by the transaction number; Can be null...
		/// </param>
		internal ActivityActivationCodeParameters(SO_ByteArray decodedBytes) : base((SO_ByteArray)null == decodedBytes ? null : decodedBytes.Sub(IxbeLixSensorID.ByteCount))
		{
			// Initialize the internal membres values:
			mySensorID = null;

			// Create the initial values to null unless the byte array provided is different from a null value:
			if((SO_ByteArray)null != decodedBytes)
			{
				// Bytes 0 to ByteCount - 1 form the sensor ID; the base constructor has already
				// received everything after them through Sub(ByteCount).
				mySensorID = new IxbeLixSensorID(decodedBytes.Sub(0, IxbeLixSensorID.ByteCount).ToBytes());
			}
		}

		#endregion

		#region data access

		/// <summary>
		/// Access the internal sensor ID information:
		/// </summary>
		public SO_SensorID SensorID
		{
			get
			{
				if(null == mySensorID)
				{
					return null;
				}
				// Each call builds a new SO_SensorID from the string form, rather than returning
				// the stored object.
				return new SO_SensorID(mySensorID.ToString());
			}
		}

		/// <summary>
		/// Access the associated feature of the activity activation code:
		/// </summary>
		public ActivityFeature Feature
		{
			get
			{
				// Throws ArgumentException when no transaction number exists or when its code
				// matches no listed feature.
				return ActivityFeature.fromCode(getFeatureCode());
			}
		}

		#endregion

		#region external methods

		public override byte[] ToBytes()
		{
			// Puts the sensor ID first and the transaction number second, the layout the decoding
			// constructor expects. Both parts must be set.
			return (new SO_ByteArray(mySensorID.ToBytes()) + new SO_ByteArray(base.ToBytes())).ToBytes();
		}

		#endregion

		private IxbeLixSensorID mySensorID;
	}

	#region class ActivityFeatures

	/// <summary>
	/// Each subclass is identified by the 16-bit code from getCode. Two features are equal when
	/// they share a runtime type listed in listAllFeatures, the same application and the same code.
	/// </summary>
	[Serializable]
	public abstract class ActivityFeature : Feature
	{
		// Prevent non-derived classes instanciation:
		protected ActivityFeature(string name, string englishName)
			: base(name, englishName)
		{
			// Stays null unless a subclass constructor fills it, so Subfeatures can return null.
			mySubfeatures = null;
		}

		/// <summary>
		/// The list of features available:
		/// </summary>
		private static ActivityFeature[] AllFeatures
		{
			get
			{
				// Built on first use and then shared by FromName, fromCode, Equals and
				// AvailableFeatures.
				if(null == ourFeatures)
				{
					ourFeatures = listAllFeatures();
				}
				return ourFeatures;
			}
		}

		/// <summary>
		/// The list of features available:
		/// </summary>
		public static ActivityFeature[] AvailableFeatures
		{
			get
			{
				if(null == ourAvailableFeatures)
				{
					ourAvailableFeatures = listAvailableFeatures();
				}
				return ourAvailableFeatures;
			}
		}

		/// <summary>
		/// The list of subfeatures of this features:
		/// </summary>
		public ActivityFeature[] Subfeatures { get { return mySubfeatures; } }

		/// <summary>
		/// Retrieve a feature from it's name:
		/// </summary>
		public static ActivityFeature FromName(string featureName)
		{
			if(null == featureName)
			{
				return null;
			}

			// Only surrounding whitespace is trimmed. The match is exact and case-sensitive
			// against either the localized Name or the English name, so "Texture Scan" finds
			// TextureScanFeature but "texture scan" does not.
			string purifiedName = featureName.Trim();
			foreach(ActivityFeature feature in ActivityFeature.AllFeatures)
			{
				if(null == (Feature) feature)
				{
					continue;
				}
				if(purifiedName.Equals(feature.Name) || purifiedName.Equals(feature.EnglishName))
				{
					return feature;
				}
			}
			return null;
		}

		#region object fabric

		/// <summary>
		/// Searches AllFeatures in list order, comparing the 64-bit argument with each 16-bit code.
		/// Unlike FromName, an unmatched code throws instead of returning null.
		/// </summary>
		internal static ActivityFeature fromCode(UInt64 featureCode)
		{
			foreach(ActivityFeature feature in ActivityFeature.AllFeatures)
			{
				if(null == (Feature) feature)
				{
					continue;
				}
				if(featureCode == feature.getCode())
				{
					return feature;
				}
			}
			throw new System.ArgumentException(string.Format("The feature code provided is invalid!"));
		}

		private static ActivityFeature[] listAllFeatures()
		{
			// This list sets the search order. Its codes run from 1 to 16 with no repeats, so at
			// most one feature matches any code.
			return new List<ActivityFeature>()
			{
				new MainActivitySoftwareAccessFeature(),
				new DemoUnitSoftwareAccessFeature(),
				new MultiCaseFeature(),
				new CastCutFeature(),
				new VirtualArticulatorFeature(),
				new SecondDieFeature(),
				new MultiCaseAndSecondDieFeatures(),
				new SegmentationFeature(),
				new ArticulationFeature(),
				new FtpUploadFeature(),
				new TextureScanFeature(),
				new ImpressionScanFeature(),
				new AllInScanProcedureFeature(),
				new MultiDiePresentationFeature(),
				new HybridScanFeature(),
				new AutoArticulationFeature()
			}.ToArray();
		}

		private static ActivityFeature[] listAvailableFeatures()
		{
			List<ActivityFeature> features = new List<ActivityFeature>();

			foreach(ActivityFeature feature in ActivityFeature.AllFeatures)
			{
				if(null == (Feature) feature)
				{
					continue;
				}
				// CastCutFeature, SegmentationFeature and AutoArticulationFeature override this to
				// false, so they never appear here, although fromCode and FromName still find
				// them.
				if(feature.IsAvailableForPurchase)
				{
					features.Add(feature);
				}
			}

			return features.ToArray();
		}

		#endregion

		#region static members and methods

		/// <summary>
		/// No subclass overrides this, so every activity feature reports the same application and
		/// Equals effectively compares codes.
		/// </summary>
		public override string         Application { get { return SO_Reflection.SO_ActivityApp.s_Name; } }

		private static ActivityFeature[] ourFeatures = null;
		private static ActivityFeature[] ourAvailableFeatures = null;

		protected static readonly ResourceManager s_resources = ResourceManager.Instance;
		
		#endregion

		#region object helpers

		public override bool Equals(object obj)
		{
			// If both custom attributes pointers are strictly the same then the pointers are equal:
			if(this == obj)
			{
				return true;
			}
			else if(null == obj)
			{
				return false;
			}
			else
			{
				// Finds obj's type among the listed features and compares against that listed
				// instance, so two separately created objects of the same class are equal. Types
				// that are not listed fall back to base.Equals.
				foreach(ActivityFeature feature in ActivityFeature.AllFeatures)
				{
					if(obj.GetType() == feature.GetType())
					{
						return (this.Application == feature.Application && this.getCode() == feature.getCode());
					}
				}
			}

			return base.Equals(obj);
		}

	    public override int GetHashCode()
	    {
	        unchecked
	        {
	            // Mixes the base hash, the application and the code; unchecked lets the
	            // multiplications wrap instead of throwing on overflow.
	            var hashCode = -1594605771;
	            hashCode = hashCode * -1521134295 + base.GetHashCode();
	            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Application);
	            hashCode = hashCode * -1521134295 + EqualityComparer<ushort>.Default.GetHashCode(getCode());
	            return hashCode;
	        }
	    }

	    #endregion

		/// <summary>
		/// Filled only by bundle features such as MultiCaseAndSecondDieFeatures and
		/// DemoUnitSoftwareAccessFeature.
		/// </summary>
		protected ActivityFeature[] mySubfeatures;
	}

	[Serializable]
	public sealed class MainActivitySoftwareAccessFeature : ActivityFeature
	{
		// MAIN SOFTWARE ACCESS:
		public MainActivitySoftwareAccessFeature()
			: base(s_resources.ActivityFeatureMainSoftwareAccess, "Activity software access")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 1;
		}
	}

	[Serializable]
	public sealed class MultiCaseFeature : ActivityFeature
	{
		// CASOS MULTIPLES:
		public MultiCaseFeature()
			: base(s_resources.MultiCase, "multiCase")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 2;
		}
	}

	[Serializable]
	public sealed class CastCutFeature : ActivityFeature
	{
		// CORTE MODELO:
		public CastCutFeature()
			: base(s_resources.ActivityFeatureTweedModel, "TweedModel")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 3;
		}

		/// <summary>
		/// Cannot be bought, but is still decoded from codes and found by name.
		/// </summary>
		protected override bool IsAvailableForPurchase
		{
			get
			{
				return false;
			}
		}
	}

	[Serializable]
	public sealed class VirtualArticulatorFeature : ActivityFeature
	{
		// VIRTUAL ARTICULATOR:
		public VirtualArticulatorFeature()
			: base(s_resources.ActivityFeatureVirtualArticulator, "Virtual Articulator")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 4;
		}
	}

	[Serializable]
	public sealed class MultiCaseAndSecondDieFeatures : ActivityFeature
	{
		// MULTICASE_AND_SECOND DIE:
		public MultiCaseAndSecondDieFeatures()
			: base(s_resources.ActivityFeatureMultiCaseAndSecondDie, "multiCase and secondDie")
		{
			// A bundle whose Subfeatures hold new MultiCaseFeature and SecondDieFeature instances,
			// with codes 2 and 6.
			List<ActivityFeature> subfeaturesList = new List<ActivityFeature>();
			subfeaturesList.Add(new MultiCaseFeature());
			subfeaturesList.Add(new SecondDieFeature());
			mySubfeatures = subfeaturesList.ToArray();
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 5;
		}
	}

	[Serializable]
	public sealed class SecondDieFeature : ActivityFeature
	{
		// SECONDDIE
		public SecondDieFeature()
			: base(s_resources.SecondDie, "secondDie")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 6;
		}
	}

	[Serializable]
	public sealed class DemoUnitSoftwareAccessFeature : ActivityFeature
	{
		// DEMO UNIT SOFTWARE ACCESS:
		public DemoUnitSoftwareAccessFeature()
			: base(null, "Demo unit software access")
		{
			// Has no localized name, so FromName finds it only by "Demo unit software access". Its
			// single subfeature is the main software access, code 1.
			List<ActivityFeature> subfeaturesList = new List<ActivityFeature>();
			subfeaturesList.Add(new MainActivitySoftwareAccessFeature());
			mySubfeatures = subfeaturesList.ToArray();
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 7;
		}
	}

	[Serializable]
	public sealed class SegmentationFeature : ActivityFeature
	{
		// SEGMENTATION:
		public SegmentationFeature()
			: base(s_resources.ActivityFeatureSegmentation, "SegmentationFeature")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 8;
		}
		protected override bool IsAvailableForPurchase
		{
			get
			{
				return false;
			}
		}
	}

	[Serializable]
	public sealed class ArticulationFeature : ActivityFeature
	{
		// ARTICULATION:
		public ArticulationFeature()
			: base(s_resources.ActivityFeatureArticulation, "Articulation")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 9;
		}
	}

	[Serializable]
	public sealed class FtpUploadFeature : ActivityFeature
	{
		// FTP UPLOAD:
		public FtpUploadFeature()
			: base(null, "FtpUploadFeature")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 10;
		}
	}

	[Serializable]
	public sealed class TextureScanFeature : ActivityFeature
	{
		// TEXTURE SCAN:
		public TextureScanFeature()
			: base(null, "Texture Scan")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 11;
		}
	}

	[Serializable]
	public sealed class ImpressionScanFeature : ActivityFeature
	{
		// IMPRESSION SCAN:
		public ImpressionScanFeature()
			: base(s_resources.ActivityImpressionScanFeature, "Impression Scan")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 12;
		}
	}

	[Serializable]
	public sealed class AllInScanProcedureFeature : ActivityFeature
	{
		// SINGLE CLICK SCAN PROCEDURE:
		public AllInScanProcedureFeature()
			: base(s_resources.ActivityAllInScanProcedureFeature, "All In Scan")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 13;
		}
	}

	[Serializable]
	public sealed class MultiDiePresentationFeature : ActivityFeature
	{
		// MULTIDIE PRESENTATION:
		public MultiDiePresentationFeature()
			: base(s_resources.MultiDie, "MultiDie presentation")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 14;
		}
	}

	[Serializable]
	public sealed class HybridScanFeature : ActivityFeature
	{
		// HYBRID SCAN:
		public HybridScanFeature()
			: base(null, "Hybrid Scan")
		{
		}

		protected override UInt16 getCode()
		{
			return (UInt16) 15;
		}
	}

	[Serializable]
	public sealed class AutoArticulationFeature : ActivityFeature
	{
		// AUTOMATIC ARTICULATION (DEVELOPPEMENT ONLY - DISABLED):
		public AutoArticulationFeature()
			: base(s_resources.AutoArticulationFeature, "Automatic articulation")
		{
		}
		/// <summary>
		/// Excluded from AvailableFeatures in the same way as CastCutFeature.
		/// </summary>
		protected override bool IsAvailableForPurchase
		{
			get
			{
				return false;
			}
		}

		protected override UInt16 getCode()
		{
			// Highest code in use. A new feature needs an unused code and an entry in
			// listAllFeatures before fromCode can return it.
			return (UInt16) 16;
		}
	}

	#endregion
}
