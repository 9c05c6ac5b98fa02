/*
 * Finds measurement files older than a given number of days across a list of folders and deletes
 * them once the user agrees. DeleteOldScanData calls FindFilesToDelete to gather candidates. It
 * then shows, through GUIFactory, either an information box when nothing qualifies or a Yes/No
 * confirmation giving the count. Files are removed only after Yes.
 */
using ActivityControl.Actions;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
    internal sealed class ClearMeasurementsDialog
    {
        #region Methods
        /// <summary>
        /// Runs the whole flow modally on owner; numDays is used both for the search cutoff and in
        /// the shown message texts.
        /// </summary>
        public static void DeleteOldScanData(Form owner, int numDays, List<FolderPath> pathToFoldersWithMeasurements, string measurementFileExtension)
        {
            var filesToDelete = FindFilesToDelete(numDays, pathToFoldersWithMeasurements, measurementFileExtension);

            // With no old files, the user only gets an OK box and the method returns without
            // asking anything.
            if (filesToDelete.Count <= 0)
            {
                var actions = new List<Action>
                {
                    new Action(s_resources.OK_Button, ActionType.Ok, true, false)
                };
                var infoBox = GUIFactory.CreateSelectionBox(s_resources.ClearIntermediateScanDataDialogTitle,
                    string.Format(s_resources.NoIntermediateScanDataFoundInfo, numDays), actions);
                infoBox.ShowModal(owner);

                return;
            }

            var dialog = GUIFactory.CreateSelectionBox(s_resources.ClearIntermediateScanDataDialogTitle,
                string.Format(s_resources.IntermediateScanDataFilesDeleteConfirmation, filesToDelete.Count, numDays), new List<Action>
                {
                    new Action(s_resources.Yes, ActionType.Yes, true, false),
                    new Action(s_resources.NoButton, ActionType.Abort, false, true)
                });
            dialog.ShowModal(owner);

            // Only Yes deletes; choosing No leaves every file in place.
            if (dialog.SelectedAction == (int)ActionType.Yes)
            {
                foreach (string filePath in filesToDelete)
                {
                    // A file can vanish between the search and the user's answer, so existence is
                    // checked again right before each delete.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Collects matching files from each existing folder into one list, then keeps only those
        /// whose last write time is before the cutoff; folders that don't exist are skipped.
        /// </summary>
        private static List<string> FindFilesToDelete(int daysOld, List<FolderPath> pathToFoldersWithMeasurements, string measurementFileExtension)
        {
            int numDays = daysOld;
            List<string> completeList_MeasurementFiles = new List<string>();
            List<string> FilteredList_MeasurementFilesTooOld = new List<string>();

            foreach (var pathToFolderWithMeasurements in pathToFoldersWithMeasurements)
            {
                if (pathToFolderWithMeasurements.FolderExists())
                {
                    // The pattern is "*" plus the extension, so an extension of ".xyz" matches any
                    // file ending in it, in any case, at any depth.
                    completeList_MeasurementFiles.AddRange(pathToFolderWithMeasurements.FindAll("*" + measurementFileExtension, true));
                }
            }

            // The cutoff is now minus daysOld, so 30 means anything last written more than 30 days
            // ago; 0 makes the cutoff the current moment.
            var dateXDaysAgoForComparission = DateTime.Now.Subtract(TimeSpan.FromDays(numDays));
            if (completeList_MeasurementFiles != null)
            {
                foreach (string filePath in completeList_MeasurementFiles)
                {
                    // The comparison is strict: a file written exactly at the cutoff is kept, and
                    // one written a second earlier is listed for deletion.
                    if (File.GetLastWriteTime(filePath).CompareTo(dateXDaysAgoForComparission) < 0)
                    {
                        FilteredList_MeasurementFilesTooOld.Add(filePath);
                    }
                }
            }

            return FilteredList_MeasurementFilesTooOld;
        }

        public ActionType Show(Form owner)
        {
            m_dialog.ShowModal(owner);
            return (ActionType)m_dialog.SelectedAction;
        } 
        #endregion

        #region Attributes
        /// <summary> The dialog to display </summary>
        private readonly SelectActionBox m_dialog;
        /// <summary> Resource manager </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance; 
        #endregion
    }
}
