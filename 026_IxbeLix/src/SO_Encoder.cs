using DalroTec;

namespace IxbeLix
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// * Summary: The activation-code encoder. Its cipher and keys are not part of this
	//            source tree, so this encoder authorizes no password and decodes or
	//            encodes nothing: every activation code is refused, as on a system
	//            without a valid code.
	//

	internal sealed class SO_Encoder
	{
		public static SO_Encoder Current { get; } = new SO_Encoder();

		/// <summary>
		/// Unlocks nothing: without the cipher there is nothing to unlock.
		/// </summary>
		public static void ul(int accessCode)
		{
		}

		public bool CheckActivationCodeGenerationAuthorization(string password) => false;

		public bool CheckActivationCodeInterpretationAuthorization(string password) => false;

		public bool CheckClearance(string hostID) => false;

		public bool CheckEEPROMAuthorization(string pin) => false;

		public SO_ByteArray DecodeMessage(SO_ByteArray msgToDecode) => null;

		public SO_ByteArray LegacyDecode(SO_ByteArray msgToDecode) => null;

		public SO_ByteArray EncodeMessage(SO_ByteArray msgToEncode) => null;
	}
}
