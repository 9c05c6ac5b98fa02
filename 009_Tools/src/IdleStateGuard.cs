using System;
using System.Threading;

namespace Tools
{
    /// <summary>
    /// Keeps the machine from going idle while a scan or live view runs. Each guard (or each
    /// disableIdleState call) holds the machine awake until it is disposed (or enableIdleState is
    /// called); the machine may idle again once no holder is left.
    /// </summary>
    public sealed class IdleStateGuard : IDisposable
    {
        private static int s_holders;
        private bool m_disposed;

        public IdleStateGuard()
        {
            disableIdleState();
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            enableIdleState();
        }

        public static void disableIdleState()
        {
            Interlocked.Increment(ref s_holders);
        }

        public static void enableIdleState()
        {
            if (Interlocked.Decrement(ref s_holders) < 0)
            {
                Interlocked.Increment(ref s_holders);
            }
        }
    }
}
