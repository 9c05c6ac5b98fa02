using System;

namespace ActivityGUIElements.FlatGUI.Exceptions
{
    /// <summary>
    /// No image renderer reads files of this kind.
    /// </summary>
    public class UnsupportedFormatException : Exception
    {
        public UnsupportedFormatException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A renderer type lacks the constructor the factory builds it with.
    /// </summary>
    public class ConstructorNotFoundException : Exception
    {
        public ConstructorNotFoundException(string message) : base(message)
        {
        }
    }
}
