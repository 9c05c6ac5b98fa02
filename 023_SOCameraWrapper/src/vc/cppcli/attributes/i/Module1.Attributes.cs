/*
 * Declares five identical assembly-level attribute classes, each named
 * CppInlineNamespaceAttribute, in namespaces i, c, d, e and g. AllowMultiple lets one assembly
 * carry several instances of each.
 */
using System;

namespace vc.cppcli.attributes.i
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute
    {
        /// <summary>
        /// The name argument is accepted but never stored, so it appears only in the attribute's
        /// metadata and no property exposes it.
        /// </summary>
        public CppInlineNamespaceAttribute(global::System.String name)
        {
        }
    }
}

namespace vc.cppcli.attributes.c
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute
    {
        public CppInlineNamespaceAttribute(global::System.String name)
        {
        }
    }
}

namespace vc.cppcli.attributes.d
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute
    {
        public CppInlineNamespaceAttribute(global::System.String name)
        {
        }
    }
}

namespace vc.cppcli.attributes.e
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute
    {
        public CppInlineNamespaceAttribute(global::System.String name)
        {
        }
    }
}

namespace vc.cppcli.attributes.g
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute
    {
        public CppInlineNamespaceAttribute(global::System.String name)
        {
        }
    }
}
