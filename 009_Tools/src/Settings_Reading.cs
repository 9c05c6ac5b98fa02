/*
 * Reads the UIFlags child of the UserInterface settings node into CutPerformanceHintAlreadyShown,
 * the element writeUserInterfaceUserSettings writes, and leaves the value unchanged when either
 * node is missing.
 */
using SO.Resources;
using System.Xml;

namespace Tools
{
	public partial class Settings
    {
        private void readUserInterfaceFlags(XmlNode interfaceSettingsNode)
        {
            if (interfaceSettingsNode == null)
                return;

            XmlNode uiFlags = SO_Text.SO_XML.SearchChildren(interfaceSettingsNode, "UIFlags");
            if (uiFlags == null)
                return;

            readBooleanSetting(uiFlags, "CutPerformanceHintAlreadyShown", ref m_cutPerformanceHintAlreadyShown);
        }
    }
}
