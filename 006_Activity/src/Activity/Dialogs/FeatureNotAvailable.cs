/*
 * Shows a modal OK-only box saying a feature is unavailable; featureName is inserted into both the
 * title and the message format strings.
 */
using System;
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class FeatureNotAvailable
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner, string featureName)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(String.Format(s_resources.FeatureNotAvailableTitle, featureName), String.Format(s_resources.FeatureNotAvailable, featureName))
                .ShowModal(owner);
        }
    }
}
