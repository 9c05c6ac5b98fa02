/*
 * Shows a modal OK-only box over the owner form with the MapFX Pro upgrade title and message from
 * the resource manager, returning once it is closed.
 */
namespace Activity.Dialogs
{
    public static class ActivationCodeMissingForMapFxProUpgrade
    {
        public static void Show(System.Windows.Forms.Form owner)
        {
            SO.Resources.ResourceManager texts = SO.Resources.ResourceManager.Instance;
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(texts.ActivationCodeMissingForMapFxProUpgrade_DialogTitle, texts.ActivationCodeMissingForMapFxProUpgrade_DialogMessage)
                .ShowModal(owner);
        }
    }
}
