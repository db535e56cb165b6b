/*
 * Pairs a splash scene, whose expansion-download hook does nothing, with a splash UI. The UI times
 * its display through an analytics event opened on enter and closed on exit.
 */
using Shared;
using UnityEngine;

namespace SplashScreen
{
    public class SplashScreenScene : InitialScene
    {
        protected override void onExpansionFilesDownloaded()
        {}
    }

    public class SplashScreenUi : UiObject
    {
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_SplashScreen_View);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_SplashScreen_View);
        }
    }
}
