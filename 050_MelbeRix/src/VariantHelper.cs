using System;
using System.Runtime.InteropServices;

namespace MelbeRix
{
  public static class VariantHelper
  {
    ///<summary>
    /// Workaround .Net Framework4: System.ArgumentException: Umgang mit Zeigern ist in der MTA nicht ::: zulässig.
    ///</summary>
    public static VariantWrapper OcxInteropFromPointerMTSafe(IntPtr pointerToWrap)
    {
      // On 32-bit processes the pointer is wrapped directly; on 64-bit it is wrapped as a 64-bit
      // integer.
      if (System.IntPtr.Size == 4) {
        // Compatible is not necessary, explicit cast for readability
        return new VariantWrapper((IntPtr)pointerToWrap);
      }
      // x64, direct is not necessary, explicit cast for readability
      return new VariantWrapper(((IntPtr)pointerToWrap).ToInt64());
    }
  }
}
