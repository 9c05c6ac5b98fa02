/*
 * Declares an internal, non-inherited module attribute holding a single integer Version set by its
 * constructor.
 */
#pragma warning disable 436

namespace System.Runtime.CompilerServices {
	[AttributeUsage(AttributeTargets.Module, Inherited = false)]
	internal sealed class RefSafetyRulesAttribute : Attribute {
		public readonly int Version;

		public RefSafetyRulesAttribute(int version) {
			Version = version;
		}
	}
}
