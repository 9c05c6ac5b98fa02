/*
 * Declares three enums: an on/off scan switch whose Description attributes carry display text, a
 * scan method choice, and a serializable set of scan states.
 */
using System;
using System.ComponentModel;

namespace Activity
{
	public enum HDScanMode
	{
		[Description("Disabled")]
		Disabled,

		[Description("Enabled")]
		Enabled
	}

	enum ScanMethod
	{
		Global,
		MultiDie,
		Articulation
	}

    [Serializable]
    public enum ScanState
    {
        /// <summary>
        /// Empty is pinned to zero, so a default ScanState value is Empty.
        /// </summary>
        Empty = 0,
        PrescanDone,
        GlobalScanDone,
        PresentationScanDone,
        Finished,
        Undefined,
        Aborted,
    }
}
