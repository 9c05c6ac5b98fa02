/*
 * Contract for a settings dialog shown modally over an owner form.
 */
using System.Windows.Forms;
namespace ActivityGUIElements
{
    public interface ISettingsDialog
    {
        DialogResult ShowModal(Form owner);
    }
}
