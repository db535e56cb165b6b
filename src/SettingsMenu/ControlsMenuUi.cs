/*
 * Screen for the controls menu. It times how long the screen is shown with an analytics event that
 * is opened on enter and closed on exit.
 */
using Shared;
using TMPro;
using UnityEngine;

namespace SettingsMenu
{
    public class ControlsMenuUi : UiObject
    {
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_ControlsMenu_View);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_ControlsMenu_View);
        }
    }
}
