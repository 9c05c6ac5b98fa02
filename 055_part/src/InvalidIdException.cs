/*
 * Exception raised for an integer id; its message puts the id's text between two resource strings
 * looked up by number.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class InvalidIdException : LegacyApplicationException
{
    // Methods
    public InvalidIdException(int id) : base(ResourceStrings.gle(-417452243) + id.ToString() + ResourceStrings.gle(-417452256))
    {
    }

    private InvalidIdException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
