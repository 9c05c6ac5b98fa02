namespace MultiViewRegistration
{
	/// <summary>
	/// Describes a module that processes scans, e.g. patching a model scan.
	/// </summary>
    public class ScanProcessingModule
	{
        /// <summary>
        /// The private constructor means no instance can be created from outside this class.
        /// </summary>
        private ScanProcessingModule() { }

        /// <summary>
        /// The engine module that creates the point clouds; the registration engine stand-in needs none.
        /// </summary>
        internal static unsafe EmPointer* ModuleHandle = null;
	}
}
