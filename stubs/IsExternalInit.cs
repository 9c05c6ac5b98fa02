// Stands in for System.Runtime.CompilerServices.IsExternalInit of .NET 5 and later, which the compiler
// needs for `init` accessors and which .NET Framework 4.8 lacks.
namespace System.Runtime.CompilerServices
{
    public static class IsExternalInit
    {
    }
}
