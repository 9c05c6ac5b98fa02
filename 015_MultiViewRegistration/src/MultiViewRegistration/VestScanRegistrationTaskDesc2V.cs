using System.Runtime.InteropServices;

namespace MultiViewRegistration
{
	/// <summary>
	/// Description of a vest-scan task with two views (VestScanRegistrationTask2V): optional
	/// rough alignments of the jaws (e.g. from a fixator calibration) and when the extra jaw ICP
	/// between the upper and the lower jaw runs.
	/// </summary>
	public class VestScanRegistrationTaskDesc2V : VestScanRegistrationTaskDesc
	{
		/// <summary>
		/// When the extra ICP between upper and lower jaw runs.
		/// </summary>
		public enum ExtraJawICPModeEnum
		{
			/// <summary>Never.</summary>
			Disable,
			/// <summary>After each registration of a jaw, to break ties between the jaws.</summary>
			BreakTies,
			/// <summary>After each registration of a jaw and when the task finishes.</summary>
			Both,
			/// <summary>Only when the task finishes.</summary>
			WhenFinished
		}

		/// <summary>Rough alignment of the lower jaw, or null.</summary>
		public Matrix4f LJRoughAlignment { get; set; }

		/// <summary>Rough alignment of the upper jaw, or null.</summary>
		public Matrix4f UJRoughAlignment { get; set; }

		/// <summary>Whether ICP refines the rough alignments right after preprocessing.</summary>
		public bool StartWithICP { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; } = true;

		/// <summary>Whether ICP refines the manual registration of the lower jaw.</summary>
		public bool LowerJawICP { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; } = true;

		/// <summary>Whether ICP refines the manual registration of the upper jaw.</summary>
		public bool UpperJawICP { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; } = true;

		public ExtraJawICPModeEnum ExtraJawICPMode { get; set; } = ExtraJawICPModeEnum.Disable;
	}
}
