using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// A button that shows the chosen entry of its drop-down FlatComboBoxMenu and opens the menu
    /// when clicked.
    /// </summary>
    public class FlatComboBox : FlatImageButton
    {
        public enum ComboBoxStyle
        {
            DefaultStyle,
            DropDownList
        }

        public FlatComboBox()
        {
            FlatComboBoxMenu = new FlatComboBoxMenu();
            FlatComboBoxMenu.EntrySelected += (sender, entry) =>
            {
                ButtonText = entry.ButtonText;
                PathToIcon = entry.PathToIcon;
            };
            FlatComboBoxMenu.MenuAvailableChanged += (sender, available) => IndicatorColor = available ? DrawingsColorNormal : System.Drawing.Color.Transparent;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBoxStyle BoxStyle { get; set; }

        public FlatComboBoxMenu FlatComboBoxMenu { get; }

        public void Add(FlatImageButton entry)
        {
            FlatComboBoxMenu.Add(entry);
        }

        public void SelectEntry(FlatImageButton entry)
        {
            FlatComboBoxMenu.SelectEntry(entry);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (FlatComboBoxMenu.Visible)
            {
                FlatComboBoxMenu.HideMenu();
            }
            else
            {
                FlatComboBoxMenu.Width = Math.Max(FlatComboBoxMenu.Width, Width);
                FlatComboBoxMenu.ShowMenu(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FlatComboBoxMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A FlatComboBox whose entries stand for values of T: an enum's values, or a given list.
    /// </summary>
    public class FlatEnumBackedComboBox<T> : FlatComboBox
    {
        private readonly Func<T, string> myNameOf;
        private readonly Func<T, string> myElementTemplateOf;
        private readonly Dictionary<FlatImageButton, T> myValues = new Dictionary<FlatImageButton, T>();
        private T mySelected;

        /// <summary>
        /// Entries for every value of the enum T, named by the value's name.
        /// </summary>
        public FlatEnumBackedComboBox(string name, T preSelection, string elementTemplateName = null)
            : this(name, Enum.GetValues(typeof(T)).Cast<T>().ToList(), preSelection, value => value.ToString(), elementTemplateName)
        {
        }

        /// <summary>
        /// Entries named by valueNames, each styled by its own template in customizationNames.
        /// </summary>
        public FlatEnumBackedComboBox(string name, IList<T> possibleSelections, T preSelection, IDictionary<T, string> valueNames, IDictionary<T, string> customizationNames)
            : this(name, possibleSelections, preSelection, value => valueNames[value], null)
        {
            myElementTemplateOf = value => customizationNames[value];
            SetItems(possibleSelections);
        }

        public FlatEnumBackedComboBox(string name, IList<T> possibleSelections, T preSelection, Func<T, string> nameOf, string elementTemplateName)
        {
            Name = name;
            myNameOf = nameOf;
            myElementTemplateOf = value => elementTemplateName ?? name + "Element";
            Customization.Apply(this, string.Empty, string.Empty);
            Customization.Apply(name + "Menu", FlatComboBoxMenu);
            mySelected = preSelection;
            SetItems(possibleSelections);
        }

        /// <summary>
        /// Raised with the new value when the user picks another entry.
        /// </summary>
        public event EventHandler<T> SelectedValueChanged;

        public T SelectedValue() => mySelected;

        /// <summary>
        /// Shows the value's entry as chosen; raises no event.
        /// </summary>
        public void SelectValue(T value)
        {
            mySelected = value;
            var entry = myValues.FirstOrDefault(pair => EqualityComparer<T>.Default.Equals(pair.Value, value)).Key;
            if (entry != null)
            {
                SelectEntry(entry);
            }
        }

        /// <summary>
        /// Replaces the entries by those of the values; the chosen value stays chosen when it is among them.
        /// </summary>
        public void SetItems(IList<T> values)
        {
            foreach (var entry in myValues.Keys)
            {
                FlatComboBoxMenu.Controls.Remove(entry);
                entry.Dispose();
            }
            myValues.Clear();
            foreach (var value in values)
            {
                var entry = new FlatImageButton { Name = myElementTemplateOf(value) };
                Customization.Apply(entry, myNameOf(value), string.Empty);
                myValues.Add(entry, value);
                Add(entry);
                entry.Click += (sender, e) =>
                {
                    if (!EqualityComparer<T>.Default.Equals(mySelected, value))
                    {
                        mySelected = value;
                        SelectedValueChanged?.Invoke(this, value);
                    }
                };
            }
            SelectValue(mySelected);
        }
    }
}
