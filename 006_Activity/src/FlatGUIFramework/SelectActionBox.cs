/*
 * Abstract base for boxes that show a title, a message and a set of action buttons, and that close
 * once a button is chosen. SetActions turns each Action into a styled button through
 * CreateActionButton and wires its click to OnActionButtonClicked. It stores the button in
 * ActionButtons, hands it to the overridable AddActionButtonToLayout, and records the default and
 * escape buttons. Mouse clicks, Enter, Escape and CloseWithSelectedAction all end in
 * OnActionButtonClicked, which closes the box only if ValidateSelectedActionButton agrees. The
 * layout helpers stack the visible buttons vertically below the message panel, and the Up and Down
 * keys move the selection among them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.Layout;
using ActivityGUIElements.FlatGUI.Layout.Utils;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
	public abstract class SelectActionBox : FlatBox
	{
		/// <summary>
		/// Every constructor runs Initialize, which creates the labels, the message panel, the
		/// settings button and the button list that the other members use.
		/// </summary>
		protected SelectActionBox()
			: base()
		{
			Initialize();
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so Name is set only after Initialize has
		/// named the child controls from the type name.
		/// </summary>
		protected SelectActionBox(string name)
			: this()
		{
			Name = name;
		}

		protected SelectActionBox(ActionEventArgs args)
		{
			Initialize();
		}

		/// <summary>
		/// In the subclasses here, this must run before SetActions, because their button placement
		/// writes into the layout it builds.
		/// </summary>
		protected abstract void ConstructLayout();

		#region Customization button settings
		/// <summary>
		/// Created in Initialize and settable only here; subclasses move them into their own
		/// layouts.
		/// </summary>
		protected ActivityGUIElements.FlatGUI.FlatLabel TitleLabel
		{
			get;
			private set;
		}

		protected ActivityGUIElements.FlatGUI.FlatLabel MessageLabel
		{
			get;
			private set;
		}

		/// <summary>
		/// Hidden after Initialize. LayoutActionButtons pins it near the top right corner.
		/// </summary>
		public ActivityGUIElements.FlatGUI.FlatImageButton SettingsButton
		{
			get;
			private set;
		}
		#endregion


		public virtual void SetTitle(string titleText)
		{
			TitleLabel.Text = titleText;
		}

		public virtual void SetMessage(string messageText)
		{
			MessageLabel.Text = messageText;
		}

		/// <summary>
		/// Returns the ActionResult stored on the selected button, which CreateActionButton set to
		/// the ActionType as an int. It needs a selected button to read from.
		/// </summary>
		public virtual int SelectedAction
		{
			get
			{
				return SelectedActionButton.ActionResult;
			}
		}

		/// <summary>
		/// Looks up the button by type and clicks it through the normal click path, so validation
		/// still applies. A miss sets SelectedActionButton to null. A return of true only means a
		/// button was found, not that the box closed.
		/// </summary>
		public bool CloseWithSelectedAction(ActionType type)
		{
			SelectedActionButton = GetActionButton(type);

			if (SelectedActionButton == null)
			{
				return false;
			}

			OnActionButtonClicked(SelectedActionButton, null);

			return true;
		}

		/// <summary>
		/// Enter triggers the selected button only while it is enabled, so disabling the buttons
		/// blocks that key.
		/// </summary>
		public void EnableActionButtons(bool enabled)
		{
			foreach (var button in ActionButtons)
			{
				button.Enabled = enabled;
			}
		}

		#region Action buttons
		/// <summary>
		/// Holds the buttons in the order SetActions added them. That order drives layout,
		/// arrow-key cycling and ties in GetActionButton.
		/// </summary>
		protected List<FlatImageButton> ActionButtons
		{
			get;
			private set;
		}

		/// <summary>
		/// Button reported by SelectedAction and triggered by Enter. It is set by SetActions, by
		/// clicks and arrow keys, and by the fallback in LayoutActionButtons.
		/// </summary>
		protected FlatImageButton SelectedActionButton
		{
			get;
			set;
		}

		/// <summary>
		/// Triggered by the Escape key; null when no action is marked as escape.
		/// </summary>
		protected FlatImageButton EscapeActionButton
		{
			get;
			set;
		}

		/// <summary>
		/// Set to -3 in Initialize. Subtracting it in the text-width formulas widens the label
		/// limit by 3 pixels.
		/// </summary>
		protected int AdditionalLeftTextPadding
		{
			get;
			private set;
		}

		protected int GapTitleLabelToMessageLabel
		{
			get;
			private set;
		}

		/// <summary>
		/// Set to 30 in Initialize and read only by GetLocationOfFirstActionButton.
		/// </summary>
		private int GapMessageLabelToFirstActionButton;

		protected int GapBetweenActionButtons
		{
			get;
			private set;
		}
		/// <summary>
		/// Both this and FixedActionButtonWidth are set by CreateActionButton from the shared
		/// button template. A template width of 0 or less means buttons are sized to the box
		/// instead.
		/// </summary>
		protected bool UseFixedActionButtonWidth
		{
			get;
			private set;
		}

		protected int FixedActionButtonWidth
		{
			get;
			private set;
		}

		/// <summary>
		/// Auto-sizing top-down panel holding MessageLabel. Subclasses may add more controls to it,
		/// and the first action button is placed below its bottom edge.
		/// </summary>
		protected System.Windows.Forms.Control MessageLabelPanel
		{
			get;
			private set;
		}
		#endregion

		#region Action button methods
		/// <summary>
		/// Existing buttons are removed first, and layout stays suspended across the loop. If
		/// several actions are marked as default, the last one wins. Because of the else branch, an
		/// action marked both default and escape becomes only the default.
		/// </summary>
		protected void SetActions(List<Action> actions)
		{
			ClearAction();
			SelectedActionButton = null;
			EscapeActionButton = null;
			SuspendLayout();
			for (var i = 0; i < actions.Count; i++)
			{
				var actionButton = CreateActionButton(actions[i]);
				AddActionButton(actionButton);

				if (actions[i].IsDefaultAction)
				{
					SelectedActionButton = actionButton;
				}
				else if (actions[i].IsEscapeAction)
				{
					EscapeActionButton = actionButton;
				}
			}
			ResumeLayout();
		}

		/// <summary>
		/// Removes buttons from this control's own Controls, matching where the base
		/// AddActionButtonToLayout puts them. Subclasses that place buttons elsewhere override
		/// this.
		/// </summary>
		protected virtual void ClearAction()
		{
			SuspendLayout();
			for (var i = 0; i < ActionButtons.Count; i++)
			{
				Controls.Remove(ActionButtons[i]);
			}
			ActionButtons.Clear();
			ResumeLayout();
		}

		/// <summary>
		/// Builds a button whose ActionResult is the ActionType value. The shared template is
		/// applied first, then, for most types, a category template and a type-specific style, in
		/// that order. Types without a case keep only the shared template.
		/// </summary>
		protected FlatImageButton CreateActionButton(int actionType, string buttonText)
		{
			var actionButton = new FlatImageButton { ButtonText = buttonText, ActionResult = actionType };
			Customization.Apply("ActionButtonTemplate", actionButton, buttonText, string.Empty);
			// Width is read after only the shared template, so the per-type styles below cannot
			// change the fixed width. Every call overwrites both properties.
			UseFixedActionButtonWidth = (actionButton.Width > 0);
			FixedActionButtonWidth = actionButton.Width;

			// Cancel, No, Abort and Delete get the cancel template. Ok, Yes, Continue, Scan2D,
			// Scan3D, Retry and StartVestibularScan get the OK template. The remaining cases get
			// only their own style.
			switch ((ActionType)actionType)
			{

				case ActionType.Cancel:
					Customization.Apply("ActionButtonCancelTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonCancel", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Ok:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonOK", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Yes:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonYes", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Continue:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonContinue", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Scan2D:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonScan2D", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Scan3D:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonScan3D", actionButton, buttonText, string.Empty);
					break;

				case ActionType.No:
					Customization.Apply("ActionButtonCancelTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonNo", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Retry:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonRetry", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Abort:
					Customization.Apply("ActionButtonCancelTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonAbort", actionButton, buttonText, string.Empty);
					break;

				case ActionType.StartOver:
					Customization.Apply("ActionButtonStartOver", actionButton, buttonText, string.Empty);
					break;

				case ActionType.StartVestibularScan:
					Customization.Apply("ActionButtonOKTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonStartVestibularScan", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Repeat:
					Customization.Apply("ActionButtonRepeat", actionButton, buttonText, string.Empty);
					break;

				case ActionType.RescanMode:
					Customization.Apply("ActionButtonRescanMode", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Skip:
					Customization.Apply("ActionButtonSkip", actionButton, buttonText, string.Empty);
					break;

				case ActionType.CopyScan2D:
					Customization.Apply("ActionButtonCopyScan2D", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Delete:
					Customization.Apply("ActionButtonCancelTemplate", actionButton, buttonText, string.Empty);
					Customization.Apply("ActionButtonDelete", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Matching:
					Customization.Apply("ActionButtonMatching", actionButton, buttonText, string.Empty);
					break;

				case ActionType.StandardScan:
					Customization.Apply("ActionButtonStandardScan", actionButton, buttonText, string.Empty);
					break;

				case ActionType.AllInScan:
					Customization.Apply("ActionButtonAllInScan", actionButton, buttonText, string.Empty);
					break;

				case ActionType.FullImpression:
					Customization.Apply("ActionButtonFullImpression", actionButton, buttonText, string.Empty);
					break;

				case ActionType.FullImpressionInOcclusion:
					Customization.Apply("ActionButtonFullImpressionInOcclusion", actionButton, buttonText, string.Empty);
					break;

				case ActionType.IntercuspArticulation:
					Customization.Apply("ActionButtonIntercuspArticulation", actionButton, buttonText, string.Empty);
					break;

				case ActionType.StartFreeMode:
					Customization.Apply("ActionButtonStartFreeMode", actionButton, buttonText, string.Empty);
					break;

				case ActionType.Ignore:
					Customization.Apply("ActionIgnore", actionButton, buttonText, string.Empty);
					break;
			}

			return actionButton;
		}

		/// <summary>
		/// Adds the action's tooltip on top of the int-based overload.
		/// </summary>
		protected FlatImageButton CreateActionButton(Action action)
		{
			var actionButton = CreateActionButton((int)action.Type, action.ButtonText);
			actionButton.ToolTipText = action.ToolTipText;
			return actionButton;
		}

		/// <summary>
		/// The button joins the click path and the ActionButtons list before the overridable
		/// placement, so every placed button also takes part in Enter, the arrow keys and lookup.
		/// </summary>
		protected void AddActionButton(FlatImageButton actionButton)
		{
			actionButton.Click += OnActionButtonClicked;
			ActionButtons.Add(actionButton);
			AddActionButtonToLayout(actionButton);
			UpdateLayout(); // VERY IMPORTANT!, else there will be problems when there are many buttons.
		}
		#endregion

		#region Layout methods
		protected virtual void AddTitleToLayout(Control titleControl)
		{
			Controls.Add(titleControl);
		}

		/// <summary>
		/// The default placement adds the button directly into this control. The subclasses here
		/// override it to use their layout areas.
		/// </summary>
		protected virtual void AddActionButtonToLayout(Control button)
		{
			Controls.Add(button);
		}

		/// <summary>
		/// Called from each constructor. The spacing values are fixed here. Labels get their
		/// default fonts first, then base-class and subclass customization, then colors and fonts
		/// from the SelectActionBox section.
		/// </summary>
		protected void Initialize()
		{
			SuspendLayout();

			string className = typeof(SelectActionBox).Name;
			string subClassName = GetType().Name;

			GapMessageLabelToFirstActionButton = 30;
			AdditionalLeftTextPadding = -3;
			GapTitleLabelToMessageLabel = 30;
			GapBetweenActionButtons = 10;

			SelectedActionButton = null;
			EscapeActionButton = null;
			ActionButtons = new List<FlatImageButton>();

			TitleLabel = new FlatLabel
			{
				AutoSize = true,
				Font = new Font(Font.FontFamily, 14, FontStyle.Bold),
				BackColor = Color.Transparent
			};

			// The first key uses the base class name and so applies to every subclass. The second
			// call runs after Name is changed to the subclass name, so a subclass can add its own
			// styling.
			Customization.Apply(className + "TitleLabel", TitleLabel, string.Empty);
			TitleLabel.Name = subClassName + "TitleLabel";
			Customization.Apply(TitleLabel, string.Empty);

			MessageLabel = new FlatLabel
			{
				AutoSize = true,
				Font = new Font(Font.FontFamily, 10, FontStyle.Bold),
				Text = ""
			};
			Customization.Apply(className + "MessageLabel", MessageLabel, string.Empty);
			MessageLabel.Name = subClassName + "MessageLabel";
			Customization.Apply(MessageLabel, string.Empty);

			var messageLabelPanel =  new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.TopDown,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				BackColor = Color.Transparent
			};

			messageLabelPanel.Controls.Add(MessageLabel);
			MessageLabelPanel = messageLabelPanel;

			// The base-class key goes first, then the subclass key, the same two-level order used
			// for the labels.
			Customization.Apply(typeof(SelectActionBox).Name +"MessageLabelPanel", MessageLabelPanel);
			Customization.Apply(GetType().Name + "MessageLabelPanel", MessageLabelPanel);

			

			// These reads come after the per-control customization above, so values from the
			// SelectActionBox section are applied last.
			TitleLabel.ForeColor = Customization.GetColorOrDefault("SelectActionBox", "TitleColor", TitleLabel.ForeColor);
			TitleLabel.Font = Customization.GetFont("SelectActionBox", "TitleFont", TitleLabel.Font);
			MessageLabel.ForeColor = Customization.GetColorOrDefault("SelectActionBox", "MessageColor", MessageLabel.ForeColor);
			MessageLabel.Font = Customization.GetFont("SelectActionBox", "MessageFont", MessageLabel.Font);
			MessageLabel.BackColor = Color.Transparent;
			Customization.Apply(typeof(SelectActionBox).Name, this);

			// Hidden by default. s_resources is already set here, because static initializers run
			// before any constructor.
			SettingsButton = new FlatImageButton { Visible = false };
			Customization.Apply("SettingsButtonInSelectActionBox", SettingsButton, string.Empty, s_resources.SettingsButtonToolTip);
			SettingsButton.Name = subClassName + "SettingsButton";

			ResumeLayout();
		}

		/// <summary>
		/// Searches the requested types in argument order, so argument order beats list order. With
		/// ActionButtons [Yes, Ok], GetActionButton(Ok, Yes) returns the Ok button. Returns null
		/// when nothing matches or no types are given.
		/// </summary>
		protected FlatImageButton GetActionButton(params ActionType[] actionResultsToGet)
		{
			return actionResultsToGet.SelectMany(result => ActionButtons.Where(button => button.ActionResult == (int)result)).FirstOrDefault();
		}

		/// <summary>
		/// -1 means no fixed width. The callers treat any value of 0 or less as "fill the available
		/// width".
		/// </summary>
		protected int GetActionButtonWidth()
		{
			if (UseFixedActionButtonWidth == false)
			{
				return -1;
			}

			return FixedActionButtonWidth;
		}

		public virtual bool ValidateSelectedActionButton(bool showErrorInToolTip)
		{
			return true;
		}

		/// <summary>
		/// Scans from the end and skips hidden buttons; returns null when no button is visible.
		/// </summary>
		protected FlatImageButton GetLastActionButton()
		{
			FlatImageButton lastButton = null;

			for (int actionPos = ActionButtons.Count - 1; actionPos >= 0; --actionPos)
			{
				if (ActionButtons[actionPos].Visible)
				{
					lastButton = ActionButtons[actionPos];
					break;
				}
			}

			return lastButton;
		}

		/// <summary>
		/// Example: a panel at Y 50 with height 40 gives 50 + 40 + 30 + 10 = 130. X is 0, and
		/// LayoutActionButtons adds the box's left offset.
		/// </summary>
		protected Point GetLocationOfFirstActionButton()
		{
			var actionButtonX = 0;
			var actionButtonY = MessageLabelPanel.Location.Y + MessageLabelPanel.Height + GapMessageLabelToFirstActionButton + GapBetweenActionButtons;

			return new Point(actionButtonX, actionButtonY);
		}

		/// <summary>
		/// Places a new button below the last visible one, or at the first-button spot when no
		/// button is visible.
		/// </summary>
		protected Point GetLocationOfNextActionButton()
		{
			var lastButton = GetLastActionButton();
			if (GetLastActionButton() == null)
			{
				return GetLocationOfFirstActionButton();
			}

			var actionButtonX = lastButton.Location.X;
			var actionButtonY = lastButton.Location.Y + lastButton.Height + GapBetweenActionButtons;

			return new Point(actionButtonX, actionButtonY);
		}

		protected void LayoutTitle(Point topLeftOfSelectActionBox)
		{

			if (TitleLabel == null)
			{
				return;
			}

			var padding = GetPadding();

			TitleLabel.Location = new Point(topLeftOfSelectActionBox.X, topLeftOfSelectActionBox.Y);
			// With Width 400 and left and right padding of 20, the limit is 400 - 20 + 3 - 20 =
			// 363 pixels wide. The 2000 height cap lets long text wrap downward instead of
			// widening the box.
			TitleLabel.MaximumSize = new Size(Width - padding.Left - AdditionalLeftTextPadding - padding.Right, 2000);
		}

		protected void LayoutMessage(Point topLeftOfSelectActionBox)
		{
			if (MessageLabel == null)
			{
				return;
			}

			var padding = GetPadding();
			// The panel sits below the title by the title's current height plus 30.
			MessageLabelPanel.Location = new Point(topLeftOfSelectActionBox.X,
													topLeftOfSelectActionBox.Y + TitleLabel.Height + GapTitleLabelToMessageLabel);
			MessageLabel.MaximumSize = new Size(Width - padding.Left - AdditionalLeftTextPadding - padding.Right, 2000);
		}

		protected void LayoutActionButtons(Point topLeftOfSelectActionBox)
		{
			if (ActionButtons == null || SettingsButton == null)
			{
				return;
			}

			// Falls back to the first button, even a hidden one, when no default was set. The
			// selection is then shown as toggled.
			if (SelectedActionButton == null && ActionButtons.Count > 0)
			{
				SelectedActionButton = ActionButtons[0];
			}

			if (SelectedActionButton != null)
			{
				SelectedActionButton.Toggled = true;
			}

			var padding = GetPadding();

			FlatImageButton lastButton = null;

			// Hidden buttons are skipped and take no space. Each visible button goes below the
			// previous visible one by that button's height plus the gap.
			for (var actionPos = 0; actionPos < ActionButtons.Count; actionPos++)
			{
				var button = ActionButtons[actionPos];

				if (button.Visible == false)
				{
					continue;
				}

				Point buttonLocation;
				if (lastButton == null)
				{
					buttonLocation = GetLocationOfFirstActionButton();
					buttonLocation.X += topLeftOfSelectActionBox.X;
				}
				else
				{
					buttonLocation = new Point(lastButton.Location.X,
												lastButton.Location.Y + lastButton.Height + GapBetweenActionButtons);
				}

				button.Location = buttonLocation;
				// With a fixed template width, every button gets that width. Otherwise each button
				// stretches from the left offset to the right padding.
				button.Width = GetActionButtonWidth() > 0 ? GetActionButtonWidth() : Width - padding.Right - topLeftOfSelectActionBox.X;

				lastButton = button;
			}

			// Pinned 30 pixels in from the right edge, at the top padding, regardless of where the
			// buttons are.
			SettingsButton.Location = new Point(Width - SettingsButton.Width - 30, Padding.Top);

			// The box resizes to end just below the last visible button only when FixedHeight is
			// negative. With no visible buttons the height stays as it is.
			if (lastButton != null && FixedHeight < 0)
			{
				Height = lastButton.Location.Y + lastButton.Height + padding.Bottom;
			}
		}

		/// <summary>
		/// With a fixed button width, left and right padding center that width: Width 400 and
		/// buttons 200 give 100 on each side. Otherwise the control's own Padding is used. Top and
		/// bottom always come from Padding.
		/// </summary>
		protected Padding GetPadding()
		{
			int left, right;

			var actionButtonsWidth = GetActionButtonWidth();
			if (actionButtonsWidth > 0)
			{
				left = (int)((Width - actionButtonsWidth) * 0.5);
				right = (int)((Width - actionButtonsWidth) * 0.5);
			}
			else
			{
				left = Padding.Left;
				right = Padding.Right;
			}

			var padding = new Padding(left, Padding.Top, right, Padding.Bottom);
			return padding;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// All selection paths end here. The sender becomes the selection, and the box closes only
		/// if validation accepts it. The base validation always accepts, so overrides can keep the
		/// box open.
		/// </summary>
		private void OnActionButtonClicked(Object sender, EventArgs e)
		{
			SelectedActionButton = (FlatImageButton)sender;
			if (ValidateSelectedActionButton(true))
			{
				Close();
			}
		}
		#endregion

		/// <summary>
		/// Clears the toggle and finds the current index (0 if the button is not found). It then
		/// steps forward with wraparound, past hidden buttons. With three buttons and the third
		/// selected, the first becomes selected. The loop stops only on a visible button.
		/// </summary>
		private void SelectNextActionButton()
		{
			SelectedActionButton.Toggled = false;

			int currentIndex = 0;
			for (var i = 0; i < ActionButtons.Count; i++)
			{
				if (SelectedActionButton == ActionButtons[i])
				{
					currentIndex = i;
					break;
				}
			}
			SelectedActionButton = null;

			var nextIndex = currentIndex;

			while (SelectedActionButton == null)
			{
				nextIndex += 1;
				if (nextIndex >= ActionButtons.Count)
				{
					nextIndex = 0;
				}

				if (ActionButtons[nextIndex].Visible == false)
				{
					continue;
				}

				SelectedActionButton = ActionButtons[nextIndex];
			}

			SelectedActionButton.Toggled = true;
		}

		/// <summary>
		/// Same steps as SelectNextActionButton, but moving backward; from the first button it
		/// wraps to the last visible one.
		/// </summary>
		private void SelectPreviousActionButton()
		{
			SelectedActionButton.Toggled = false;

			int currentIndex = 0;
			for (var i = 0; i < ActionButtons.Count; i++)
			{
				if (SelectedActionButton == ActionButtons[i])
				{
					currentIndex = i;
					break;
				}
			}
			SelectedActionButton = null;

			var nextIndex = currentIndex;

			while (SelectedActionButton == null)
			{
				nextIndex -= 1;
				if (nextIndex < 0)
				{
					nextIndex = ActionButtons.Count - 1;
				}

				if (ActionButtons[nextIndex].Visible == false)
				{
					continue;
				}

				SelectedActionButton = ActionButtons[nextIndex];
			}

			SelectedActionButton.Toggled = true;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			//check if shift or ctrl key has been pressed
			var modifierKeys = ModifierKeys;
			// The comparison is exact: keys are ignored when only Shift or only Control is held,
			// but not when both are held.
			var controlKeyIsPressed = modifierKeys == Keys.Shift || modifierKeys == Keys.Control;

			if (controlKeyIsPressed)
			{
				return;
			}

			switch (e.KeyChar)
			{
				//escape
				case (char)27:
					// Character 27 is Escape. Nothing happens when no action was marked as escape.
					if (EscapeActionButton != null)
					{
						OnActionButtonClicked(EscapeActionButton, null);
					}

					break;

				//enter
				case '\r':
					// Enter acts only on an enabled selection.
					if (SelectedActionButton != null && SelectedActionButton.Enabled)
					{
						OnActionButtonClicked(SelectedActionButton, null);
					}

					break;
			}
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			// A multi-line text box, such as the notes or the about text, keeps the arrow keys.
			if (SelectedActionButton != null && !(FromChildHandle(msg.HWnd) is TextBoxBase { Multiline: true }))
			{
				// Returning true consumes the arrow key. Arrow keys combined with modifiers do not
				// match and go to the base handling.
				switch (keyData)
				{
					case Keys.Up:
						SelectPreviousActionButton();
						return true;

					case Keys.Down:
						SelectNextActionButton();
						return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Static, so it is initialized before any instance constructor reaches Initialize, which
		/// reads the settings tooltip from it.
		/// </summary>
		private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
	}
}
