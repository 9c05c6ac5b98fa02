using System;
using System.Collections.Generic;
using ActivityControl.Actions;
using MelbeRix;
using RaltaTor;
using ScanModeling;
using SO.ScannerInfo;
using Tools;
using SO.ScannerInfo;

namespace ActivityControl.Actions
{
	/// <summary>
	/// This class holds all variables need for the communication
	/// (from Activity to Workflow)
	/// between Activity and Workflow.
	/// </summary>
	public class ActionEventArgs : EventArgs
	{
		#region variables

		public string Title;
		public string Message;
		public string Warning;
		public Context ActionContext;
		public List<Action> Actions;

		/// <summary>
		/// The selected action type to be returned to the Workflow.
		/// </summary>
		public ActionType SelectedActionType;

		/// <summary>
		/// Defines the action to be taken if a Yes/No action is asked.
		/// </summary>
		public ActionType PositiveAnswer;

		/// <summary>
		/// The target upper or lower jaw.
		/// </summary>
		public Target ScanTarget;

		/// <summary>
		/// List of all the teeth the current die contains.
		/// </summary>
		public List<int> Teeth;

		/// <summary>
		/// The z position to scan from.
		/// </summary>
		public float? ScanZPosition;

		/// <summary>
		/// If the activityControl should not allow to change the ScanZPosition.
		/// </summary>
		public bool FixedScanZPosition;

		/// <summary>
		/// Used when coloredPhase is about to be entered.
		/// </summary>
		public bool FixedTextureScanMode;

		/// <summary>
		/// If the tab of the current scan should be ignored.
		/// </summary>
		public bool IgnoreCurrentScanTab;

		/// <summary>
		/// A list of points and normals to be culled away.
		/// </summary>
		public List<Tuple<int, Vector3D, float>> RemoveAt;

		/// <summary>
		/// A list of points and normals to be kept.
		/// </summary>
		public List<Tuple<int, Vector3D, float>> KeepAt;

		/// <summary>
		/// Used when coloredPhase is about to be entered.
		/// </summary>
		public bool FixedHDModeSelection;

		/// <summary>
		/// Used when coloredPhase is about to be entered.
		/// </summary>
		public bool ShowHDModeSelection;

		/// <summary>
		/// Contains the binning mode which is preselected and should be retrieved after the user selected a mode.
		/// </summary>
		public CameraBinning SelectedBinningMode;

		/// <summary>
		/// Used when coloredPhase is about to be entered.
		/// </summary>
		public bool ShowTextureScanMode;

		/// <summary>
		/// Contains the texture scan mode which is preselected and should be retrieved after the user selected a mode.
		/// </summary>
		public TextureScanMode SelectedTextureScanMode;

		/// <summary>
		/// If activityControl should display the scan mode selection.
		/// </summary>
		public bool ShowCameraScanModeSelection;

		/// <summary>
		/// Contains the camera scan mode which is preselected and should be retrieved after the user selected a mode.
		/// </summary>
		public CameraScanMode CameraMode;

		/// <summary>
		/// Provides the option to show a toggle button to enable/disable the enhanced global scan.
		/// </summary>
		public bool ShowEnhancedGlobalScanStrategyToggle;

		/// <summary>
		/// Contains the information on whether the enhanced global scan strategy should be used or not.
		/// </summary>
		public bool UseEnhancedScanStrategy;

		/// <summary>
		/// If activityControl should display the presentation mode selection.
		/// </summary>
		public bool ShowPresentationModeSelection;

		/// <summary>
		/// Contains the presentation mode which is preselected and should be retrieved after the user selected a mode.
		/// </summary>
		public PresentationType PreSelectedPresentationMode;

		/// <summary>
		/// Contains a list of available presentation modes
		/// </summary>
		public List<PresentationType> availablePresentationTypes;

		/// <summary>
		/// If activityControl should display the Texture scan mode in the treeView
		/// </summary>
		public bool ShowScanModeSelection;

		/// <summary>
		/// If activityControl should enable the Texture scan mode in the treeView
		/// </summary>
		public bool EnableScanModeSelection;

		/// <summary>
		/// Contains a list of available scan modes
		/// </summary>
		public List<ScanModeTypes> AvailableScanModes;

		/// <summary>
		/// Contains the Texture scan mode which is preselected and should be retrieved after the user selected a mode.
		/// </summary>
		public ScanModeTypes PreselectedScanMode;

		/// <summary>
		/// The information which dies are currently aligned to each other.
		/// </summary>
		public ScanModeling.Objects.MultiDieHolder MultiDieHolder;

		/// <summary>
		/// Which live picture the tooth presentation dialog shows; null for none.
		/// </summary>
		public LiveViewType? LiveViewType;

		#endregion

		public ActionEventArgs()
		{
			Title = "";
			Message = "";
			// Warning starts as null while Title and Message start empty, so readers can tell "no
			// warning" apart from an empty text.
			Warning = null;
			Actions = new List<Action>();
			SelectedActionType = ActionType.Continue;
			ActionContext = Context.None;
			PositiveAnswer = ActionType.Ok;
			ScanTarget = Target.UpperJaw;
			Teeth = new List<int>();
			FixedScanZPosition = false;
			ShowTextureScanMode = false;
			FixedTextureScanMode = false;
			// None means the workflow supplied no scan height.
			ScanZPosition = null;
			IgnoreCurrentScanTab = false;
			RemoveAt = new List<Tuple<int, Vector3D, float>>();
			KeepAt = new List<Tuple<int, Vector3D, float>>();
			// This queries the live SensorInfo and Settings every time an instance is built,
			// including inside Clone.
			ShowHDModeSelection = SensorInfo.Current.isBinningAvailable();
			SelectedBinningMode = Settings.CameraBinningMode;
			FixedHDModeSelection = false;
			CameraMode = Settings.DefaultCameraScanMode;
			// The camera scan mode choice is shown only when the sensor reports two or more
			// cameras.
			ShowCameraScanModeSelection = SensorInfo.Current.getCameraInfo().Length >= 2; // has multiple cameras?
			ShowEnhancedGlobalScanStrategyToggle = false;
			UseEnhancedScanStrategy = false;
			ShowPresentationModeSelection = false;
			PreSelectedPresentationMode = PresentationType.UCS_DEFAULT;
			availablePresentationTypes = new List<PresentationType>();
			SelectedTextureScanMode = Settings.GetDefaultTextureScanMode();
			ShowScanModeSelection = false;
			EnableScanModeSelection = false;
			AvailableScanModes = new List<ScanModeTypes>();
			PreselectedScanMode = ScanModeTypes.None;
		}

		/// <summary>
		/// This is a partial deep copy. RemoveAt and KeepAt get fresh tuples with copied vectors,
		/// so culling edits on the clone do not reach the source. Actions, Teeth,
		/// availablePresentationTypes, AvailableScanModes and MultiDieHolder stay shared, so
		/// changing their contents affects both objects.
		/// </summary>
		public ActionEventArgs Clone()
		{
			// The default constructor runs first and re-reads sensor and settings defaults. The
			// assignments below then overwrite every one of those fields.
			ActionEventArgs args = new ActionEventArgs();
			args.Title = Title;
			args.Message = Message;
			args.Warning = Warning;
			args.ActionContext = ActionContext;
			args.Actions = Actions;
			args.SelectedActionType = SelectedActionType;
			args.PositiveAnswer = PositiveAnswer;
			args.ScanTarget = ScanTarget;
			args.Teeth = Teeth;
			args.ScanZPosition = ScanZPosition;
			args.FixedScanZPosition = FixedScanZPosition;
			args.ShowTextureScanMode = ShowTextureScanMode;
			args.FixedTextureScanMode = FixedTextureScanMode;
			args.IgnoreCurrentScanTab = IgnoreCurrentScanTab;
			args.RemoveAt = new List<Tuple<int, Vector3D, float>>();
			foreach (Tuple<int, Vector3D, float> t in RemoveAt)
			{
				args.RemoveAt.Add(new Tuple<int, Vector3D, float>(t.Item1, new Vector3D(t.Item2), t.Item3));
			}
			args.KeepAt = new List<Tuple<int, Vector3D, float>>();
			foreach (Tuple<int, Vector3D, float> t in KeepAt)
			{
				args.KeepAt.Add(new Tuple<int, Vector3D, float>(t.Item1, new Vector3D(t.Item2), t.Item3));
			}
			args.MultiDieHolder = MultiDieHolder;
			args.ShowHDModeSelection = ShowHDModeSelection;
			args.SelectedBinningMode = SelectedBinningMode;
			args.FixedHDModeSelection = FixedHDModeSelection;
			args.CameraMode = CameraMode;
			args.ShowCameraScanModeSelection = ShowCameraScanModeSelection;
			args.ShowEnhancedGlobalScanStrategyToggle = ShowEnhancedGlobalScanStrategyToggle;
			args.UseEnhancedScanStrategy = UseEnhancedScanStrategy;
			args.ShowPresentationModeSelection = ShowPresentationModeSelection;
			args.PreSelectedPresentationMode = PreSelectedPresentationMode;
			args.availablePresentationTypes = availablePresentationTypes;
			args.SelectedTextureScanMode = SelectedTextureScanMode;
			args.ShowScanModeSelection = ShowScanModeSelection;
			args.EnableScanModeSelection = EnableScanModeSelection;
			args.AvailableScanModes = AvailableScanModes;
			args.PreselectedScanMode = PreselectedScanMode;
			args.LiveViewType = LiveViewType;

            return args;
		}
	}
}
