namespace AlneVik {
	using System;

	/// <summary>
	/// When I/O-processing fails, an exception is thrown. The exception is subclassed accordingly.
	/// </summary>
	public class PagodaProcessingException:Exception {
		/// <summary>
		/// Maps a scan-processor return code to its matching exception. OK maps to null rather than
		/// an exception, so callers must throw only when the result is non-null.
		/// </summary>
		internal static PagodaProcessingException FromReturnCode(PAGRetVal pagReturnCode) {
			switch (pagReturnCode) {
				case PAGRetVal.OK:
					return null;
				case PAGRetVal.DLL_IS_LOCKED:
					return new PagodaProcessingDllLockedException();
				case PAGRetVal.INVALID_KEY:
					return new PagodaProcessingInvalidKeyException();
				case PAGRetVal.INVALID_PARAMS:
					return new PagodaProcessingInvalidParamsException();
				case PAGRetVal.INVALID_RESULT:
					return new PagodaProcessingInvalidResultException();
				case PAGRetVal.ADD_DATA_FAILED:
					return new PagodaProcessingAddDataFailedException();
				case PAGRetVal.MATCHING_FAILED:
					return new PagodaProcessingMatchingFailedException();
				case PAGRetVal.MESHING_FAILED:
					return new PagodaProcessingMeshingFailedException();
				case PAGRetVal.HOLE_FILLING_FAILED:
					return new PagodaProcessingHoleFillingException();
				case PAGRetVal.CANCELED:
					return new PagodaProcessingCanceledException();
				case PAGRetVal.MEMORY_FAILURE:
					return new PagodaProcessingMemoryException();
				case PAGRetVal.UNKNOWN_ERROR:
					return new PagodaProcessingUnknownException();
				case PAGRetVal.INVALID_CONDITION:
					return new PagodaProcessingInvalidConditionException();
				case PAGRetVal.WAX_UP_ALIGNMENT_FAILED:
					return new PagodaProcessingWaxUpAlignmentFailedException();
				case PAGRetVal.WAX_UP_DIFF_FAILED:
					return new PagodaProcessingWaxUpDiffFailedException();
                // Every code listed in the switch needs its own case here. Without one, the code
                // falls through to the unexpected-error exception and its specific message is
                // lost.
                case PAGRetVal.WRITE_RESULT_FAILED:
                    return new PagodaProcessingWriteResultFailedException();
                case PAGRetVal.OOC_MODE_FAILED:
                    return new PagodaProcessingOocModeFailedException();
                case PAGRetVal.SUBTRACT_MESH_FAILED:
                    return new PagodaProcessingSubractMeshFailedException();
                // Any code not named above, including values added to PAGRetVal later, becomes
                // PagodaProcessingUnexpectedErrorException rather than null. Failures are
                // therefore never silently treated as success.
                default:
					return new PagodaProcessingUnexpectedErrorException();
			}
		}

		/// <summary>
		/// The constructor is internal, so only this assembly can derive new failure types. Each
		/// subclass supplies a fixed message.
		/// </summary>
		internal PagodaProcessingException(string errorMessage) : base(errorMessage) {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingDllLockedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingDllLockedException"/> class.</summary>
		public PagodaProcessingDllLockedException():base("Scan Processor Failure: The scan processing DLL is currently locked") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingInvalidKeyException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingInvalidKeyException"/> class.</summary>
		public PagodaProcessingInvalidKeyException():
			base("Scan Processor Failure: The provided key is invalid") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingInvalidParamsException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingInvalidParamsException"/> class.</summary>
		public PagodaProcessingInvalidParamsException():
			base("Scan Processor Failure: The provided parameters are invalid") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingInvalidResultException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingInvalidResultException"/> class.</summary>
		public PagodaProcessingInvalidResultException():
			base("Scan Processor Failure: The result that was produced is invalid") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingAddDataFailedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingAddDataFailedException"/> class.</summary>
		public PagodaProcessingAddDataFailedException():
			base("Scan Processor Failure: Addition of the measurement failed") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingMatchingFailedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingMatchingFailedException"/> class.</summary>
		public PagodaProcessingMatchingFailedException():
			base("Scan Processor Failure: The matching procedure failed") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingMeshingFailedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingMeshingFailedException"/> class.</summary>
		public PagodaProcessingMeshingFailedException():
			base("Scan Processor Failure: The meshing procedure failed") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingHoleFillingException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingHoleFillingException"/> class.</summary>
		public PagodaProcessingHoleFillingException():
			base("Scan Processor Failure: The hole-filling procedure failed") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingCanceledException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingCanceledException"/> class.</summary>
		public PagodaProcessingCanceledException():
			base("Scan Processor Failure: The operation was canceled") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingMemoryException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingMemoryException"/> class.</summary>
		public PagodaProcessingMemoryException():
			base("Scan Processor Failure: A memory page error occurred") {}
	}

	/// <summary>General failure.</summary>
	public class PagodaProcessingUnknownException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingUnknownException"/> class.</summary>
		public PagodaProcessingUnknownException():
			base("Scan Processor Failure: A non-identifiable error occurred") {}
	}

	/// <summary>There was an invalid condition while processing the scans.</summary>
	public class PagodaProcessingInvalidConditionException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingInvalidConditionException"/> class.</summary>
		public PagodaProcessingInvalidConditionException():
			base("Scan Processor Failure: A condition was invalid") {}
	}

	/// <summary>There was an error while trying to align the special case of a wax up.</summary>
	public class PagodaProcessingWaxUpAlignmentFailedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingWaxUpAlignmentFailedException"/> class.</summary>
		public PagodaProcessingWaxUpAlignmentFailedException():
			base("Dental Scan Processor Failure: Alignment of the wax-up failed") {}
	}

	/// <summary>There was an error while trying to produce the differences between a wax up and the preparation.</summary>
	public class PagodaProcessingWaxUpDiffFailedException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingWaxUpDiffFailedException"/> class.</summary>
		public PagodaProcessingWaxUpDiffFailedException() :
			base("Dental Scan Processor Failure: Determination of the wax-up difference failed") {}
	}

    /// <summary>There was an error while trying to write the resulting mesh to disk.</summary>
    public class PagodaProcessingWriteResultFailedException : PagodaProcessingException
    {
        /// <summary>Initializes a new instance of the
        /// <see cref="PagodaProcessingWriteResultFailedException"/> class.</summary>
        public PagodaProcessingWriteResultFailedException() :
            base("Scan Processor Failure: Could not write mesh to disk") { }
    }

    /// <summary>There was an error while trying to establish the OOC mode.</summary>
    public class PagodaProcessingOocModeFailedException : PagodaProcessingException
    {
        /// <summary>Initializes a new instance of the
        /// <see cref="PagodaProcessingOocModeFailedException"/> class.</summary>
        public PagodaProcessingOocModeFailedException() :
            base("Scan Processor Failure: The establishment of OOC??? mode failed") { }
    }

    /// <summary>There was an error while trying to remove a mesh from another mesh.</summary>
    public class PagodaProcessingSubractMeshFailedException : PagodaProcessingException
    {
        /// <summary>Initializes a new instance of the
        /// <see cref="PagodaProcessingSubractMeshFailedException"/> class.</summary>
        public PagodaProcessingSubractMeshFailedException() :
            base("Scan Processor Failure: The mesh removal procedure failed") { }
    }

    /// <summary>An unexpected error occurred.</summary>
    public class PagodaProcessingUnexpectedErrorException : PagodaProcessingException {
		/// <summary>Initializes a new instance of the
		/// <see cref="PagodaProcessingUnexpectedErrorException"/> class.</summary>
		public PagodaProcessingUnexpectedErrorException():base(
				"The scan processor produced an error of an unrecognized type") {}
	}
}
