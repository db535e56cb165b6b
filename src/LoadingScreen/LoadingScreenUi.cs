/*
 * Loading screen that only times an analytics view event, starting it on every entry and ending it
 * on every exit.
 */
using Shared;

namespace LoadingScreen
{
    public class LoadingScreenUi : UiObject
    {
		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			FlurryAnalytics.LogTimedEvent(AppText.Analytics_LoadingScreen_View);
		}

		public override void onExit(bool toBackground)
		{
			base.onExit(toBackground);

			FlurryAnalytics.EndTimedEvent(AppText.Analytics_LoadingScreen_View);
		}
	}
}
