using System;

using DalroTec;
using IxbeLix;

namespace SO.Licensing
{
    /// <summary>
    /// Reads an activation code into the license it grants. The decoding is the IxbeLix one
    /// (sensor identifier followed by the TAN, the byte layout License reads).
    /// </summary>
    public static class ActivationCode
    {
        /// <summary>The characters of an activation code, dashes not counted.</summary>
        public static int Length => ActivityActivationCode.CharacterCount;

        /// <exception cref="System.ArgumentException">
        /// Throws this when the code cannot be interpreted with the given passphrase
        /// </exception>
        public static License Interpret(string activationCode, string passphrase)
        {
            ActivityActivationCodeParameters decoded = IxbeLixgrapher.InterpretActivationCode(activationCode, passphrase);
            if (null == decoded)
            {
                throw new ArgumentException("The activation code could not be interpreted", "activationCode");
            }

            return new License(new SO_ByteArray(decoded.ToBytes()));
        }
    }
}
