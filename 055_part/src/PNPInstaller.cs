/*
 * Two sealed serializable exception types wrap an inner exception, building their message from
 * resource text, the caller's context (and, for the second, a name) and the inner exception's
 * message.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class ContextException : LegacyApplicationException
{
    public ContextException(string context, Exception inner)
        : base(ResourceStrings.gle(-417452110) + context + ResourceStrings.gle(-417452086) + inner.Message, inner) { }

    /// <summary>
    /// Restores the exception from serialized data.
    /// </summary>
    protected ContextException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}

[Serializable]
public sealed class NamedContextException : LegacyApplicationException
{
    public NamedContextException(string context, string name, Exception inner)
        : base(ResourceStrings.gle(-417452212) + context + ResourceStrings.gle(-417452173) + name + ResourceStrings.gle(-417452182) + inner.Message, inner) { }

    protected NamedContextException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
