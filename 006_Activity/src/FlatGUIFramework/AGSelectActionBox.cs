/*
 * A selection box that shows a title, a message and a set of actions. The title, message and
 * buttons are placed in one column indented from the left padding. The constructors that take
 * content set the title, message and actions and then call ConstructLayout. The parameterless
 * constructor does neither.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ActivityControl.Actions;
using SO_Resources;

namespace FlatGUIFramework
{
    sealed class AGSelectActionBox : SelectActionBox
    {
        public AGSelectActionBox() : base()
        {
        }

        public AGSelectActionBox(string title, string message, List<Action> actions) : base()
        {
            SetTitle(title);
            SetMessage(message);
            SetActions(actions);
            ConstructLayout();
        }

        public AGSelectActionBox(ActionEventArgs args) : base(args)
        {
            SetTitle(args.Title);
            SetMessage(args.Message);
            SetActions(args.Actions);
            ConstructLayout();
        }

        protected override void UpdateLayout()
        {
            // The base layout runs first; the lines below then reposition the title, message and
            // buttons from one anchor point.
            base.UpdateLayout();

            Padding padding = GetPadding();

            // Adjust title, message and buttons to be in horizontal alignment
            Point textAndButtonLocation = new Point(padding.Left + AdditionalLeftTextPadding,
                                                    padding.Top);
            
            LayoutTitle(textAndButtonLocation);
            LayoutMessage(textAndButtonLocation);
            LayoutActionButtons(textAndButtonLocation);
        }

        protected override void ConstructLayout()
        {
            // Only the title, message panel and settings button are added here.
            Controls.Add(TitleLabel);
            Controls.Add(MessageLabelPanel);
            Controls.Add(SettingsButton);
        }
    }
}
