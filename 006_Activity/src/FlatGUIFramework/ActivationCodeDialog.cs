/*
 * Wraps a factory-made text input dialog for entering an activation code. The dialog starts with
 * empty text and uses the caller's function as its validator, and Show returns the chosen action.
 */
using System;
using ActivityControl.Actions;
using SO.Resources;

namespace FlatGUIFramework
{
    internal sealed class ActivationCodeDialog
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        private readonly InputTextDialog m_dialog;

        /// <summary>
        /// Reads the input field live, so after Show it holds what the user typed.
        /// </summary>
        public string Text => m_dialog.InputFieldText;

        public ActivationCodeDialog(Func<string, string> validateAndSaveCode)
        {
            this.m_dialog = GUIFactory.CreateInputTextDialog(s_resources.AddActivationCodeTitle,
                s_resources.AddActivationCodePrompt, "", validateAndSaveCode);
        }

        public ActionType Show(System.Windows.Forms.Form owner)
        {
            this.m_dialog.ShowModal(owner);
            return (ActionType) this.m_dialog.SelectedAction;
        }
    }
}
