/*
 * Exception whose text joins the caller's message and the inner exception's message, each after a
 * resource string.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class WrappedException2 : LegacyApplicationException
{
	/// <summary>
	/// innerException must not be null, since its Message is read while building the text.
	/// </summary>
	public WrappedException2(string message, Exception innerException)
		: base(string.Concat(ResourceStrings.gle(-417452036), message, ResourceStrings.gle(-417452086), innerException.Message), innerException)
	{
	}

	private WrappedException2(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
