/*
 * A WinForms user control showing one antagonist-alignment check box inside a group box, tied to a
 * DentalArch supplied through SetDentalArch. Changing the check box or calling SetJawType raises
 * ZahnChecked. While a measurement runs with the box checked, IsMeasuring copies the types of
 * teeth 0–15 into UITypes and writes them back when measuring ends. SetDentalArch must come before
 * SetJawType or IsMeasuring, because both use the arch without a null check.
 */
using DentInfoModul;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace DentControlModul
{
    public class DentDefineControl : UserControl
    {
        public enum Status
        {
            Disabled = -1,
            Normal
        }

        private bool m_enabled = true;

        private DentalArch m_dentalArch;

        public eMType[] UITypes;

        public bool m_measuring;

        /// <summary>
        /// Holds the check state at the moment measuring began, so the tooth types are restored
        /// only if a snapshot was taken.
        /// </summary>
        private bool m_typesSaved;

        public bool bCheckAntagonistAlignment;

        public CheckBox cbAntagonistAlignment;

        private GroupBox grErsatz;

        public event Action ZahnChecked;

        public DentDefineControl()
        {
            m_measuring = false;
            this.InitializeComponent();
            // Sized 16 to match the index range 0–15 used by both loops in IsMeasuring.
            UITypes = new eMType[16];
            bCheckAntagonistAlignment = false;
        }

        public void SetDentalArch(DentalArch dentalArch)
        {
            m_dentalArch = dentalArch;
        }

        /// <summary>
        /// Deactivating stores the check state in bCheckAntagonistAlignment and clears the box if
        /// it is enabled. Reactivating re-checks the box only when that stored flag is set and the
        /// box is enabled.
        /// </summary>
        public virtual bool Active
        {
            set
            {
                if (value)
                {
                    if (bCheckAntagonistAlignment && cbAntagonistAlignment.Enabled)
                    {
                        cbAntagonistAlignment.Checked = true;
                        return;
                    }
                }
                else
                {
                    bCheckAntagonistAlignment = cbAntagonistAlignment.Checked;
                    if (bCheckAntagonistAlignment && cbAntagonistAlignment.Enabled)
                    {
                        cbAntagonistAlignment.Checked = false;
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DentDefineControl));
            this.grErsatz = new GroupBox();
            this.cbAntagonistAlignment = new CheckBox();
            this.grErsatz.SuspendLayout();
            base.SuspendLayout();
            this.grErsatz.BackColor = Color.Transparent;
            this.grErsatz.Controls.Add(this.cbAntagonistAlignment);
            this.grErsatz.FlatStyle = FlatStyle.Flat;
            componentResourceManager.ApplyResources(this.grErsatz, "grErsatz");
            this.grErsatz.Name = "grErsatz";
            this.grErsatz.TabStop = false;
            this.cbAntagonistAlignment.BackColor = Color.Transparent;
            componentResourceManager.ApplyResources(this.cbAntagonistAlignment, "cbAntagonistAlignment");
            this.cbAntagonistAlignment.Name = "cbAntagonistAlignment";
            this.cbAntagonistAlignment.UseVisualStyleBackColor = false;
            this.cbAntagonistAlignment.CheckedChanged += new EventHandler(this.cbAntagonistAlignment_CheckedChanged);
            this.BackColor = SystemColors.Control;
            componentResourceManager.ApplyResources(this, "$this");
            base.Controls.Add(this.grErsatz);
            base.Name = "DentDefineControl";
            this.grErsatz.ResumeLayout(false);
            this.grErsatz.PerformLayout();
            base.ResumeLayout(false);
        }

        public void SetJawType(JawType jawType)
        {
            m_dentalArch.JawType = jawType;
            // Copies the event to a local and falls back to an empty delegate, so the call works
            // even with no subscribers.
            Action zahnChecked = this.ZahnChecked;
            ((zahnChecked != null) ? zahnChecked : delegate
            {
            })();
        }

        public void setEnabled(bool enabled)
        {
            // Returns early on an unchanged value, which skips the redundant control updates.
            if (m_enabled == enabled)
            {
                return;
            }

            cbAntagonistAlignment.Enabled = enabled;
            grErsatz.Enabled = enabled;
            m_enabled = enabled;
        }

        public void IsMeasuring(bool measuring)
        {
            if (measuring == m_measuring)
            {
                return;
            }

            m_measuring = measuring;
            if (measuring)
            {
                m_typesSaved = cbAntagonistAlignment.Checked;
                if (cbAntagonistAlignment.Checked)
                {
                    // Locks the box for the length of the measurement so the snapshot in UITypes
                    // matches the checked state.
                    cbAntagonistAlignment.Enabled = false;
                    for (int num = 0; num < 16; num++)
                    {
                        UITypes[num] = m_dentalArch.GetSingleTooth(num).Type;
                    }
                }
            }
            else if (m_typesSaved && cbAntagonistAlignment.Checked)
            {
                cbAntagonistAlignment.Enabled = true;
                for (int num2 = 0; num2 < 16; num2++)
                {
                    m_dentalArch.GetSingleTooth(num2).Type = UITypes[num2];
                }
            }
        }

        private void cbAntagonistAlignment_CheckedChanged(object sender, EventArgs e)
        {
            // Re-enables the box on every check change, which also happens if Checked changes
            // during a measurement.
            cbAntagonistAlignment.Enabled = true;
            Action zahnChecked = this.ZahnChecked;
            ((zahnChecked != null) ? zahnChecked : delegate
            {
            })();
        }

        public DentalArch getDentalArch()
        {
            return m_dentalArch;
        }
    }
}
