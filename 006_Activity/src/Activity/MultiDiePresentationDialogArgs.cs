/*
 * Builds the arguments for a dialog that offers a 3D scan of a multi-die holder or a cancel, with
 * Scan preselected. Title, message, warning and teeth come from the caller. Scan height, texture,
 * binning and camera modes are taken from the parent measurement or the device and system
 * settings, and the texture mode is locked.
 */
using System;
using System.Collections.Generic;
using SO.ApplicationSettings;
using SO.Resources;
using ActivityControl.Actions;
using ScanModeling.Objects;
using Action = ActivityControl.Actions.Action;

namespace Activity
{
    internal sealed class MultiDiePresentationDialogArgs : ActionEventArgs
    {
        public MultiDiePresentationDialogArgs(String dialogTitle, String dialogMessage, List<int> teethIds, MultiDieHolder multiDieHolder, DentDefineMeasurement parentMeasurement, String warning)
        {
            var actions = new List<Action>()
            {
                new Action(m_resources.Scan,        ActionType.Scan3D,     true, false),
                new Action(m_resources.CancelButton,  ActionType.Cancel,  false, true)
            };
            Actions = actions;
            Title = dialogTitle;
            Message = dialogMessage;
            Warning = warning;
          
            Teeth = teethIds;
            SelectedActionType = ActionType.Scan3D;
            ActionContext = Context.PresentationScans;
            ScanTarget = Target.MultiDieHolder;
            MultiDieHolder = multiDieHolder;
            // The Z position is locked only when both hold: the OEM settings report IsAG and the
            // scanner has a motorized elevator.
            FixedScanZPosition = SO.ApplicationSettings.Oem.OemSettings.IsAG && SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator();
            // A motorized elevator moves to the configured MultiDieZ height; otherwise the parent
            // measurement's stored Z position is reused.
            ScanZPosition = SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator() ? new float?((float)Tools.SystemSettings.Instance.MultiDieZ) : parentMeasurement.ScanInfo.ScanZPosition;

            if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
            {
                ShowHDModeSelection = false;
            }
            // The texture mode is copied from the parent, hidden and fixed, so the multi-die scan
            // cannot differ from it.
            SelectedTextureScanMode = parentMeasurement.ScanInfo.TextureMode;
            ShowTextureScanMode = false;
            FixedTextureScanMode = true;

            SelectedBinningMode = parentMeasurement.ScanInfo.BinningMode;
            CameraMode = parentMeasurement.ScanInfo.CameraMode;
        }

        /// <summary>
        /// A static readonly field is initialized before any constructor runs, so the constructor
        /// can read it when building the actions.
        /// </summary>
        private static readonly ResourceManager m_resources = ResourceManager.Instance;
    }
}
