/*
 * Fades music in and out through a ping-pong action group attached to the sound's game object.
 * onSoundEnter builds the group (trigger event, pause, resume, and a volume tween back to the
 * sound's starting volume over 0.75 seconds) and then zeroes the volume so the tween starts from
 * silence. The exit, background and foreground handlers later look that group up on the sound and
 * flip its Direction. Going to the background reverses it only while a cutscene sequence, the
 * pause menu or the music menu is active.
 */
using UnityEngine;

using Shared;
using Shared.Action;

namespace Shared
{
    public class MusicSoundType : SoundType
    {

        // Public.
        public override void onSoundEnter(Sound sound)
        {
            PingPongGroup fadeInAction = ActionGroup.Create<PingPongGroup>(sound.gameObject, true, 1);
            // MaxLoopCount is set to -1 on this group.
            fadeInAction.MaxLoopCount = -1;
            fadeInAction.addAction<TriggerEvent>(null);
            fadeInAction.addAction<PauseSound>(null).Target = sound;
            fadeInAction.addAction<ResumeSound>(null).Target = sound;
            var tweenSoundAction = fadeInAction.addAction<TweenSoundVolume>(null);
            tweenSoundAction.Target = sound;
            // The target is read before the volume is zeroed below; swapping those two steps would
            // make the tween aim at zero.
            tweenSoundAction.Volume = sound.Volume;
            tweenSoundAction.EaseType = EaseType.InOutSine;
            tweenSoundAction.Duration = 0.75f;

            // A volume of exactly 0 is what onSoundExit later uses to tell that the fade-in has
            // not started.
            sound.Volume = 0;
        }

        public override void onSoundExit(Sound sound)
        {
            //If the sound hasn't faded in, don't add the fade_out action
            if (sound.Volume == 0)
            {
                base.onSoundExit(sound);
                return;
            }

            // This lookup depends on onSoundEnter having added the group; without it
            // GetComponentInChildren returns null and the next line throws.
            PingPongGroup fadeInAction = sound.GetComponentInChildren<PingPongGroup>();
            fadeInAction.Direction = -1;
            TriggerEvent eventAction = fadeInAction.GetComponentInChildren<TriggerEvent>();
            // The base exit is not run here but deferred to the TriggerEvent's once-only event, so
            // the sound is left in place while the group runs in reverse.
            eventAction.CallOnceEvent += delegate ()
            {
                base.onSoundExit(sound);
            };
        }

        public override void onSoundEnterBackground(Sound sound)
        {
            UiManager uiManager = SingletonBehavior<UiManager>.Instance;
            if (SingletonBehavior<CutsceneManager>.Instance.getIsCutsceneSequenceEnabled() ||
                uiManager.checkIsInStack<MainGame.PauseMenuUi>() ||
                uiManager.checkIsInStack<MusicMenu.MusicMenuUi>() == true)
            {
                // Foreground entry always sets Direction back to 1, even when this branch did not
                // reverse it.
                PingPongGroup fadeInAction = sound.GetComponentInChildren<PingPongGroup>();
                fadeInAction.Direction = -1;
            }
        }

        public override void onSoundEnterForeground(Sound sound)
        {
            PingPongGroup fadeInAction = sound.GetComponentInChildren<PingPongGroup>();
            fadeInAction.Direction = 1;
        }

    }

}
