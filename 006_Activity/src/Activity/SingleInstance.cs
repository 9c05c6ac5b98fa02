/*
 * Lets only one process instance run by trying, without waiting, to take a system-wide named
 * mutex.
 */
using SO.Logging;
using System;
using System.Threading;

namespace Activity
{
    internal static class SingleInstance
    {
        /// <summary>
        /// Set only when tryAcquire succeeds; keeping the mutex here holds the lock for the rest of
        /// the process.
        /// </summary>
        public static Mutex m_mutex;

        public static bool tryAcquire()
        {
            Mutex overallMutex = new Mutex(
                true,
                "A47A572E-878F-46B2-9535-A82F99B70674");

            try
            {
                if (overallMutex.WaitOne(TimeSpan.Zero, true))
                {
                    Logger.GetLogger("Activity").Info("Single-instance mutex locked");
                    m_mutex = overallMutex;
                    return true;
                }
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex means its last owner ended without releasing it; the wait
                // still grants ownership, so this counts as success.
                Logger.GetLogger("Activity").Info("Single-instance mutex locked (was abandoned)");
                m_mutex = overallMutex;
                return true;
            }

            return false;
        }
    }
}
