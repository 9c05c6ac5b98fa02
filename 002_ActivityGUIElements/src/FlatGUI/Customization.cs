/*
 * Reads per-control appearance and layout settings from the current theme's XML document and
 * assigns them to WinForms controls, custom flat controls and configuration objects.
 * LoadCustomGuiSettings picks the theme, and it must run first, because the Apply overloads and
 * the lookups they call read CurrentTheme.GuiXmlDocument. Each Apply overload casts its argument
 * to a broader type to reuse that type's overload, then sets its own properties through typed
 * getters that return a supplied default when the key is absent. The getters find a setting under
 * the control's element, follow CopyFrom links into other elements, and for colors, enums and
 * integers also follow nodes marked type="reference". Multi-part values are split on semicolons,
 * and private writers build strings in the same formats for the document that
 * SaveCustomGuiSettings writes to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// Holds only static state, so one theme collection and one current theme are shared by every
    /// form and control in the process.
    /// </summary>
    public static class Customization
    {
        /// <summary>
        /// Runs once, before any member of this class is first used; the return value of the call
        /// is discarded.
        /// </summary>
        static Customization()
        {
            GUIUtils.isInDesigner();
        }

        /// <summary>
        /// Separates the parts of multi-part values, e.g. "10;20" for a point or size and
        /// "255;10;20;30" for a color; the Write methods join with the same character so their
        /// output splits back the same way.
        /// </summary>
        private static readonly string ourDelimiter = ";";

        /// <summary>
        /// Built on the first LoadCustomGuiSettings call and then kept for the life of the process;
        /// only this class can replace it.
        /// </summary>
        public static Themes AvailableThemes { get; private set; }
        /// <summary>
        /// Public and settable from outside; the Apply overloads and most getters dereference it
        /// without a null check, so it has to hold a theme before any of them is called.
        /// </summary>
        public static Theme CurrentTheme { get; set; }

        /// <summary>
        /// Selects the theme named themeName and returns the name of the theme actually chosen,
        /// which is the default theme's name when the requested one is not found. The theme
        /// collection is created lazily on the first call.
        /// </summary>
        public static string LoadCustomGuiSettings(BelvoVex.FolderPath resourceDir,
            string themeName)
        {
            // Only the first call reaches this block; on later calls resourceDir is not used, so
            // every call works against the collection built from the first folder.
            if (AvailableThemes is null)
            {
                var OldResourceDir = resourceDir;
                // The themes subfolder name is appended to the folder's Path string as is, without
                // a separator inserted by this code.
                var newPath = OldResourceDir.Path + Tools.ResourceDirectories.GetResourcesSubFolder(Tools.ResourceDirectories.ImageSourceDirectory.Themes);
                AvailableThemes = new Themes(new BelvoVex.FolderPath(newPath));
            }
                 

            CurrentTheme = AvailableThemes.Find(themeName);
            // A theme name that the collection does not find ends here and falls back to the theme
            // found under "Default".
            if (CurrentTheme == null)
            {
                //theme not found; revert to default theme
                CurrentTheme = AvailableThemes.Find("Default");
            }
            // Example: LoadCustomGuiSettings(dir, "Dark") with no theme named "Dark" returns the
            // Name of the "Default" theme, so callers can store the returned value rather than
            // their request.
            return CurrentTheme.Name;

        }

        /// <summary>
        /// Writes the whole in-memory document of the current theme. "CustomGUI.config" is
        /// concatenated directly onto Path, so unless Path ends with a separator the file name is
        /// joined to the last folder name.
        /// </summary>
        public static void SaveCustomGuiSettings(BelvoVex.FolderPath pathToConfiguration)
        {
            //Save the stuff back into the Document
            CurrentTheme.GuiXmlDocument.Save(pathToConfiguration.Path + "CustomGUI.config");
        }

        /// <summary>
        /// Finds the child element key of baseNode, following inheritance: when baseNode lacks key,
        /// each CopyFrom child names another node (an XPath relative to the document element) whose
        /// settings, and in turn its own CopyFrom links, are searched. Returns null when no node in
        /// the chain has the key.
        /// </summary>
        private static System.Xml.XmlNode withExtendedCustomization(System.Xml.XmlDocument doc,
            System.Xml.XmlNode baseNode,
            string key)
        {
            // Also the stop condition for the recursion below: a lookup that finds no base node
            // yields null rather than an exception.
            if (baseNode == null) return null;//key does not exist here
            // A key defined directly on the node always wins over any inherited one.
            if (baseNode.SelectSingleNode(key) != null) return baseNode.SelectSingleNode(key);
            System.Xml.XmlNodeList nodesToCopyFrom = baseNode.SelectNodes("CopyFrom");

            // Walks the CopyFrom entries from last to first, so later entries take priority.
            // Example: a node with CopyFrom A then CopyFrom B that lacks BackColor is answered
            // from B (or B's own CopyFrom chain) if any of them has BackColor, and only otherwise
            // from A.
            for (int i = (nodesToCopyFrom.Count - 1); i >= 0; i--)
            {
                // A CopyFrom that names a missing node throws, but only once the search reaches
                // it; an earlier-listed broken link is never checked if a later entry already
                // supplied the key.
                if (doc.DocumentElement.SelectSingleNode(nodesToCopyFrom[i].InnerText) == null)
                    throw new System.IO.FileFormatException(
                        string.Format("CustomGUI: Element '{0}' referenced by '{1}' doesn't exist.",
                        nodesToCopyFrom[i].InnerText, baseNode.Name));

                // Depth-first: the whole chain behind this CopyFrom is searched before the next
                // earlier entry is tried.
                var withPartnerNode = withExtendedCustomization(doc, doc.DocumentElement.SelectSingleNode(nodesToCopyFrom[i].InnerText), key);
                if (withPartnerNode != null) return withPartnerNode;

            }
            // No entry in the chain had the key; callers treat null as "not configured" and use
            // their default.
            return null;
        }



        /// <summary>
        /// Applies the values defined in the applications CustomGUI.config file
        /// to the Numerous Presentation Elements Controlling the Look
        /// of the GUI. Identifies the relevant fields such as Color or Size
        /// by the property Name of the UIControl.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="control"></param>
        public static void Apply(String name, System.Windows.Forms.Control control)
        {
            // Assigning the name first makes the control carry the key it was themed under; the
            // single-argument overloads pass control.Name, so for them this changes nothing.
            control.Name = name;
            // Every getter here returns the value passed as default when the theme has no such
            // key, so an absent key leaves the property at its current value.
            control.Location = GetPoint(name, "Location", control.Location);
            control.Anchor = GetAnchor(name, control.Anchor);
            control.BackColor = GetColorOrDefault(name, "BackColor", control.BackColor);
            control.ForeColor = GetColorOrDefault(name, "ForeColor", control.ForeColor);
            control.Margin = GetMargin(name, control.Margin);
            control.Dock = GetEnum(name, "Dock", control.Dock);
            control.Padding = GetPadding(name, control.Padding);
            control.Font = GetFont(name, "Font", control.Font);
            control.MinimumSize = GetSize(name, "MinimumSize", control.MinimumSize);
            control.MaximumSize = GetSize(name, "MaximumSize", control.MaximumSize);
            control.AutoSize = GetBoolean(name, "AutoSize", control.AutoSize);
            // Size is applied before Width and Height, so those two keys override one component of
            // it. Example: Size "200;50" with Height "30" ends as 200 by 30; with neither Width
            // nor Height present the control stays 200 by 50.
            control.Size = GetSize(name, control.Size);
            control.Width = GetInteger(name, "Width", control.Width);
            control.Height = GetInteger(name, "Height", control.Height);
        }
        public static void Apply(System.Windows.Forms.Control control)
        {
            // Keys the lookup on the control's current Name; a control whose Name is empty gets no
            // settings, because GetChildNodeNoThrow returns null for an empty node name.
            Apply(control.Name, control);
        }
        public static void Apply(String name, System.Windows.Forms.Panel panel)
        {
            // The cast makes the compiler pick the Control overload; without it the call would
            // bind to this same Panel overload and never return.
            Apply(name, (System.Windows.Forms.Control)panel);

            // AutoSizeMode and AutoScroll exist only on Panel, so they are read after the generic
            // control pass.
            panel.AutoSizeMode = GetEnum(name, "AutoSizeMode", panel.AutoSizeMode);
            panel.AutoScroll = GetBoolean(name, "AutoScroll", panel.AutoScroll);
        }
        public static void Apply(System.Windows.Forms.Panel panel)
        {
            Apply(panel.Name, panel);
        }
        /// <summary>
        /// Themes a FlatPanel in passes: general control, panel, borders and back color, layout,
        /// then the panel's own header and placement keys. The Panel overload itself runs the
        /// Control overload again, so the general keys are read twice with the same result.
        /// </summary>
        public static void Apply(String name, FlatPanel panel)
        {
            Apply(name, (System.Windows.Forms.Control)panel);
            Apply(name, (System.Windows.Forms.Panel)panel);
            Apply(name, (IRoundRenderable)panel);
            // The layout overload only writes properties whose keys exist, so panels without
            // layout keys keep their layout settings.
            Apply(name, (FlatGUI.Layout.ILayoutableControl)panel);
            panel.HeaderColor = GetColorOrDefault(name, "HeaderColor", panel.HeaderColor);
            panel.FilledHeaderHeight = GetInteger(name, "FilledHeaderHeight", panel.FilledHeaderHeight);

            panel.AutoSizeMode = GetEnum(name, "AutoSizeMode", panel.AutoSizeMode);
            panel.LayoutingIgnoresChildrenVisibility = GetBoolean(name, "LayoutingIgnoresChildrenVisibility", panel.LayoutingIgnoresChildrenVisibility);
            panel.AutoPlaceItems = GetBoolean(name, "AutoPlaceItems", panel.AutoPlaceItems);
            // AutoPlaceFirstItem uses the same "x;y" format as Location.
            panel.AutoPlaceFirstItem = GetPoint(name, "AutoPlaceFirstItem", panel.AutoPlaceFirstItem);
        }
        public static void Apply(String name, FlatVerticalScrollbar scrollbar)
        {
            // A scrollbar is first themed as a FlatPanel under the same name.
            Apply(name, (FlatPanel)scrollbar);
            // The default is White, not the thumb's current color, so a theme without ThumbColor
            // sets the thumb to white on every call.
            scrollbar.Thumb.BackColor = GetColorOrDefault(name, "ThumbColor", System.Drawing.Color.White);
        }
        public static void Apply(FlatPanel panel)
        {
            Apply(panel.Name, panel);
        }
        public static void Apply(FlatButtonSlidePanel panel)
        {
            // No slide-panel specific keys exist; the cast only steers the call to the FlatPanel
            // overload.
            Apply(panel.Name, (FlatPanel)panel);
        }

        /// <summary>
        /// Reads the tab settings under the tab control's own Name; the tab pages of type T are not
        /// themed by this method.
        /// </summary>
        public static void Apply<T>(FlatTabControl<T> tabControl)
            where T : System.Windows.Forms.Control, ISignalingSelected
        {
            Apply(tabControl.Name, (System.Windows.Forms.Control)tabControl);
            tabControl.TabsHeight = GetInteger(tabControl.Name, "TabsHeight", tabControl.TabsHeight);
            tabControl.SeparationBorderSize = GetInteger(
                tabControl.Name, "SeparationBorderSize", tabControl.SeparationBorderSize);
            tabControl.SeparationBorderColor = GetColorOrDefault(
                tabControl.Name, "SeparationBorderColor", tabControl.SeparationBorderColor);
        }

        /// <summary>
        /// Copies layout settings onto a layoutable object. LayoutClassName is always reassigned
        /// (unchanged when absent); every other property is written only when HasKey finds its key,
        /// including keys inherited through CopyFrom.
        /// </summary>
        public static void Apply(String name, ActivityGUIElements.FlatGUI.Layout.ILayoutableControl layoutable)
        {
            layoutable.LayoutClassName = GetString(name, "LayoutClassName", layoutable.LayoutClassName);
            // HasKey also sees a key whose value is a reference node; GetEnum then follows the
            // reference to its target.
            if (HasKey(name, "EquidistantLayoutDirection")) layoutable.EqudistantLayoutDirection
                    = GetEnum(name, "EquidistantLayoutDirection", layoutable.EqudistantLayoutDirection);
            if (HasKey(name, "EquidistantLayoutCentering")) layoutable.EqudistantLayoutCentering
                    = GetEnum(name, "EquidistantLayoutCentering", layoutable.EqudistantLayoutCentering);
            if (HasKey(name, "FlowDirection"))
                layoutable.FlowDirection = GetEnum(name, "FlowDirection", layoutable.FlowDirection);
            if (HasKey(name, "FixedFlowDirection")) layoutable.FixedFlowDirection
                    = GetEnum(name, "FixedFlowDirection", layoutable.FixedFlowDirection);
            // Row and column counts are plain integers read by GetInteger, which also follows
            // reference nodes.
            if (HasKey(name, "TableLayoutRowCount"))
                layoutable.TableLayoutRowCount = GetInteger(name, "TableLayoutRowCount", layoutable.TableLayoutRowCount);
            if (HasKey(name, "TableLayoutColumnCount"))
                layoutable.TableLayoutColumnCount = GetInteger(name, "TableLayoutColumnCount", layoutable.TableLayoutColumnCount);
        }

        /// <summary>
        /// Themes a PictureBox with the control keys, SizeMode, and an optional ImageName.
        /// </summary>
        public static void Apply(String name, System.Windows.Forms.PictureBox picBox)
        {
            Apply(name, (System.Windows.Forms.Control)picBox);

            picBox.SizeMode = GetEnum(name, "SizeMode", picBox.SizeMode);

            // GetImage returns null both when ImageName is absent and when the named file is
            // missing, and in both cases the current image is kept.
            var loadImage = GetImage(name);
            if (loadImage != null)
                picBox.Image = loadImage;
        }
        public static void Apply(System.Windows.Forms.PictureBox picBox)
        {
            Apply(picBox.Name, picBox);
        }

        public static void Apply(String name, FlatLabel label)
        {
            // Passes the label's current text so that theming does not change what it shows.
            Apply(name, label, label.Text);
        }

        /// <summary>
        /// Themes a label and sets its text. Font is read again after the Control pass with the
        /// same key, and the colors for the disabled text state are derived after ForeColor has
        /// been themed.
        /// </summary>
        public static void Apply(String name, FlatLabel label, string text)
        {
            Apply(name, (System.Windows.Forms.Control)label);
            // Alignment comes from the TextAlignment key; a present but unrecognised value yields
            // MiddleCenter rather than the current alignment.
            label.TextAlign = GetAlignment(name, "TextAlignment", label.TextAlign);
            label.Font = Customization.GetFont(name, "Font", label.Font);

            label.Text = text;
            //Functionality for FlatToggleTextLabels
            label.TextColorNormal = Customization.GetColorOrDefault(name, "ForeColor", label.ForeColor);
            // Defaults to label.ForeColor, which the Control pass already set from the ForeColor
            // key, so a theme without TextColorDisabled shows disabled text in the normal fore
            // color.
            label.TextColorDisabled = Customization.GetColorOrDefault(name, "TextColorDisabled", label.ForeColor);
        }
        
        public static void Apply(FlatLabel label, string text)
        {
            Apply(label.Name, label, text);
        }

        /// <summary>
        /// Themes a text input box and sets its text; the four border keys carry separate sizes and
        /// colors for the normal and focused states.
        /// </summary>
        public static void Apply(String name, FlatTextInputBox textBox, string text)
        {
            Apply(name, (System.Windows.Forms.Control)textBox);
            Apply(name, (IRoundRenderable)textBox);

            textBox.Text = text;

            // Border sizes need at least four numbers; fewer keep the current sizes, as
            // GetBorderSizes shows.
            textBox.NormalBorderSizes = GetBorderSizes(name, "NormalBorderSizes", textBox.NormalBorderSizes);
            textBox.NormalBorderColor = GetColorOrDefault(name, "NormalBorderColor", textBox.NormalBorderColor);
            textBox.FocusedBorderSizes = GetBorderSizes(name, "FocusedBorderSizes", textBox.FocusedBorderSizes);
            textBox.FocusedBorderColor = GetColorOrDefault(name, "FocusedBorderColor", textBox.FocusedBorderColor);
        }
        public static void Apply(FlatTextInputBox textBox, string text)
        {
            Apply(textBox.Name, textBox, text);
        }

        /// <summary>
        /// Themes a tool menu in passes for control, borders, layout and popup settings, then its
        /// own anchor and offset-type keys.
        /// </summary>
        public static void Apply(String name, FlatToolMenu toolMenu)
        {
            Apply(name, (System.Windows.Forms.Control)toolMenu);
            Apply(name, (IRoundRenderable)toolMenu);
            Apply(name, (FlatGUI.Layout.ILayoutableControl)toolMenu);
            Apply(name, (IPopupMenu)toolMenu);

            toolMenu.LocationAnchor = GetEnum(name, "LocationAnchor", toolMenu.LocationAnchor);
            // LocationOffsetType is parsed by GetEnum, so the value is matched case-insensitively.
            toolMenu.LocationOffsetType = GetEnum(name, "LocationOffsetType", toolMenu.LocationOffsetType);
        }
        public static void Apply(FlatGUI.FlatToolMenu toolMenu)
        {
            Apply(toolMenu.Name, toolMenu);
        }

        /// <summary>
        /// A combo box menu gets the same passes as a tool menu except layout and the menu's own
        /// anchor keys.
        /// </summary>
        public static void Apply(String name, FlatComboBoxMenu comboBoxMenu)
        {
            Apply(name, (System.Windows.Forms.Control)comboBoxMenu);
            Apply(name, (IRoundRenderable)comboBoxMenu);
            Apply(name, (IPopupMenu)comboBoxMenu);

        }
        public static void Apply(FlatGUI.FlatComboBoxMenu comboBoxMenu)
        {
            Apply(comboBoxMenu.Name, comboBoxMenu);
        }

        /// <summary>
        /// Sets the popup placement settings shared by tool and combo box menus; LocationOffset
        /// uses the "x;y" point format.
        /// </summary>
        public static void Apply(String name, IPopupMenu popupMenu)
        {
            popupMenu.LocationOffset = GetPoint(name, "LocationOffset", popupMenu.LocationOffset);
            popupMenu.LocationAnchor = GetEnum(name, "LocationAnchor", popupMenu.LocationAnchor);
            popupMenu.ExplicitHide = GetBoolean(name, "ExplicitHide", popupMenu.ExplicitHide);
        }
        /// <summary>
        /// Themes an image button. The FlatButton pass runs first, including its UpdateColors call,
        /// so the icon and indicator settings below are assigned after the colors were updated.
        /// </summary>
        public static void Apply(String name, FlatImageButton button, string text, string toolTipText)
        {
            Apply(name, (FlatButton)button, text, toolTipText);

            // IconFileName is resolved inside the theme's Buttons folder; without the key the
            // current icon path stays.
            button.PathToIcon = GetIconFilename(name, button.PathToIcon);
            button.IconLocation = GetIconLocation(name, button.IconLocation);
            button.IconRecoloring = GetBoolean(name, "IconRecoloring", button.IconRecoloring);
            // The tolerance is an unsigned integer; a negative value fails to convert and throws.
            button.IconRecoloringTolerance = GetIconRecoloringTolerance(name, button.IconRecoloringTolerance);
            button.DarkenStrength = GetInteger(name, "DarkenStrength", button.DarkenStrength);
            button.SurroundingCircleColor = GetColorOrDefault(name, "SurroundingCircleColor", button.SurroundingCircleColor);
            button.SurroundingCircleFillColorMouseOver = GetColorOrDefault(name, "SurroundingCircleFillColorMouseOver", button.SurroundingCircleFillColorMouseOver);
            button.SurroundingCircleFillColorMouseDown = GetColorOrDefault(name, "SurroundingCircleFillColorMouseDown", button.SurroundingCircleFillColorMouseDown);
            // Combined with OR, so the theme can add effect flags but never clears flags already
            // set on the button.
            button.Effects = button.Effects | GetButtonEffects(name, button.Effects);
            // IconResize is a boolean key; true adds the flag, false or absent leaves the flags as
            // they were.
            button.Effects = button.Effects | (GetBoolean(name, "IconResize", false) ? Effects.IconResize : Effects.None);
            // A malformed IconColorToBeReplaced value is tolerated only while IconRecoloring,
            // resolved a few lines above, is false; with recoloring on, the error is rethrown.
            // IconRecoloring therefore has to be assigned before this block.
            try
            {
                button.IconColorToBeReplaced = Customization.GetColorOrDefault(name, "IconColorToBeReplaced", button.IconColorToBeReplaced);
            }
            catch (Exception)
            {
                if (button.IconRecoloring)
                    throw;
            }
            // Same rule for IconSizeToBe: a malformed size is ignored unless the Effects flags set
            // above include IconResize.
            try
            {
                button.IconSizeToBe = GetSize(name, "IconSizeToBe", button.IconSizeToBe);
            }
            catch (Exception)
            {
                if (button.Effects.HasFlag(Effects.IconResize))
                    throw;
            }
            //Functionality for FlatToggleImageButtons
            button.IndicatorSize = GetInteger(name, "IndicatorSize", button.IndicatorSize);
            // The indicator color and offset are read for every image button; direction and
            // location are enum names parsed case-insensitively.
            button.IndicatorColor = GetColorOrDefault(name, "IndicatorColor", button.IndicatorColor);
            button.IndicatorOffset = GetPoint(name, "IndicatorOffset", button.IndicatorOffset);
            button.IndicatorDirection = GetEnum(name, "IndicatorDirection", button.IndicatorDirection);
            button.IndicatorLocation = GetEnum(name, "IndicatorLocation", button.IndicatorLocation);

        }
        /// <summary>
        /// The two strings are passed on by position as the text and the tooltip text of the
        /// four-argument overload.
        /// </summary>
        public static void Apply(FlatGUI.FlatImageButton button, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(button.Name, button, unselectedToolTipText, selectedToolTipText);
        }
        /// <summary>
        /// Overload resolution picks the FlatComboBox overload below because the argument is
        /// statically a FlatComboBox.
        /// </summary>
        public static void Apply(FlatGUI.FlatComboBox button, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(button.Name, button, unselectedToolTipText, selectedToolTipText);
        }
        public static void Apply(String name, FlatGUI.FlatComboBox button, string unselectedToolTipText, string selectedToolTipText)
        {
            // The cast sends the call to the image-button overload instead of this one; BoxStyle
            // is the only combo box specific key.
            Apply(name, (FlatImageButton)button, unselectedToolTipText, selectedToolTipText);

            button.BoxStyle = GetEnum(name, "BoxStyle", button.BoxStyle);
        }

        /// <summary>
        /// Themes a toggle image button: the image-button pass gets empty text and tooltip, then
        /// the two tooltip strings are stored for the unselected and selected states.
        /// </summary>
        public static void Apply(String name, FlatGUI.FlatToggleImageButton button, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(name, (FlatGUI.FlatImageButton)button, System.String.Empty, System.String.Empty);
            // Both state images are looked up in the Buttons folder, like IconFileName; absent
            // keys keep the current paths.
            button.SelectedImagePath = GetButtonIconFilename(name, "SelectedImagePath", button.SelectedImagePath);
            button.UnselectedImagePath = GetButtonIconFilename(name, "UnselectedImagePath", button.UnselectedImagePath);
            button.UnselectedToolTipText = unselectedToolTipText;
            button.SelectedToolTipText = selectedToolTipText;
        }

        public static void Apply(FlatGUI.FlatToggleImageButton button, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(button.Name, button, unselectedToolTipText, selectedToolTipText);
        }

        /// <summary>
        /// Base theming for every flat button, reused by the image, toggle, radio, check box, combo
        /// box and slide button overloads. The caller's text and tooltip are set directly;
        /// everything else comes from the theme.
        /// </summary>
        public static void Apply(String name, FlatGUI.FlatButton button,
            string text, string toolTipText)
        {
            Apply(name, (System.Windows.Forms.Control)button);
            Apply(name, (IRoundRenderable)button);

            // OR again: behavior flags from the theme are added to the existing ones and cannot
            // remove any.
            button.Behavior = button.Behavior | GetButtonBehavior(name, button.Behavior);
            button.DrawingsColorNormal = GetColorOrDefault(name, "DrawingsColorNormal", button.DrawingsColorNormal);
            button.BackColorNormal = GetColorOrDefault(name, "BackColorNormal", button.BackColorNormal);
            button.TextColorNormal = GetColorOrDefault(name, "TextColorNormal", button.TextColorNormal);

            button.ButtonText = text;
            button.ToolTipText = toolTipText;
            button.TextPadding = GetTextPadding(name, button.TextPadding);
            button.TextAlignment = GetAlignment(name, "TextAlignment", button.TextAlignment);
            button.IsToggleButton = GetBoolean(name, "ToggleButton", button.IsToggleButton);
            // Font and MinimumSize repeat keys that the Control pass already read; they are
            // assigned again after the text settings.
            button.Font = GetFont(name, "Font", button.Font);
            button.MinimumSize = GetSize(name, "MinimumSize", button.MinimumSize);

            button.FlatAppearance.BorderColor = GetColorOrDefault(name, "BorderColor", button.FlatAppearance.BorderColor);
            // GetColor yields null when the key is absent or empty, so the disabled border color
            // is only assigned when configured.
            var borderColorDisabled = GetColor(name, "BorderColorDisabled");
            if (borderColorDisabled != null)
                button.BorderColorDisabled = borderColorDisabled;

            // The default here is DrawingsColorNormal, already themed above, so a theme without
            // DrawingsColorMouseOver makes the hover drawing color equal to the normal one; the
            // other state colors keep their current values when absent.
            button.DrawingsColorMouseOver = GetColorOrDefault(name, "DrawingsColorMouseOver", button.DrawingsColorNormal);
            button.DrawingsColorMouseDown = GetColorOrDefault(name, "DrawingsColorMouseDown", button.DrawingsColorMouseDown);
            button.DrawingsColorToggled = GetColorOrDefault(name, "DrawingsColorToggled", button.DrawingsColorToggled);
            button.DrawingsColorDisabled = GetColorOrDefault(name, "DrawingsColorDisabled", button.DrawingsColorDisabled);
            button.BackColorMouseOver = GetColorOrDefault(name, "BackColorMouseOver", button.BackColorMouseOver);
            button.BackColorMouseDown = GetColorOrDefault(name, "BackColorMouseDown", button.BackColorMouseDown);
            button.BackColorToggled = GetColorOrDefault(name, "BackColorToggled", button.BackColorToggled);
            button.BackColorDisabled = GetColorOrDefault(name, "BackColorDisabled", button.BackColorDisabled);
            button.TextColorMouseOver = GetColorOrDefault(name, "TextColorMouseOver", button.TextColorMouseOver);
            button.TextColorMouseDown = GetColorOrDefault(name, "TextColorMouseDown", button.TextColorMouseDown);
            button.TextColorToggled = GetColorOrDefault(name, "TextColorToggled", button.TextColorToggled);
            button.TextColorDisabled = GetColorOrDefault(name, "TextColorDisabled", button.TextColorDisabled);

            // Runs once, after every color property has been assigned.
            button.UpdateColors();


        }

        /// <summary>
        /// Themes a slide button: the FlatButton pass first, then the parallelogram, direction mark
        /// and side colors.
        /// </summary>
        public static void Apply(String name, FlatButtonSlideButton button,
            string text, string toolTipText)
        {
            Apply(name, (FlatButton)button, text, toolTipText);

            button.PartialParallelogramSize = GetSize(name, "PartialParallelogramSize", button.PartialParallelogramSize);
            button.DirectionMarkSize = GetSize(name, "DirectionMarkSize", button.DirectionMarkSize);
            button.ParalleloGramColor = GetColorOrDefault(name, "ParalleloGramColor", button.ParalleloGramColor);
            button.SideBorderColor = GetColorOrDefault(name, "SideBorderColor", button.SideBorderColor);
            button.ButtonBackColor = GetColorOrDefault(name, "ButtonBackColor", button.ButtonBackColor);
        }

        /// <summary>
        /// Themes a track bar without the Control pass, so location, size and font are not read for
        /// it.
        /// </summary>
        public static void Apply(String name, FlatTrackBar trackBar)
        {
            // The default is a fixed 12, not the current handle size, so an absent key resets the
            // handle to 12.
            trackBar.HandleSize = GetInteger(name, "HandleSize", 12);
            trackBar.HandleColor = GetColorOrDefault(name, "HandleColor", trackBar.HandleColor);
            trackBar.HandleColorMouseOver = GetColorOrDefault(name, "HandleColorMouseOver", trackBar.HandleColorMouseOver);
            trackBar.BarColor = GetColorOrDefault(name, "BarColor", trackBar.BarColor);
            trackBar.BackColor = GetColorOrDefault(name, "BackColor", trackBar.BackColor);
        }
        public static void Apply(FlatGUI.FlatButtonSlideButton button, string text, string toolTipText)
        {
            Apply(button.Name, button, text, toolTipText);
        }
        public static void Apply(FlatGUI.FlatButton button, string text, string toolTipText)
        {
            Apply(button.Name, button, text, toolTipText);
        }

        /// <summary>
        /// Border settings shared by bordered controls; Borders is an enum parsed
        /// case-insensitively, and BorderSizes needs four numbers.
        /// </summary>
        public static void Apply(String name, IBordered bordered)
        {
            bordered.Borders = GetEnum(name, "Borders", bordered.Borders);
            bordered.BorderColor = GetColorOrDefault(name, "BorderColor", bordered.BorderColor);
            bordered.BorderSizes = GetBorderSizes(name, "BorderSizes", bordered.BorderSizes);
        }
        /// <summary>
        /// Round-renderable controls get their border keys first, then BackColor.
        /// </summary>
        public static void Apply(String name, IRoundRenderable renderable)
        {
            Apply(name, (IBordered)renderable);
            renderable.BackColor = GetColorOrDefault(name, "BackColor", renderable.BackColor);
        }
        /// <summary>
        /// Themes a radio button as an image button first; FillCircleColor defaults to the drawing
        /// color that the button pass just themed, not to the current fill.
        /// </summary>
        public static void Apply(String name, FlatGUI.FlatRadioButton radioButton, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(name, (FlatImageButton)radioButton, unselectedToolTipText, selectedToolTipText);

            radioButton.TextAlign = GetAlignment(name, "TextAlignment", radioButton.TextAlign);
            radioButton.Type = GetEnum(name, "Type", radioButton.Type);
            radioButton.FillCircleColor = GetColorOrDefault(name, "FillCircleColor", radioButton.DrawingsColorNormal);
            // CircleBorderWidth is a float read with "." as decimal separator, e.g. "1.5".
            radioButton.CircleBorderWidth = GetFloat(name, "CircleBorderWidth", radioButton.CircleBorderWidth);
        }
        /// <summary>
        /// Themes a check box as an image button first, then its check box colors.
        /// </summary>
        public static void Apply(String name, FlatCheckBox checkBoxButton, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(name, (FlatImageButton)checkBoxButton, unselectedToolTipText, selectedToolTipText);

            checkBoxButton.CheckBoxColor = GetColorOrDefault(name, "CheckBoxColor", checkBoxButton.CheckBoxColor);
            checkBoxButton.CheckBoxBackColorToggled = GetColorOrDefault(name, "CheckBoxBackColorToggled", checkBoxButton.CheckBoxBackColorToggled);
            // ForeColor is reapplied after the image-button pass from the same key.
            checkBoxButton.ForeColor = GetColorOrDefault(name, "ForeColor", checkBoxButton.ForeColor);
        }
        
        /// <summary>
        /// Applies a template to a button that shows only a caption.
        /// </summary>
        public static void Apply(String name, FlatImageButton button, string text)
        {
            // The tooltip is empty; the call binds to the four-argument FlatImageButton overload.
            Apply(name, button, text, string.Empty);
        }
        public static void Apply(String name, FlatRadioButton radioButton, string text)
        {
            // Binds to the four-argument FlatRadioButton overload because radioButton is
            // statically a FlatRadioButton; the check box and combo box helpers below work the
            // same way.
            Apply(name, radioButton, text, string.Empty);
        }
        public static void Apply(String name, FlatCheckBox checkBox, string text)
        {
            Apply(name, checkBox, text, string.Empty);
        }
        public static void Apply(String name, FlatComboBox comboBox, string text)
        {
            Apply(name, comboBox, text, string.Empty);
        }

        public static void Apply(FlatGUI.FlatRadioButton radioButton, string unselectedToolTipText, string selectedToolTipText)
        {
            Apply(radioButton.Name, radioButton, unselectedToolTipText, selectedToolTipText);
        }

        /// <summary>
        /// Themes a progress bar without the Control pass: after the border keys it reads position,
        /// anchor, dock, size, colors, padding, alignment and font itself.
        /// </summary>
        public static void Apply(String name, FlatGUI.FlatProgressBar flatProgress)
        {
            Apply(name, (IBordered)flatProgress);
            flatProgress.Location = GetPoint(name, "Location", flatProgress.Location);
            flatProgress.Anchor = GetAnchor(name, flatProgress.Anchor);
            flatProgress.Dock = GetEnum(name, "Dock", flatProgress.Dock);
            flatProgress.Size = GetSize(name, flatProgress.Size);
            flatProgress.TextColor = GetColorOrDefault(name, "TextColor", flatProgress.TextColor);
            flatProgress.ProgressColor = GetColorOrDefault(name, "ProgressColor", flatProgress.ProgressColor);
            flatProgress.BackColor = GetColorOrDefault(name, "BackColor", flatProgress.BackColor);
            flatProgress.BorderColor = GetColorOrDefault(name, "BorderColor", flatProgress.BorderColor);
            flatProgress.Padding = GetPadding(name, flatProgress.Padding);
            flatProgress.TextAlign = GetAlignment(name, "TextAlignment", flatProgress.TextAlign);
            flatProgress.Font = GetFont(name, "Font", flatProgress.Font);

        }
        public static void Apply(FlatGUI.FlatProgressBar flatProgress)
        {
            Apply(flatProgress.Name, flatProgress);
        }

        public static void Apply(FlatGUI.FlatProgressBarStateful flatProgress)
        {

            // The cast sends the call to the plain progress bar overload; the state colors below
            // are keyed by the bar's Name.
            Apply((FlatProgressBar)flatProgress);

            // The text and fill colors for the working, success and failure states keep their
            // current values when absent.
            flatProgress.TextColorWorking = GetColorOrDefault(flatProgress.Name, "TextColorWorking", flatProgress.TextColorWorking);
            flatProgress.TextColorSuccess = GetColorOrDefault(flatProgress.Name, "TextColorSuccess", flatProgress.TextColorSuccess);
            flatProgress.FillColorSuccess = GetColorOrDefault(flatProgress.Name, "FillColorSuccess", flatProgress.FillColorSuccess);

            flatProgress.TextColorFailure = GetColorOrDefault(flatProgress.Name, "TextColorFailure", flatProgress.TextColorFailure);
            flatProgress.FillColorFailure = GetColorOrDefault(flatProgress.Name, "FillColorFailure", flatProgress.FillColorFailure);


        }

        /// <summary>
        /// A form is themed like any control, plus its AutoSizeMode.
        /// </summary>
        public static void Apply(String name, System.Windows.Forms.Form form)
        {
            Apply(name, (System.Windows.Forms.Control)form);

            form.AutoSizeMode = GetEnum(name, "AutoSizeMode", form.AutoSizeMode);
        }
        public static void Apply(System.Windows.Forms.Form form)
        {
            Apply(form.Name, form);
        }

        /// <summary>
        /// A FlatBox passes through the Form overload, and so through the Control one, before its
        /// ratios and width are read.
        /// </summary>
        public static void Apply(String name, FlatGUI.FlatBox box)
        {
            Apply(name, (System.Windows.Forms.Form)box);

            // The ratios are floats read with "." as decimal separator; FixedWidth is an integer.
            box.LeftBorderRatio = GetFloat(name, "LeftBorderRatio", box.LeftBorderRatio);
            box.RightBorderRatio = GetFloat(name, "RightBorderRatio", box.RightBorderRatio);
            box.FixedWidth = GetInteger(name, "FixedWidth", box.FixedWidth);
            box.WidthRatio = GetFloat(name, "WidthRatio", box.WidthRatio);
            box.CenterLocation = GetEnum(name, "CenterLocation", box.CenterLocation);
        }

        public static void Apply(FlatGUI.FlatBox box)
        {
            Apply(box.Name, box);
        }

        /// <summary>
        /// Themes a header/body/footer panel as a FlatPanel, then the two area heights and the
        /// content centering.
        /// </summary>
        public static void Apply(String name, FlatHeaderBodyFooterPanel box)
        {
            Apply(name, (FlatPanel)box);

            box.TitleAreaHeight = GetInteger(name, "TitleAreaHeight", box.TitleAreaHeight);
            box.ActionAreaHeight = GetInteger(name, "ActionAreaHeight", box.ActionAreaHeight);
            box.ContentCentering = GetEnum(name, "ContentCentering", box.ContentCentering);
        }

        public static void Apply(FlatGUI.FlatHeaderBodyFooterPanel box)
        {
            Apply(box.Name, box);
        }

        /// <summary>
        /// Themes a configuration object by its Name, using the same Location, Anchor and Size
        /// formats as controls, plus the viewer colors.
        /// </summary>
        public static void Apply(Viewer3DConfiguration viewerConfig)
        {

            viewerConfig.Location = GetPoint(viewerConfig.Name, "Location", viewerConfig.Location);
            viewerConfig.Anchor = GetAnchor(viewerConfig.Name, viewerConfig.Anchor);
            viewerConfig.Size = GetSize(viewerConfig.Name, viewerConfig.Size);
            viewerConfig.TopLeftColor = GetColorOrDefault(viewerConfig.Name, "TopLeftColor", viewerConfig.TopLeftColor);
            viewerConfig.TopRightColor = GetColorOrDefault(viewerConfig.Name, "TopRightColor", viewerConfig.TopRightColor);
            viewerConfig.BottomLeftColor = GetColorOrDefault(viewerConfig.Name, "BottomLeftColor", viewerConfig.BottomLeftColor);
            viewerConfig.BottomRightColor = GetColorOrDefault(viewerConfig.Name, "BottomRightColor", viewerConfig.BottomRightColor);
            viewerConfig.ClipPlaneColor = GetColorOrDefault(viewerConfig.Name, "ClipPlaneColor", viewerConfig.ClipPlaneColor);
            viewerConfig.ClipPlaneHandleColor = GetColorOrDefault(viewerConfig.Name, "ClipPlaneHandleColor", viewerConfig.ClipPlaneHandleColor);
            viewerConfig.ClipPlaneOutlineColor = GetColorOrDefault(viewerConfig.Name, "ClipPlaneOutlineColor", viewerConfig.ClipPlaneOutlineColor);

        }
        /// <summary>
        /// Main form sizes and start flags are keyed by the configuration's Name; sizes use
        /// "width;height" and the flags "true" or "false".
        /// </summary>
        public static void Apply(MainFormConfiguration mainConfig)
        {
            mainConfig.DesignTimeSize = GetSize(mainConfig.Name, "DesignTimeSize", mainConfig.DesignTimeSize);
            mainConfig.StartUpSize = GetSize(mainConfig.Name, "StartUpSize", mainConfig.StartUpSize);
            mainConfig.StartMaximized = GetBoolean(mainConfig.Name, "StartMaximized", mainConfig.StartMaximized);
            mainConfig.FullScreenOnMaximized = GetBoolean(mainConfig.Name, "FullScreenOnMaximized", mainConfig.FullScreenOnMaximized);
        }

        public static void Apply(String name, FlatGUI.LivestreamView liveStream)
        {
            Apply(name, (System.Windows.Forms.Control)liveStream);
            // The default is true rather than the current value, so an absent key sets
            // AspectRatioFixedHeight to true on every call.
            liveStream.AspectRatioFixedHeight = GetBoolean(name, "AspectRatioFixedHeight", true);
        }

        public static void Apply(String name, FlatGUI.HeightSelectionControl heightControl)
        {
            Apply(name, (System.Windows.Forms.Control)heightControl);

            // The defaults are fixed colors given as alpha, red, green, blue; an absent key resets
            // the property to that constant on each call rather than keeping the current color.
            heightControl.SymbolMouseDownColor = GetColorOrDefault(name, "SymbolMouseDownColor", Color.FromArgb(255, 0, 0, 0));
            heightControl.SymbolMouseUpColor = GetColorOrDefault(name, "SymbolMouseUpColor", Color.FromArgb(255, 80, 80, 80));
            heightControl.SymbolMouseHoverColor = GetColorOrDefault(name, "SymbolMouseHoverColor", Color.FromArgb(255, 255, 148, 0));
            heightControl.HeightLineColor = GetColorOrDefault(name, "HeightLineColor", Color.FromArgb(255, 215, 133, 255));
            heightControl.InvalidHeightLineColor = GetColorOrDefault(name, "InvalidHeightLineColor", Color.FromArgb(220, 255, 0, 0));
            heightControl.DisabledColor = GetColorOrDefault(name, "DisabledColor", Color.FromArgb(180, 255, 255, 255));
            // Both flags default to true when absent.
            heightControl.DrawDisabledMask = GetBoolean(name, "DrawDisabledMask", true);
            heightControl.ShowActivationHint = GetBoolean(name, "ShowActivationHint", true);


        }

      
        /// <summary>
        /// Themes the multi-die control by passing newly built pens and brushes made from theme
        /// colors; all pens share one edge width.
        /// </summary>
        public static void Apply(String name, SO_DentalControls.MultiDieSelectionControl multiDieControl)
        {
            Apply(name, (System.Windows.Forms.Control)multiDieControl);
            // Read once so that the three pens and SetEdgeWidth get the same width, 2 when the key
            // is absent.
            float edgeWidth = GetFloat(name, "SlotEdgeWidth", 2f);
            // New Pen and SolidBrush objects are created on every call and handed to the control.
            multiDieControl.SetSlotEdge(new Pen(
                GetColorOrDefault(name, "SlotEdgeLineColor", Color.FromArgb(255, 142, 156, 167)), edgeWidth));
            multiDieControl.SetSlotBackground(new SolidBrush(
                GetColorOrDefault(name, "SlotBackgroundColor", Color.Transparent)));
            multiDieControl.SetHighlightedSlotEdge(new Pen(
                GetColorOrDefault(name, "HighlightedSlotEdgeColor", Color.FromArgb(255, 0, 63, 128)), edgeWidth));
            multiDieControl.SetHighlightedSlotBackground(new SolidBrush(
                GetColorOrDefault(name, "HighlightedSlotBackgroundColor", Color.Transparent)));
            multiDieControl.SetClickedSlotBackground(new SolidBrush(
                GetColorOrDefault(name, "ClickedSlotBackgroundColor", Color.Transparent)));
            multiDieControl.SetClickedSlotEdge(new Pen(
                GetColorOrDefault(name, "ClickedSlotEdgeColor", Color.FromArgb(255, 0, 0, 0)), edgeWidth));
            multiDieControl.SetSelectedSlotBackground(new SolidBrush(
                GetColorOrDefault(name, "SelectedSlotBackgroundColor", Color.FromArgb(255, 142, 156, 167))));
            multiDieControl.SetSlotIndexColor(GetColorOrDefault(name, "SlotIndexColor", Color.Black));

            multiDieControl.SetEdgeWidth(edgeWidth);
        }

        /// <summary>
        /// Resolves a setting node: xmlNode names the control's element (an XPath relative to the
        /// document element) and childNodeName the setting within it, with CopyFrom inheritance.
        /// </summary>
        private static System.Xml.XmlNode GetChildNodeNoThrow(
           System.Xml.XmlDocument xmlDoc,
           string xmlNode, string childNodeName)
        {
            // A null document or an empty name gives null, which callers read as "key absent".
            if (xmlDoc == null) return null;
            if (string.IsNullOrEmpty(xmlNode)) return null;
            if (string.IsNullOrEmpty(childNodeName)) return null;
            // This can still throw: a FileFormatException from a broken CopyFrom link, and an
            // XPath exception from the node lookups when a name is not a valid XPath expression.
            return withExtendedCustomization(xmlDoc, xmlDoc.DocumentElement.SelectSingleNode(xmlNode), childNodeName);

        }

        /// <summary>
        /// Returns the text of the setting node, or null; reference nodes come back as their raw
        /// text and are not followed, so only getters that call DereferenceReferenceNode (colors,
        /// enums, integers) honour references.
        /// </summary>
        public static string GetChildNodeValueNoThrow(System.Xml.XmlDocument xmlDoc,
           string xmlNode, string childNodeName)
        {
            // InnerText joins the text of all descendants, so a setting element with child
            // elements yields their texts run together.
            return GetChildNodeNoThrow(xmlDoc, xmlNode, childNodeName)?.InnerText;
        }

        /// <summary>
        /// A node is a reference when it carries type="reference"; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        private static bool IsReferenceNode(System.Xml.XmlNode node)
        {
            if (node is null)
                return  false;
            var referenceAttribute = node.Attributes.GetNamedItem("type");
            return referenceAttribute != null && referenceAttribute.Value == "reference";
        }

        /// <summary>
        /// Follows a chain of reference nodes to the first node that is not a reference and returns
        /// its text. Example: a BackColor node with type="reference" holding "Palette/Primary"
        /// resolves to the text of Palette/Primary, or further on if that node is itself a
        /// reference.
        /// </summary>
        private static string DereferenceReferenceNode(System.Xml.XmlNode node)
        {
            // Kept only for the error message, so a broken chain names the setting where it
            // started.
            string origName = node.Name;
            while (IsReferenceNode(node))
            {
                //get target node until value is clear
                string target = node.InnerText;
                // Targets are XPaths relative to the document element of the current theme and are
                // looked up directly, without CopyFrom inheritance.
                var targetNode = CurrentTheme.GuiXmlDocument.DocumentElement.SelectSingleNode(target);
                // A missing or empty target throws instead of falling back to the caller's
                // default.
                if (targetNode is null || string.IsNullOrEmpty(targetNode.InnerText))
                    throw new System.IO.FileFormatException($"Reference '{target}' pointed to by '{node.Name}' (original reference from '{origName}') doesn't exist or is empty!.");
                node = targetNode;
            }
            
            // The final node's full InnerText, parsed by the caller as is.
            return node.InnerText;
        }

        /// <summary>
        /// Parses "x;y" into a Point, e.g. "10;20" gives (10, 20). Fewer than two parts throws, and
        /// parts after the second are ignored.
        /// </summary>
        public static System.Drawing.Point GetPoint(string controlName,
           string tagName, System.Drawing.Point defaultPoint)
        {
            string stringValue = GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            if (stringValue != null)
            {
                String[] temp = stringValue.Split(ourDelimiter.ToCharArray());
                // Convert.ToInt32 uses the current culture and throws FormatException for
                // non-integer text such as "10.5"; reference nodes are not followed here.
                return new System.Drawing.Point(
                    System.Convert.ToInt32(temp[0]), System.Convert.ToInt32(temp[1]));
            }
            return defaultPoint;

        }
        /// <summary>
        /// Like GetPoint, but with floats parsed with "." as decimal separator, e.g. "1.5;2" gives
        /// (1.5, 2.0).
        /// </summary>
        public static System.Drawing.PointF GetPointF(string controlName, string tagName, System.Drawing.PointF defaultPoint)
        {
            string stringValue = GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            if (stringValue != null)
            {
                String[] temp = stringValue.Split(ourDelimiter.ToCharArray());
                return new System.Drawing.PointF(System.Convert.ToSingle(temp[0], NumberFormat()), System.Convert.ToSingle(temp[1], NumberFormat()));
            }
            return defaultPoint;
        }

        public static System.Drawing.PointF GetIconLocation(string controlName, System.Drawing.PointF defaultPoint)
        {
            return GetPointF(controlName, "IconLocation", defaultPoint);
        }

        /// <summary>
        /// Resolves the IconFileName key to a file under the theme's Buttons folder: the file name
        /// is combined with "Buttons" and passed to CurrentTheme.GetFile.
        /// </summary>
        public static BelvoVex.FilePath GetIconFilename(string controlName, BelvoVex.FilePath defaultPath)
        {
            string icon = GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, "IconFileName");
            if (icon == null)
                return defaultPath;
            return CurrentTheme.GetFile(System.IO.Path.Combine("Buttons", icon));
        }

        /// <summary>
        /// Reads ImageName, resolves it through CurrentTheme.GetFile without the Buttons folder,
        /// and renders it only when the file exists; null otherwise.
        /// </summary>
        public static System.Drawing.Image GetImage(string controlName)
        {
            string sourceImage = GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, "ImageName");
            // filename is given and check  if image is found
            if (sourceImage != null)
            {
                BelvoVex.FilePath imagepath = CurrentTheme.GetFile(sourceImage);
                if (imagepath.FileExists())
                    return ImageRendering.ImageRendererFactory.RendererForFullPath(imagepath).DrawImage();
            }
            return null;
        }

        /// <summary>
        /// Like GetIconFilename, but for any key name, also resolved inside Buttons.
        /// </summary>
        public static BelvoVex.FilePath GetButtonIconFilename(string controlName, string propertyName, BelvoVex.FilePath defaultPath)
        {
            string propertyValue = GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, propertyName);
            if (propertyValue is null)
                return defaultPath;
            return CurrentTheme.GetFile(System.IO.Path.Combine("Buttons", propertyValue));
        }


        /// <summary>
        /// An element that is present but empty returns the empty string, not defaultText.
        /// </summary>
        public static string GetText(string sectionName, string childNodeName, string defaultText)
        {
            return GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, sectionName, childNodeName) ?? defaultText;
        }

        public static string GetToolTipTag(string controlName, string defaultToolTip)
        {
            return GetText(controlName, "ToolTipTag", defaultToolTip);
        }

        public static string GetTextTag(string controlName, string defaultText)
        {
            return GetText(controlName, "TextTag", defaultText);
        }
        /// <summary>
        /// Parses anchor names separated by ";" and ORs them, e.g. "Top;Left" gives Top | Left.
        /// Matching is exact and case-sensitive; unknown names and the empty part after a trailing
        /// ";" are skipped, so a present but unrecognised value gives None rather than the default.
        /// </summary>
        public static System.Windows.Forms.AnchorStyles GetAnchor(string controlName,
            System.Windows.Forms.AnchorStyles defaultStyles)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, "Anchor");
            if (stringValue == null) return defaultStyles;
            string[] temp = stringValue.Split(ourDelimiter.ToCharArray());
            if (temp == null || temp.Length == 0) return System.Windows.Forms.AnchorStyles.None;

            System.Windows.Forms.AnchorStyles retVal = System.Windows.Forms.AnchorStyles.None;
            foreach (var s in temp)
            {
                // None is zero, so matching it adds nothing; "None" on its own still yields None.
                if (string.Equals(s, System.Windows.Forms.AnchorStyles.None.ToString()))
                    retVal |= System.Windows.Forms.AnchorStyles.None;
                if (string.Equals(s, System.Windows.Forms.AnchorStyles.Top.ToString()))
                    retVal |= System.Windows.Forms.AnchorStyles.Top;
                if (string.Equals(s, System.Windows.Forms.AnchorStyles.Bottom.ToString()))
                    retVal |= System.Windows.Forms.AnchorStyles.Bottom;
                if (string.Equals(s, System.Windows.Forms.AnchorStyles.Left.ToString()))
                    retVal |= System.Windows.Forms.AnchorStyles.Left;
                if (string.Equals(s, System.Windows.Forms.AnchorStyles.Right.ToString()))
                    retVal |= System.Windows.Forms.AnchorStyles.Right;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first recognised ContentAlignment name among the ";" parts, e.g.
        /// "foo;TopLeft" gives TopLeft. Matching is case-sensitive; if the key exists but nothing
        /// matches, the result is MiddleCenter, not the default.
        /// </summary>
        public static System.Drawing.ContentAlignment GetAlignment(string controlName, string tagName, System.Drawing.ContentAlignment defaultAlignment)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            if (stringValue == null) return defaultAlignment;
            string[] temp = stringValue.Split(ourDelimiter.ToCharArray());
            if (temp == null || temp.Length == 0) return System.Drawing.ContentAlignment.MiddleCenter;
            foreach (var s in temp)
            {
                if (string.Equals(s, System.Drawing.ContentAlignment.BottomCenter.ToString()))
                    return System.Drawing.ContentAlignment.BottomCenter;
                if (string.Equals(s, System.Drawing.ContentAlignment.BottomLeft.ToString()))
                    return System.Drawing.ContentAlignment.BottomLeft;
                if (string.Equals(s, System.Drawing.ContentAlignment.BottomRight.ToString()))
                    return System.Drawing.ContentAlignment.BottomRight;
                if (string.Equals(s, System.Drawing.ContentAlignment.MiddleCenter.ToString()))
                    return System.Drawing.ContentAlignment.MiddleCenter;
                if (string.Equals(s, System.Drawing.ContentAlignment.MiddleLeft.ToString()))
                    return System.Drawing.ContentAlignment.MiddleLeft;
                if (string.Equals(s, System.Drawing.ContentAlignment.MiddleRight.ToString()))
                    return System.Drawing.ContentAlignment.MiddleRight;
                if (string.Equals(s, System.Drawing.ContentAlignment.TopCenter.ToString()))
                    return System.Drawing.ContentAlignment.TopCenter;
                if (string.Equals(s, System.Drawing.ContentAlignment.TopLeft.ToString()))
                    return System.Drawing.ContentAlignment.TopLeft;
                if (string.Equals(s, System.Drawing.ContentAlignment.TopRight.ToString()))
                    return System.Drawing.ContentAlignment.TopRight;
            }
            return System.Drawing.ContentAlignment.MiddleCenter;
        }

        /*Size*/
        public static System.Drawing.Size GetSize(string controlName, System.Drawing.Size defaultSize)
        {
            return GetSize(controlName, "Size", defaultSize);
        }
        /// <summary>
        /// Parses "width;height", e.g. "200;50" gives 200 by 50; fewer than two parts throws and
        /// extra parts are ignored. sizeType names the key, such as MinimumSize or DesignTimeSize.
        /// </summary>
        public static System.Drawing.Size GetSize(string controlName, string sizeType, System.Drawing.Size defaultSize)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, sizeType);
            if (stringValue != null)
            {
                string[] temp = stringValue.Split(ourDelimiter.ToCharArray());
                return new System.Drawing.Size(
                    System.Convert.ToInt32(temp[0]), System.Convert.ToInt32(temp[1]));
            }
            return defaultSize;
        }
        public static System.Drawing.Size GetDesignTimeSize(string controlName, System.Drawing.Size defaultSize)
        {
            return GetSize(controlName, "DesignTimeSize", defaultSize);
        }
        /// <summary>
        /// Reads a node named key with SourceColor and TargetColor children; returns null unless
        /// both exist, so a half-configured pair counts as absent.
        /// </summary>
        public static (System.Drawing.Color, System.Drawing.Color)? GetReplacementColorPair(string key)
        {
            var sourceColor = GetColor(key, "SourceColor");
            var targetColor = GetColor(key, "TargetColor");
            if (sourceColor == null || targetColor == null) return null;
            return (sourceColor.Value, targetColor.Value);
        }


        /// <summary>
        /// Reasonable Key: "IconColorReplacement" for icon recoloring
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Dictionary<Color, Color> GetReplacementColorDictionary(string key)
        {
            var replacementDictionary = new Dictionary<System.Drawing.Color, System.Drawing.Color>();
            // Keys are numbered from 1: key + "1", key + "2" and so on.
            int index = 1;

            var pair = GetReplacementColorPair(key + index.ToString());
            // Stops at the first missing number. Example: IconColorReplacement1 and
            // IconColorReplacement2 present and IconColorReplacement3 absent give two entries, and
            // IconColorReplacement4 is never read.
            while (pair != null)
            {

                // Two pairs with the same source color make Dictionary.Add throw
                // ArgumentException.
                replacementDictionary.Add(pair.Value.Item1, pair.Value.Item2);

                index++;
                pair = GetReplacementColorPair(key + index.ToString());
            }

            return replacementDictionary;
        }

        /*Colors*/
        private static System.Drawing.Color? GetColorFromTheme(string controlName, string colorType)
        {
            // Colors are stored as "A;R;G;B", alpha first; a reference node is followed before
            // parsing.
            var node = GetChildNodeNoThrow(CurrentTheme.GuiXmlDocument, controlName, colorType);
            if (node == null)
                return null;

            string stringValue = IsReferenceNode(node) ? DereferenceReferenceNode(node) : node.InnerText;
           

            // An empty value counts as absent and yields null, so GetColorOrDefault uses its
            // default.
            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }

            String[] temp = stringValue.Split(ourDelimiter.ToCharArray());
            // Example: "255;10;20;30" gives an opaque color with red 10, green 20 and blue 30.
            // Fewer than four parts throws IndexOutOfRangeException, parts outside 0 to 255 make
            // FromArgb throw ArgumentException, and a fifth part (such as the empty one after a
            // trailing ";") is ignored.
            return System.Drawing.Color.FromArgb(
                System.Convert.ToInt32(temp[0]), System.Convert.ToInt32(temp[1]),
                System.Convert.ToInt32(temp[2]), System.Convert.ToInt32(temp[3]));
        }

        public static System.Drawing.Color? GetColor(string controlName, string colorType)
        {
            return GetColorFromTheme(controlName, colorType);
        }

        /// <summary>
        /// Falls back to defaultValue only for absent or empty keys; malformed values still throw.
        /// </summary>
        public static System.Drawing.Color GetColorOrDefault(string controlName, string colorType, System.Drawing.Color defaultValue)
        {
            return GetColorFromTheme(controlName, colorType) ?? defaultValue;
        }

        // padding or margins
        public static System.Windows.Forms.Padding GetPadding(string controlName, string paddingType, System.Windows.Forms.Padding defaultPadding)
        {
            // Parses "left;top;right;bottom" in the order of Padding's constructor, e.g. "1;2;3;4"
            // gives Left 1, Top 2, Right 3, Bottom 4. Fewer than four parts throws.
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, paddingType);
            if (stringValue != null)
            {
                String[] temp = stringValue.Split(ourDelimiter.ToCharArray());
                return new System.Windows.Forms.Padding(
                    System.Convert.ToInt32(temp[0]), System.Convert.ToInt32(temp[1]),
                    System.Convert.ToInt32(temp[2]), System.Convert.ToInt32(temp[3]));
            }
            return defaultPadding;
        }
        public static System.Windows.Forms.Padding GetPadding(string controlName, System.Windows.Forms.Padding defaultPadding)
        {
            return GetPadding(controlName, "Padding", defaultPadding);
        }
        /// <summary>
        /// Margins share the padding format under the Margin key.
        /// </summary>
        public static System.Windows.Forms.Padding GetMargin(string controlName, System.Windows.Forms.Padding defaultMargin)
        {
            return GetPadding(controlName, "Margin", defaultMargin);
        }
        public static System.Windows.Forms.Padding GetTextPadding(string controlName, System.Windows.Forms.Padding defaultTextPadding)
        {
            return GetPadding(controlName, "TextPadding", defaultTextPadding);
        }

        /// <summary>
        /// Parses "family;size;styles", e.g. "Family;10.5;Bold,Italic" gives size 10 (truncated by
        /// GetFontSize) with Bold and Italic. All three parts are required.
        /// </summary>
        public static System.Drawing.Font GetFont(string controlName, string nodeFontName, System.Drawing.Font defaultFont)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, nodeFontName);
            if (stringValue != null)
            {
                String[] temp = stringValue.Split(ourDelimiter.ToCharArray());
                String family = temp[0];
                int fontSize = GetFontSize(temp[1], controlName);
                System.Drawing.FontStyle style = GetFontStyle(temp[2], controlName);
                System.Drawing.Font returnFont = new System.Drawing.Font(family, fontSize, style);
                // When the family is not installed, System.Drawing substitutes another one, so a
                // differing Name shows that the requested family was not found on the system.
                if (returnFont.Name == family)
                    return returnFont;

                // The theme then loads the family itself, and the font is built from the theme's
                // copy with the same size and style.
                CurrentTheme.LoadFont(family);
                return new System.Drawing.Font(CurrentTheme.GetFont(family), fontSize, style);
            }
            return defaultFont;
        }

        /// <summary>
        /// Deserializes each KeyValuePair element under CustomGuiSettings/controlName/dictName into
        /// a dictionary. The path starts at the document rather than its root element, and CopyFrom
        /// inheritance is not applied.
        /// </summary>
        public static System.Collections.Generic.IDictionary<TKey, TValue>
            GetDictionary<TKey, TValue>(string controlName, string dictName, System.Collections.Generic.IDictionary<TKey, TValue> defaultValue)
        {
            var retDict = new System.Collections.Generic.Dictionary<TKey, TValue>();

            var cfNodeList = CurrentTheme.GuiXmlDocument.SelectNodes("CustomGuiSettings/" + controlName + "/" + dictName + "/KeyValuePair");

            // With no entries the caller's defaultValue object itself is returned.
            if (cfNodeList.Count == 0)
                return defaultValue;

            // One serializer for SerializableKeyValuePair<TKey, TValue> serves all nodes; each
            // node is read through its own XmlNodeReader.
            System.Xml.Serialization.XmlSerializer serializer
                = new System.Xml.Serialization.XmlSerializer(typeof(Tools.SerializableKeyValuePair<TKey, TValue>));

            foreach (var node in cfNodeList)
            {
                System.Xml.XmlNodeReader reader = new System.Xml.XmlNodeReader((System.Xml.XmlNode)node);
                Tools.SerializableKeyValuePair<TKey, TValue> pair
                    = (Tools.SerializableKeyValuePair<TKey, TValue>)serializer.Deserialize(reader);
                // A repeated key makes Add throw ArgumentException.
                retDict.Add(pair.Key, pair.Value);
            }

            return retDict;
        }

        /// <summary>
        /// Parses an enum setting. The type check happens at run time, so a non-enum T throws
        /// ArgumentException even when the key is absent.
        /// </summary>
        public static T GetEnum<T>(string controlName, string enumName, T defaultValue)
        {
            //if not an enum, we throw
            if (!typeof(T).IsEnum)
                throw new ArgumentException("Expected type enum, not " + typeof(T).Name);

            //find the setting; grab the node
            var node = GetChildNodeNoThrow(CurrentTheme.GuiXmlDocument, controlName, enumName);
            // An absent key returns the default without parsing.
            if (node is null)
                return defaultValue;

            //if a reference node, trace the reference path to it's destination
            string stringValue = IsReferenceNode(node) ? DereferenceReferenceNode(node): node.InnerText;
               


            // Enum.Parse ignores case, so "fill" parses as DockStyle.Fill, and comma-separated
            // names combine flag values; unknown names and empty text throw ArgumentException.
            return stringValue == null ? defaultValue : (T)System.Enum.Parse(typeof(T), stringValue, true);
        }

        /// <summary>
        /// True when the setting node exists directly or through CopyFrom, even if its text is
        /// empty.
        /// </summary>
        public static bool HasKey(string controlName, string valueName)
        {
            return GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, valueName) != null;
        }

        /// <summary>
        /// Truncates toward zero, e.g. "10.9" gives 10; the text is parsed with the current culture
        /// and controlName is not used.
        /// </summary>
        public static int GetFontSize(string fontSize, string controlName)
        {
            return (int)System.Convert.ToDouble(fontSize);
        }
        /// <summary>
        /// ORs comma-separated style names, e.g. "Bold,Italic" gives Bold | Italic. Matching is
        /// case-sensitive, a space after a comma keeps the next name from matching, and unknown
        /// names are ignored.
        /// </summary>
        public static System.Drawing.FontStyle GetFontStyle(string style, string controlName)
        {
            var styles = style.Split(",".ToCharArray());
            var returnStyle = System.Drawing.FontStyle.Regular;
            if (styles != null && styles.Length != 0)
            {
                for (int i = 0; i < styles.Length; i++)
                {
                    if (string.Equals(styles[i], System.Drawing.FontStyle.Bold.ToString()))
                        returnStyle |= System.Drawing.FontStyle.Bold;
                    if (string.Equals(styles[i], System.Drawing.FontStyle.Italic.ToString()))
                        returnStyle |= System.Drawing.FontStyle.Italic;
                    // Regular is zero, so it never changes the result; a list naming only Regular,
                    // or nothing valid, gives Regular.
                    if (string.Equals(styles[i], System.Drawing.FontStyle.Regular.ToString()))
                        returnStyle |= System.Drawing.FontStyle.Regular;
                    if (string.Equals(styles[i], System.Drawing.FontStyle.Strikeout.ToString()))
                        returnStyle |= System.Drawing.FontStyle.Strikeout;
                    if (string.Equals(styles[i], System.Drawing.FontStyle.Underline.ToString()))
                        returnStyle |= System.Drawing.FontStyle.Underline;
                }
            }
            else returnStyle = System.Drawing.FontStyle.Regular;
            return returnStyle;
        }

        public static uint GetIconRecoloringTolerance(string controlName, uint defaultValue)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, "IconRecoloringTolerance");
            // A negative or non-numeric value makes ToUInt32 throw.
            return stringValue == null ? defaultValue : System.Convert.ToUInt32(stringValue);
        }


        /// <summary>
        /// An empty element returns the empty string, not defaultValue.
        /// </summary>
        public static string GetString(string controlName, string tagName, string defaultValue)
        {
            return GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName) ?? defaultValue;

        }

        public static long GetLong(string controlName, string tagName, long defaultValue)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            // Reference nodes are not followed for 64-bit integers.
            return stringValue == null ? defaultValue : System.Convert.ToInt64(stringValue);
        }

        /// <summary>
        /// Builds a new NumberFormatInfo on each call with "." as decimal separator, so float
        /// values parse the same whatever the machine's culture.
        /// </summary>
        private static System.Globalization.NumberFormatInfo NumberFormat()
        {
            var numberseperator = new System.Globalization.NumberFormatInfo();
            numberseperator.NumberDecimalSeparator = ".";
            return numberseperator;
        }

        public static float GetFloat(string controlName, string tagName, float defaultValue)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            // Example: "0.25" gives 0.25 on every machine; the value is read without following
            // reference nodes.
            return stringValue == null ? defaultValue : System.Convert.ToSingle(stringValue, NumberFormat());
        }

        /// <summary>
        /// Parses border sizes from ";" parts, e.g. "1;2;3;4;" gives 1, 2, 3, 4 because the empty
        /// part after the trailing ";" is dropped. Fewer than four numbers returns the default and
        /// extra numbers are ignored.
        /// </summary>
        public static BorderSizes GetBorderSizes(string controlName, string tagName, BorderSizes defaultValue)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            if (stringValue is null)
                return defaultValue;

            // Only empty parts are filtered out; every other part must be an integer, or ToInt32
            // throws.
            var sizes = stringValue
                .Split(ourDelimiter.ToCharArray())
                .Where(a => !string.IsNullOrEmpty(a) || !string.IsNullOrWhiteSpace(a))
                .Select(a => System.Convert.ToInt32(a))
                .ToList();

            if (sizes.Count >= 4)
                return new BorderSizes(sizes[0],
                    sizes[1], sizes[2], sizes[3]);

            return defaultValue;
        }

        /// <summary>
        /// Integer setting that follows reference nodes, unlike GetLong and GetBoolean; e.g. a
        /// reference to a node holding "12" yields 12.
        /// </summary>
        public static int GetInteger(string controlName, string tagName, int defaultValue)
        {
            var node = GetChildNodeNoThrow(CurrentTheme.GuiXmlDocument, controlName, tagName);
            if (node is null)
                return defaultValue;

            string stringValue = IsReferenceNode(node) ? DereferenceReferenceNode(node) : node.InnerText;
           
            // An empty value makes ToInt32 throw instead of returning the default.
            return stringValue == null ? defaultValue : System.Convert.ToInt32(stringValue);

        }

        public static Effects GetButtonEffects(string controlName, Effects defaultValue)
        {
            // The result is ORed with the existing flags by the button overloads, so it can only
            // add effects.
            return GetEnum(controlName, "Effects", defaultValue);
        }
        public static Behavior GetButtonBehavior(string controlName, Behavior defaultValue)
        {
            return GetEnum(controlName, "Behavior", defaultValue);
        }

        public static bool GetBoolean(string controlName, string booleanToRead, bool defaultValue)
        {
            string stringValue =
                GetChildNodeValueNoThrow(CurrentTheme.GuiXmlDocument, controlName, booleanToRead);
            // Convert.ToBoolean accepts "true" or "false" in any case, with surrounding spaces;
            // anything else throws FormatException. Reference nodes are not followed.
            return stringValue == null ? defaultValue : System.Convert.ToBoolean(stringValue);
        }

        /*Writing Back to XML*/

        private static void WriteLocation(System.Drawing.Point point, string controlName)
        {
            // Writes "x;y" without a trailing separator, the format GetPoint reads.
            string xStr = System.Convert.ToString(point.X);
            string yStr = System.Convert.ToString(point.Y);
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Location", xStr + ";" + yStr);
        }

        private static void WriteAnchor(string controlName)
        {
            string anchor = "";
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Anchor", anchor);
        }

        private static void WriteAlignment(System.Drawing.ContentAlignment alignment, string controlName)
        {
            // Builds "Name;" for the one matching alignment, e.g. TopLeft gives "TopLeft;", which
            // GetAlignment reads back as TopLeft because it skips the empty part after ";". The
            // value is stored under the "Alignment" key.
            string alignmentString = "";
            if (alignment == System.Drawing.ContentAlignment.BottomCenter)
                alignmentString += System.Drawing.ContentAlignment.BottomCenter.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.BottomLeft)
                alignmentString += System.Drawing.ContentAlignment.BottomLeft.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.BottomRight)
                alignmentString += System.Drawing.ContentAlignment.BottomRight.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.MiddleCenter)
                alignmentString += System.Drawing.ContentAlignment.MiddleCenter.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.MiddleLeft)
                alignmentString += System.Drawing.ContentAlignment.MiddleLeft.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.MiddleRight)
                alignmentString += System.Drawing.ContentAlignment.MiddleRight.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.TopCenter)
                alignmentString += System.Drawing.ContentAlignment.TopCenter.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.TopLeft)
                alignmentString += System.Drawing.ContentAlignment.TopLeft.ToString() + ourDelimiter;
            if (alignment == System.Drawing.ContentAlignment.TopRight)
                alignmentString += System.Drawing.ContentAlignment.TopRight.ToString() + ourDelimiter;



            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Alignment", alignmentString);
        }
        private static void WriteSize(System.Drawing.Size size, string controlName)
        {
            string widthS = System.Convert.ToString(size.Width);
            string heightS = System.Convert.ToString(size.Height);
            // Writes "width;height", the format GetSize reads.
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Size", widthS + ";" + heightS);
        }
        /// <summary>
        /// Writes "A;R;G;B;" with a trailing separator, e.g. alpha 255, red 10, green 20, blue 30
        /// becomes "255;10;20;30;"; GetColorFromTheme reads the first four parts and ignores the
        /// empty fifth.
        /// </summary>
        private static void WriteColor(System.Drawing.Color color, string controlName, string colorType)
        {
            string[] intValues = new string[4];
            intValues[0] = System.Convert.ToString(color.A);
            intValues[1] = System.Convert.ToString(color.R);
            intValues[2] = System.Convert.ToString(color.G);
            intValues[3] = System.Convert.ToString(color.B);
            string colorString = "";
            for (int i = 0; i < 4; i++)
            { colorString += intValues[i] + ourDelimiter; }
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, colorType, colorString);
        }
        /// <summary>
        /// Writes "left;top;right;bottom;" in the order GetPadding reads.
        /// </summary>
        private static void WritePadding(System.Windows.Forms.Padding padding, string controlName)
        {
            string[] intValues = new string[4];
            intValues[0] = System.Convert.ToString(padding.Left);
            intValues[1] = System.Convert.ToString(padding.Top);
            intValues[2] = System.Convert.ToString(padding.Right);
            intValues[3] = System.Convert.ToString(padding.Bottom);
            string paddingString = "";
            for (int i = 0; i < 4; i++)
            { paddingString += intValues[i] + ourDelimiter; }
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Padding", paddingString);
        }

        /// <summary>
        /// Same format as WritePadding, stored under the Margin key.
        /// </summary>
        private static void WriteMargin(System.Windows.Forms.Padding padding, string controlName)
        {
            string[] intValues = new string[4];
            intValues[0] = System.Convert.ToString(padding.Left);
            intValues[1] = System.Convert.ToString(padding.Top);
            intValues[2] = System.Convert.ToString(padding.Right);
            intValues[3] = System.Convert.ToString(padding.Bottom);
            string paddingString = "";
            for (int i = 0; i < 4; i++)
            { paddingString += intValues[i] + ourDelimiter; }
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Margin", paddingString);
        }

        /// <summary>
        /// Writes "name;size;style;" in the order GetFont reads.
        /// </summary>
        private static void WriteFont(System.Drawing.Font font, string controlName)
        {
            string[] name = new string[3]; //fontfamily, fontsize, fontstyle;
            name[0] = font.Name;
            // The size is written with the current culture and may carry a fraction, e.g. "10.5";
            // GetFontSize truncates it when read back.
            name[1] = System.Convert.ToString(font.Size);
            name[2] = readFontStyle(font.Style);

            string fontString = "";
            for (int i = 0; i < 3; i++)
            {
                fontString += name[i] + ourDelimiter;
            }
            SO_Text.SO_XML.UpdateChildNodeValue(CurrentTheme.GuiXmlDocument, controlName, "Font", fontString);
        }

        /// <summary>
        /// Compares by equality, so a name is written only when the style is exactly one of these
        /// values, e.g. Bold gives "Bold,"; a combined style such as Bold | Italic matches none and
        /// gives "". The trailing comma leaves an empty part that GetFontStyle ignores.
        /// </summary>
        private static string readFontStyle(System.Drawing.FontStyle fontStyle)
        {
            string s = "";
            if (fontStyle == System.Drawing.FontStyle.Bold)
                s += "Bold,";
            if (fontStyle == System.Drawing.FontStyle.Italic)
                s += "Italic,";
            if (fontStyle == System.Drawing.FontStyle.Regular)
                s += "Regular,";
            if (fontStyle == System.Drawing.FontStyle.Strikeout)
                s += "Strikeout,";
            if (fontStyle == System.Drawing.FontStyle.Underline)
                s += "Underline,";
            return s;

        }

    }
}
