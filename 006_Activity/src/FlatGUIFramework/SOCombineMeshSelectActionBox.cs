/*
 * Shows a select-action box with a title, a message and a mesh destination selector, and offers
 * Cancel and OK buttons. The constructor passes the tab choices to the base class, sets the texts,
 * then hands over the actions in reverse order. ConstructLayout places the title, the message
 * panel (which also receives the selector control) and the settings button into a
 * header-body-footer layout. Action buttons land in that layout's right action area.
 * AddActionButtonToLayout and ClearAction both use the layout, so it must be built before
 * SetActions runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Activity.ViewModels.Osw;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.Layout;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
	internal class SOCombineMeshSelectActionBox : CombineMeshSelectActionBox
	{
		private FlatLeftRightActionHeaderBodyFooter m_innerLayout;

		private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

		public SOCombineMeshSelectActionBox(string title, string message, Func<TabVm, string> tabNameFunc,
											TabVm preSelection, IList<TabVm> possibleSelections)
			: base(tabNameFunc, preSelection, possibleSelections)
		{
			SetTitle(title);
			SetMessage(message);

			var actions = new List<Action> {
				new Action(s_resources.OK_Button, ActionType.Ok),
				new Action(s_resources.CancelButton, ActionType.Cancel)
			};

			// Reversing turns [OK, Cancel] into [Cancel, OK]. Cancel is therefore added first, and
			// it is the button whose right margin AddActionButtonToLayout sets to zero.
			SetActions(actions.AsEnumerable().Reverse().ToList());

		}

        private void InnerLayoutSizeChanged(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            Size = m_innerLayout.Size;
        }

		protected override void AddActionButtonToLayout(Control button)
		{
			if (m_innerLayout.RightActionArea.Controls.Count == 0)
			{
				button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
			}
			m_innerLayout.RightActionArea.Controls.Add(button);
			UpdateLayout();
		}

		protected override void ConstructLayout()
		{
			string className = typeof(SOCombineMeshSelectActionBox).Name;
			m_innerLayout = new FlatLeftRightActionHeaderBodyFooter();
			m_innerLayout.SizeChanged += InnerLayoutSizeChanged;
			// Each key joins this class name with the control's type name, so these styles apply
			// only to the controls of this box.
			Customization.Apply(className + TitleLabel.GetType().Name, TitleLabel, string.Empty);
			Customization.Apply(className + MessageLabel.GetType().Name, MessageLabel, string.Empty);
			Customization.Apply(className + SettingsButton.GetType().Name, SettingsButton, string.Empty, string.Empty);
			m_innerLayout.TitleArea.Controls.Add(TitleLabel);
			m_innerLayout.CenterArea.Controls.Add(MessageLabelPanel);
			m_innerLayout.LeftActionArea.Controls.Add(SettingsButton);
			m_innerLayout.AutoSize = true;
			m_innerLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Controls.Add(m_innerLayout);
			MessageLabelPanel.Controls.Add(m_destinationMeshSelection);
		}

		protected override void ClearAction()
		{
			// Buttons live in the inner layout's right area rather than in this control's own
			// Controls. So this empties both the list and that area, instead of using the base
			// removal.
			ActionButtons.Clear();
			m_innerLayout.RightActionArea.Controls.Clear();
		}
	}
}
