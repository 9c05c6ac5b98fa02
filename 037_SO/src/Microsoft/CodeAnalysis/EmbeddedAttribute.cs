/*
 * Declares an empty, internal, sealed attribute class that has no members.
 */
using System;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute { }
}
