/*
 * Exception whose message places the given text between two strings looked up by numeric key.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class DecoratedException : LegacyApplicationException {
    public DecoratedException(string a)
        : base(string.Concat(ResourceStrings.gle(-417453968), a, ResourceStrings.gle(-417453680))) {
    }

    /// <summary>
    /// Deserialization constructor that hands the stored state to the base class.
    /// </summary>
    DecoratedException(SerializationInfo a, StreamingContext b)
        : base(a, b) {
    }
}
