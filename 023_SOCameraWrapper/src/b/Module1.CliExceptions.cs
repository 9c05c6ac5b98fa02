/*
 * Defines two serializable exception types used when module loading fails: b.Exception and
 * ModuleLoadException. Each has a message constructor, a message-plus-inner constructor and a
 * serialization constructor, all passing straight through to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    [global::System.Serializable]
    internal class Exception : global::System.Exception
    {
        /// <summary>
        /// Serialization constructor used when an instance is deserialized.
        /// </summary>
        protected Exception(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
        : base(info,context)
        {
        }
        
        public Exception(global::System.String message, global::System.Exception innerException)
        : base(message, innerException)
        {
        }
        
        public Exception(global::System.String message)
        : base(message)
        {
        }
        
    }
    
    [global::System.Serializable]
    internal class ModuleLoadException : global::System.Exception
    {
        protected ModuleLoadException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
        : base(info,context)
        {
        }
        
        /// <summary>
        /// Holds the same text ThrowNestedModuleLoadException passes; no constructor here applies
        /// it automatically.
        /// </summary>
        public const global::System.String Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        
        public ModuleLoadException(global::System.String message, global::System.Exception innerException)
        : base(message, innerException)
        {
        }
        
        public ModuleLoadException(global::System.String message)
        : base(message)
        {
        }
        
    }
    
}
