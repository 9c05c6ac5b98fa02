/*
 * Carries the result of an initialization run: the state that was reached, the exception that
 * stopped it (if any) and the optional components that failed without stopping it. All public
 * constructors forward to one private constructor. Every field is fixed at construction, so a
 * report never changes after it is built.
 */
using System;
using System.Collections.Generic;

namespace ActivityControl
{
    /// <summary>
    /// The outcome of Scanner.InitializeAll: the step reached (or success), the exception that
    /// stopped it, and the optional components that failed without stopping it.
    /// </summary>
    public sealed class InitializationReport
    {
        public enum InitializationState
        {
            InitializationModules,
            ModuleCameras,
            ReadingCardIdentity,
            InitializationPMTs,
            ScannerNotResponding,
            CalibrationInvalid,
            AllInitializationsOkay,
            /// <summary>
            /// This is an alias with the same underlying value as AllInitializationsOkay, so the
            /// two names compare equal.
            /// </summary>
            Success = AllInitializationsOkay
        }

        public enum OptionalComponentWarning
        {
            Interior3DSensor,
            InteriorProjector,
            CTS,
            DualSensorMerger
        }

        /// <summary>
        /// With no arguments, the report starts at the first step, InitializationModules, with no
        /// exception and no warnings.
        /// </summary>
        public InitializationReport() : this(InitializationState.InitializationModules)
        {
        }

        public InitializationReport(InitializationState state) : this(state, null, new List<OptionalComponentWarning>())
        {
        }

        public InitializationReport(InitializationState state, Exception innerException) : this(state, innerException, new List<OptionalComponentWarning>())
        {
        }

        /// <summary>
        /// The caller's list is stored by reference, so items added to it later also show up in
        /// Warnings.
        /// </summary>
        public InitializationReport(InitializationState state, List<OptionalComponentWarning> warnings) : this(state, null, warnings)
        {
        }

        /// <summary>
        /// The public overloads that take no warnings pass a new empty list, so Warnings is
        /// non-null unless a caller passes null.
        /// </summary>
        private InitializationReport(InitializationState state, Exception innerException, List<OptionalComponentWarning> warnings)
        {
            State = state;
            InnerException = innerException;
            Warnings = warnings;
        }

        public InitializationState State { get; }

        public Exception InnerException { get; }

        public List<OptionalComponentWarning> Warnings { get; }
    }
}
