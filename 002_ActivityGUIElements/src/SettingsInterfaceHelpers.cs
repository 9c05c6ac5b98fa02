/*
 * Fills the settings dialog's language combo box and waiting-duration up-down control, and
 * switches session-wide trace logging on or off. The language list comes from GetComboBoxItems,
 * which yields one entry per supported culture and flags the culture to preselect. Switching
 * tracing off restores the log level read from the settings file rather than any earlier level.
 */
using System;
using System.Globalization;
using System.Linq;
using ActivityGUIElements.FlatGUI;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.Logging;
using SO_Text;
using Tools;
using DomainUpDown = System.Windows.Forms.DomainUpDown;
using Logger = SO.Logging.Logger;
using Settings = SO.ApplicationSettings.Properties.Settings;

namespace ActivityGUIElements
{
	class SettingsInterfaceHelpers
	{
		private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

		public static void populateLanguages(
			FlatComboBox comboBoxLanguage)
		{
			// The items are produced lazily, so the preselected culture is worked out when this
			// loop starts.
			foreach ((string displayName, bool isSelected) in GetComboBoxItems())
			{
				FlatImageButton thisButton = new FlatImageButton();
				Customization.Apply("SettingsDialogComboBoxItem", thisButton, displayName, string.Empty);
				comboBoxLanguage.Add(thisButton);
				if (isSelected)
				{
					comboBoxLanguage.SelectEntry(thisButton);
				}
			}
		}

		public static void populateWaitingDurationQualityDomainUpDown(
			DomainUpDown dropDownListToPopulate)
		{
			if (dropDownListToPopulate == null)
				return;

			// Read before Clear so that the same position can be reapplied to the new items.
			int formerIndex = dropDownListToPopulate.SelectedIndex;

			dropDownListToPopulate.Items.Clear();

			// Adds 11 values, 0 to 10, so each index equals its value: a former index of 4 still
			// shows 4.
			for (UInt16 i = 0; i <= 10; i++)
			{
				dropDownListToPopulate.Items.Add(i);
			}
			dropDownListToPopulate.SelectedIndex = formerIndex;
		}


		/** setTraceAllForLogging sets the
		* RuntimeSettings.Instance.LogLevelTraceAll value and respectively
		* executes all consequences.
		*/
		public static void setTraceAllForLogging(Boolean switchOn)
		{
			// Acts only on a change of state, so calling twice with true logs the message once.
			if (!RuntimeSettings.Instance.LogLevelTraceAll && switchOn)
			{
				RuntimeSettings.Instance.LogLevelTraceAll = true;
				Logger.GetLogger("Settings").Info(
					"Tracing all log messages from now on (current session)");
				Logger.LogLevel = LogLevel.Trace;
			}
			else if (RuntimeSettings.Instance.LogLevelTraceAll && !switchOn)
			{
				RuntimeSettings.Instance.LogLevelTraceAll = false;
				Logger.LogLevel = Logger.ReadLogLevelFromSystemSettingsFile(
					ResourceDirectories.PathToSettingsFile.Path);
			}
		}

		private static System.Collections.Generic.IEnumerable<(string DisplayName, bool IsSelected)> GetComboBoxItems()
		{
			// The first match wins: the saved language, then the installed UI culture, then its
			// parent culture, then the fallback culture, else the first supported culture.
			var selectedCult = s_resources.Settings.SupportedCultures
							.FirstOrDefault(Settings.Default.Language.Equals) ??
						s_resources.Settings.SupportedCultures
							.FirstOrDefault(CultureInfo.InstalledUICulture.Equals) ??
						s_resources.Settings.SupportedCultures
							.FirstOrDefault(CultureInfo.InstalledUICulture.Parent.Equals) ??
						s_resources.Settings.SupportedCultures
							.FirstOrDefault(s_resources.Settings.FallbackCulture.Equals) ??
						s_resources.Settings.SupportedCultures.First();

			foreach (var supportedCult in s_resources.Settings.SupportedCultures)
			{
				yield return (TextUtilities.FirstLetterToUpper(supportedCult.NativeName), supportedCult == selectedCult);
			}
		}
	}
}
