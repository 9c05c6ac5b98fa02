/*
 * Display calls that take no input: show a logo, or a busy screen with a progress value.
 */
namespace ActivityControl.UserInterfaceDevices
{
	public interface ITouchscreenNonInteractiveDisplay
	{
		void ShowLogo();
		bool ShowBusy(float progress = -1);
	}
}
