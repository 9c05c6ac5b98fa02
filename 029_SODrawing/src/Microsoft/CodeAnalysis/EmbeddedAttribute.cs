/*
 * Declares an empty internal marker attribute, applicable once to classes, structs, delegates,
 * enums or interfaces.
 */
#pragma warning disable 436

namespace Microsoft.CodeAnalysis {
	[global::System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Delegate | System.AttributeTargets.Enum | System.AttributeTargets.Interface, AllowMultiple = false)]
	internal sealed class EmbeddedAttribute : global::System.Attribute {
	}
}
