/*
 * Info screen with five buttons. Each button logs its own analytics click event and then opens a
 * configured link, except the email button, which adds a mail view with a fixed subject and
 * recipient. Both enter and exit log regardless of the background flag, so a timed view event
 * starts on every entry and ends on every exit, including moves to and from the background.
 */
using UnityEngine;
using Shared;

using InfoScreen;

namespace InfoScreen
{
	public class InfoScreenUi : UiObject
	{
	    [SerializeField] private UiItem _facebookButton = null;
		[SerializeField] private UiItem _twitterButton = null;
		[SerializeField] private UiItem _emailButton = null;
		[SerializeField] private UiItem _signUpButton = null;
		[SerializeField] private UiItem _termsButton = null;

		public override void Start()
		{
            base.Start();

			initUiItem(_facebookButton);
		    _facebookButton.OnClickEvent += onClickFacebookButton;

			initUiItem(_twitterButton);
		    _twitterButton.OnClickEvent += onClickTwitterButton;

			initUiItem(_emailButton);
			_emailButton.OnClickEvent += onClickEmailButton;

			initUiItem(_signUpButton);
			_signUpButton.OnClickEvent += onClickSignUpButton;

			initUiItem(_termsButton);
			_termsButton.OnClickEvent += onClickTermsButton;
        }

		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			// Paired with EndTimedEvent in onExit under the same event name; the two must stay in
			// step.
			FlurryAnalytics.LogTimedEvent(AppText.Analytics_InfoScreen_View);
		}

		public override void onExit(bool toBackground)
		{
			base.onExit(toBackground);

			FlurryAnalytics.EndTimedEvent(AppText.Analytics_InfoScreen_View);
		}

        private void onClickFacebookButton(UiItem button)
        {
			FlurryAnalytics.LogEvent(AppText.Analytics_InfoScreen_Click_Facebook);

            // The click is logged before the link is opened, so the event is recorded before
            // control passes to the link.
            NativeTool.OpenUrl(AppText.Url_Facebook);
        }

        private void onClickTwitterButton(UiItem button)
        {
			FlurryAnalytics.LogEvent(AppText.Analytics_InfoScreen_Click_Twitter);

            NativeTool.OpenUrl(AppText.Url_Twitter);
        }

        private void onClickEmailButton(UiItem button)
        {
			FlurryAnalytics.LogEvent(AppText.Analytics_InfoScreen_Click_Email);

            // A new MailView component is added on each click; its subject and recipient are set
            // right after it is added.
            MailView mailView = gameObject.AddComponent<MailView>();
            mailView.Subject = "Rewind Feedback";
            mailView.addRecipient("feedback@studio.example");
        }

        private void onClickSignUpButton(UiItem button)
        {
			FlurryAnalytics.LogEvent(AppText.Analytics_InfoScreen_Click_SignUp);

            NativeTool.OpenUrl(AppText.Url_SignUp);
        }

		private void onClickTermsButton(UiItem button)
		{
			FlurryAnalytics.LogEvent(AppText.Analytics_InfoScreen_Click_Terms);

			NativeTool.OpenUrl(AppText.Url_Terms);
		}
	}
}
