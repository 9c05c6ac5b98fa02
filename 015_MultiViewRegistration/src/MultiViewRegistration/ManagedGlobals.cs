/*
 * Exposes the "MVR" logger, fetched anew from Logger.GetLogger on every read.
 */
using SO.Logging;

namespace MultiViewRegistration
{
    class ManagedGlobals
    {
        public static Logger logger
        {
            get
            {
                return Logger.GetLogger("MVR");
            }
        }
    } // ManagedGlobals
}
