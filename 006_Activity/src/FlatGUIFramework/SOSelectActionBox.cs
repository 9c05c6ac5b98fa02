using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using SO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
	/// <summary>
	/// This dialog box can be used to request an answer to a question from the user.
	/// Its layout depends on the parameters passed to it in the constructor.
	/// </summary>
	internal sealed class SOSelectActionBox : SelectActionBox
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SOSelectActionBox"/> class.
		/// </summary>
		public SOSelectActionBox()
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SOSelectActionBox"/> class.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="message">The message.</param>
		/// <param name="actions">The actions.</param>
		public SOSelectActionBox(string title, string message, List<Action> actions)
		{
			Initialize();
			SetTitle(title);
			SetMessage(message);
			// The actions are passed in reverse order, and the first one added loses its right
			// margin, so the caller's last action is the one that sits flush with the edge.
			SetActions(actions.Reverse<Action>().ToList());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SOSelectActionBox"/> class.
		/// </summary>
		/// <param name="args">The args.</param>
		public SOSelectActionBox(ActionEventArgs args) : base(args)
		{
			Initialize();
			SetTitle(args.Title);
			SetMessage(args.Message);
			// The actions from the event arguments are reversed the same way as in the constructor
			// that takes a list.
			SetActions(args.Actions.Reverse<Action>().ToList());
		}

		/// <summary>
		/// Handles the SizeChanged event of the m_innerLayout control.
		/// </summary>
		/// <param name="_">The _.</param>
		/// <param name="_2">The _2.</param>
		private void InnerLayoutSizeChanged(object _, EventArgs _2)
		{
			var newSize = m_innerLayout.Size;
			// The dialog's size, not its client size, is set to the inner layout's size.
			Size = newSize;
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Initialize()
		{
			// AutoSize must be set before ConstructLayout so the dialog grows and shrinks with the
			// inner layout from the start.
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ConstructLayout();
		}

		/// <summary>
		/// Adds the action button to the layout.
		/// </summary>
		/// <param name="button">The button.</param>
		protected override void AddActionButtonToLayout(Control button)
		{
			// Only the first button added to the right action area has its right margin set to
			// zero.
			if (m_innerLayout.RightActionArea.Controls.Count == 0)
			{
				button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
			}

			m_innerLayout.RightActionArea.Controls.Add(button);
			UpdateLayout();
		}

		protected override void ConstructLayout()
		{
			// This key prefix is shared with the input text dialog, so both dialogs are styled by
			// the same customization entries.
			const string s_layout_customization_class = nameof(SOSelectActionBox);

			m_innerLayout = new FlatLeftRightActionHeaderBodyFooter();
			m_innerLayout.SizeChanged += InnerLayoutSizeChanged;


			Customization.Apply(s_layout_customization_class + TitleLabel.GetType().Name, TitleLabel);
			Customization.Apply(s_layout_customization_class + MessageLabel.GetType().Name, MessageLabel);
			Customization.Apply(s_layout_customization_class + SettingsButton.GetType().Name, (Control)SettingsButton);

			m_innerLayout.TitleArea.Controls.Add(TitleLabel);
			m_innerLayout.CenterArea.Controls.Add(MessageLabelPanel);
			m_innerLayout.LeftActionArea.Controls.Add(SettingsButton);

			m_innerLayout.AutoSize = true;
			m_innerLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;

			Controls.Add(m_innerLayout);
		}

		/// <summary>
		/// Clears the action.
		/// </summary>
		protected override void ClearAction()
		{
			// Clearing both the button list and the controls in the right area lets a later
			// SetActions call start again from an empty area.
			ActionButtons.Clear();
			m_innerLayout.RightActionArea.Controls.Clear();
		}

		/// <summary>
		/// The inner layout
		/// </summary>
		private FlatLeftRightActionHeaderBodyFooter m_innerLayout;
	}
}
