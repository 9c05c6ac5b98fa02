using System;

namespace MotorControl
{
    /// <summary>Thrown when the axes cannot be moved to a requested position.</summary>
    [Serializable]
    public class MotorException : Exception
    {
        public MotorException(string message) : base(message)
        {
        }
    }
}
