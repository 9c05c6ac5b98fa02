/*
 * A digits-only text box for unsigned 64-bit values between MinimumValue and MaximumValue. The
 * constructor installs an inclusive filter of the ten ASCII digits, and each maximum change
 * recomputes MaxLength from the digit count of that maximum. Digit keys and characters are
 * accepted before the base checks, and pasted text must parse as a ulong. Leaving the box with
 * Value out of range shows a message and cancels validation. Once validated, the text is
 * reformatted, padded with leading zeros to MaxLength after DisplayPlaceHolderDigits has been
 * called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SO_Text;


namespace RalsaVia
{
    /// <summary>
    /// <em>(RalsaVia)</em>
    /// <br><strong>class IntegralTextBox : FilteringTextBox</strong>
    /// <p>Implements the display, edit, and validate functionality of FilteringTextBox to
    /// ensure the input is a positive integral number of a certain range for input.  Uses a TextFilter
    /// to implement the limits by sanitizing the input before display and acceptance for entry into
    /// the edit test.
    /// </p>
    /// </summary>
    public class IntegralTextBox : FilteringTextBox
    {
        #region Members (Private)
        private ulong myMinimumValue;
        private ulong myMaximumValue;
        private bool myIsToDisplayPlaceHolderDigits;
        #endregion



        #region Methods (Public)
        public IntegralTextBox() : base()
        {
            myIsToDisplayPlaceHolderDigits = false;
            myMinimumValue = UInt64.MinValue;
            myMaximumValue = UInt64.MaxValue;
            // updateMaxLength runs before the filter is set, using the full ulong range as the
            // maximum.
            updateMaxLength();
            const string numberCharacters = "0123456789";
            SetFilter(new TextFilter(numberCharacters), true);
        }

        /// <summary>
        /// Padding applies from the next Value assignment or successful validation on.
        /// </summary>
        public void DisplayPlaceHolderDigits()
        {
            myIsToDisplayPlaceHolderDigits = true;
        }
        #endregion



        #region Properties (public)
        public ulong MinimumValue
        {
            get { return myMinimumValue; }
            set 
            {
                myMinimumValue = value;
                updateMaxLength();
            }
        }

        public ulong MaximumValue
        {
            get { return myMaximumValue; }
            set
            {
                // Only this setter compares the two bounds; MinimumValue accepts any value. A
                // maximum below the current minimum is rejected with a message box, and the old
                // maximum is kept.
                if (value < myMinimumValue)
                {
                    MessageBox.Show(string.Format(
                        "The maximum value to have been set, &quot;{0}&quot;, is less than the minimum value, &quot;{1}&quot;!",
                        value.ToString(), myMinimumValue.ToString()),
                        "Maximum value less than minimum value", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                myMaximumValue = value;
                updateMaxLength();
            }
        }
        #endregion

        #region Private helpers
        private void updateMaxLength()
        {
            double power = 1;

            // Counts digits by raising the power of ten until it exceeds the maximum, stopping at
            // 19 at most. For 9 the loop never runs and MaxLength is 1; for 100 it steps to 2,
            // then to 3, and stops because 100 is less than 1000.
            for (; myMaximumValue >= (ulong)Math.Pow(10.0, power) && power < 19; power += 1);
            MaxLength = (int)power;
        }
        #endregion



        #region Properties (public) continued
        public ulong Value
        {
            get 
            {
                try
                {
                    // Empty text, non-digits and values past the ulong range all throw here and
                    // read as 0, so an empty box is checked against MinimumValue as zero.
                    return Convert.ToUInt64(Text);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // The current getFormat may pad the value with zeros.
                Text = string.Format(getFormat(), value);
                Invalidate();
            }
        }
        #endregion

        #region Private helper functions
        private string getFormat()
        {
            // With padding and MaxLength 3 the format is "{0:000}", so 7 shows as "007". Otherwise
            // the specifier is empty and the value prints as plain digits.
            string format = "{0:";
            if (myIsToDisplayPlaceHolderDigits)
            {
                for (int i = 0; i < MaxLength; i++)
                {
                    format += "0";
                }
            }
            return format + "}";
        }
        #endregion


        #region Overloaded functions
        protected override bool isKeyAllowed(Keys keysToCheck)
        {
            // Key codes 48–57 are the top-row digit keys and 96–105 the numeric keypad digits.
            // With Shift held the top row types symbols, so those keys go to the base check
            // instead.
            bool checkNumpadKeyAsDigit =
                Keys.Shift != ModifierKeys &&
                ((48 <= (int)keysToCheck && (int)keysToCheck <= 57) ||
                (96 <= (int)keysToCheck && (int)keysToCheck <= 105));
            if (checkNumpadKeyAsDigit)
            {
                return true;
            }

            return base.isKeyAllowed(keysToCheck);
        }

        protected override bool isCharacterAllowed(char charToCheck)
        {
            // Digits are accepted without consulting the filter.
            if (char.IsDigit(charToCheck))
            {
                return true;
            }

            return base.isCharacterAllowed(charToCheck);
        }

        protected override bool checkTextValid(string controlText)
        {
            try
            {
                // Only parse success matters, so a paste whose result would exceed ulong, such as
                // twenty nines, fails.
                Convert.ToUInt64(controlText);
            }
            catch
            {
                return false;
            }

            return true;
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // Range checks run before base validation, and unparsable text counts as 0 through
            // Value.
            ulong value = Value;

            if (value < myMinimumValue)
            {
                MessageBox.Show(string.Format("The value may not be less than {0}", myMinimumValue),
                    "Value Too Small", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            else if (value > myMaximumValue)
            {
                MessageBox.Show(string.Format("The value may not be greater than {0}", myMaximumValue),
                    "Value Too Large", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }

            base.OnValidating(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            // Rewrites the text in canonical form: "0042" becomes "42", or "042" with place
            // holders and MaxLength 3.
            Text = getText();
            base.OnValidated(e);
        }

        /// <summary>
        /// Formats the current value for display.
        /// </summary>
        /// <returns>The formatted value of this text box</returns>
        protected string getText()
        {
            return string.Format(getFormat(), Value);
        }
        #endregion
    }
}
