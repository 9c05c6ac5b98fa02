/*
 * Holds one button offered to the user: its label, an optional tooltip, the ActionType it stands
 * for, and whether it is the default or the escape action. Each constructor sets every field, and
 * the tooltip is empty unless given. After construction only the tooltip can change.
 */
namespace ActivityControl.Actions
{
	public class Action
	{
		private string myButtonText;
		private string myToolTipText;
		private ActionType myType;

		private bool myIsDefaultAction;
		private bool myIsEscapeAction;

		public Action(string buttonText, ActionType actionType)
		{
			myButtonText = buttonText;
			myToolTipText = string.Empty;
			myType = actionType;

			myIsDefaultAction = false;
			myIsEscapeAction = false;
		}

		/// <summary>
		/// Reads flags from the integer: bit value 1 marks the default action and bit value 2 marks
		/// the escape action. For example, 3 sets both, 2 sets only escape, and other bits are
		/// ignored.
		/// </summary>
		public Action(string buttonText, ActionType actionType, int areThereActionOptionCombinationToBeUsed)
		{
			bool defaultAction = false;
			bool escapeAction = false;

			if ((areThereActionOptionCombinationToBeUsed & 1) == 1)
			{
				defaultAction = true;
			}
			if ((areThereActionOptionCombinationToBeUsed & 2) == 2)
			{
				escapeAction = true;
			}


			myButtonText = buttonText;
			myToolTipText = string.Empty;
			myType = actionType;

			myIsDefaultAction = defaultAction;
			myIsEscapeAction = escapeAction;
		}

		/// <summary>
		/// Chains to the four-argument constructor with escape fixed to false.
		/// </summary>
		public Action(string buttonText, ActionType actionType, bool isDefaultAction)
			: this(buttonText, actionType, isDefaultAction, false)
		{
		}

		public Action(string buttonText,
					  ActionType actionType,
					  bool isDefaultAction,
					  bool isEscapeAction)
		{
			myButtonText = buttonText;
			myToolTipText = string.Empty;
			myType = actionType;

			myIsDefaultAction = isDefaultAction;
			myIsEscapeAction = isEscapeAction;
		}

		public Action(string buttonText,
					  string toolTipText,
					  ActionType actionType,
					  bool isDefaultAction,
					  bool isEscapeAction)
		{
			myButtonText = buttonText;
			myToolTipText = toolTipText;
			myType = actionType;

			myIsDefaultAction = isDefaultAction;
			myIsEscapeAction = isEscapeAction;
		}

		public string ButtonText
		{
			get { return myButtonText; }
		}

		public string ToolTipText
		{
			get { return myToolTipText; }
			set { myToolTipText = value; }
		}

		public ActionType Type
		{
			get { return myType; }
		}

		public bool IsDefaultAction
		{
			get { return myIsDefaultAction; }
		}

		public bool IsEscapeAction
		{
			get { return myIsEscapeAction; }
		}
	}
}
