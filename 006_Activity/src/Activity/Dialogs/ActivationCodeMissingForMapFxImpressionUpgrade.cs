/*
 * Shows a modal OK-only box over the owner form with the MapFX impression upgrade title and
 * message from the resource manager, returning once it is closed.
 */
namespace Activity.Dialogs
{
    public static class ActivationCodeMissingForMapFxImpressionUpgrade
    {
        public static void Show(System.Windows.Forms.Form owner)
        {
            SO.Resources.ResourceManager texts = SO.Resources.ResourceManager.Instance;
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(texts.ActivationCodeMissingForMapFxImpressionUpgrade_DialogTitle, texts.ActivationCodeMissingForMapFxImpressionUpgrade_DialogMessage)
                .ShowModal(owner);
        }
    }
}
