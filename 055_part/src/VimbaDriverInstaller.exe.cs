/// <summary>
/// Two serializable exception types that keep a caught exception as their inner exception; one
/// builds its message from a label, the offending value and the inner message, the other reuses the
/// inner message.
/// </summary>
[System.Serializable]
public sealed class ValueException : LegacyApplicationException {
    public ValueException(string s, object value, System.Exception e) : base(string.Concat(new string[] { ResourceStrings.GetString(-417453921), s, ResourceStrings.GetString(-417452173), DescribeValue(value), ResourceStrings.GetString(-417452182), e.Message }), e) { }

    protected ValueException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }

    /// <summary>
    /// Null gets its own resource text, and a throwing ToString is caught, so building the message
    /// never fails because of the value.
    /// </summary>
    private static string DescribeValue(object o) {
        try {
            if (o == null) return ResourceStrings.GetString(-417454971);

            return o.ToString();
        }
        catch (System.Exception) { return ResourceStrings.GetString(-417454920); }
    }
}

[System.Serializable]
public sealed class WrappedException3 : LegacyApplicationException {
    /// <summary>
    /// Message is copied from a, so a must be non-null.
    /// </summary>
    public WrappedException3(System.Exception a) : base(a.Message, a) { }

    protected WrappedException3(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }
}
