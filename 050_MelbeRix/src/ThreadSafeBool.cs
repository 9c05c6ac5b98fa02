/*
 * Keeps a boolean as an int 0 or 1 changed only through Interlocked compare-exchange. The read
 * swaps 1 for 1, which never alters the value but returns it atomically.
 */
using System.Threading;

namespace MelbeRix
{
  public sealed class ThreadSafeBool
  {
    private int m_threadSafeBoolBackValue;

    public bool Value
    {
      get => Interlocked.CompareExchange(ref m_threadSafeBoolBackValue, 1, 1) == 1;

      set
      {
        if (value)
        {
          Interlocked.CompareExchange(ref m_threadSafeBoolBackValue, 1, 0);
        }
        else
        {
          Interlocked.CompareExchange(ref m_threadSafeBoolBackValue, 0, 1);
        }
      }
    }
  }
}
