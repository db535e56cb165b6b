/*
 * Shows the credits as a slideshow and then closes itself. Start first calls initCredits, which
 * splits the localized credits text into slides and clones one invisible text object per slide
 * under _customCredits. It then calls animateCredits, which walks those children. That order is
 * required because the animation only sees children that already exist. onEnter and onExit act
 * only when the screen is not coming from or going to the background: the credits music plays
 * once, and leaving switches to the interrogation room music.
 */
using UnityEngine;
using Shared;
using Shared.Action;
using Shared.TransformExtensions;
using TMPro;

namespace CreditsScreen
{
    public class CreditsScreenUi : Shared.UiObject
    {
        #region Editor Fields
        [SerializeField] private GameObject _customCredits = null;
        [SerializeField] private GameObject _creditsObject = null;
        #endregion
        
        public override void Start()
        {
            base.Start();
            
            initCredits();
            animateCredits();
        }
        
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            
            if(!fromBackground)
            {
                FlurryAnalytics.LogTimedEvent(AppText.Analytics_CreditsScreen_View);
                
                Sound music = SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Music, AppText.Music_Credits);
                // A MaxLoopCount of 1 lets the credits track play through a single time instead of
                // looping.
                music.MaxLoopCount = 1;
            }
        }
        
        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            
            if(!toBackground)
            {
                FlurryAnalytics.EndTimedEvent(AppText.Analytics_CreditsScreen_View);
                
                // Leaving replaces the credits track with the interrogation room music.
                SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Music, AppText.Music_InterrogationRoom);
            }
        }
        
        private void animateCredits()
        {
            ActionGroup group = ActionGroup.Create<SequenceGroup>(gameObject);
            
            // The first step clears the alpha of the whole container. No Duration or EaseType is
            // set here, so this step uses TweenAllColors' defaults.
            TweenAllColors fadeInAction = group.addAction<TweenAllColors>();
            fadeInAction.UseTextFaceColor = true;
            fadeInAction.Target = _customCredits;
            fadeInAction.ColorComponents = TweenColorComponent.Alpha;
            fadeInAction.Color = Color.clear;
            
            WaitForDuration intro = group.addAction<WaitForDuration>();
            intro.Duration = 1;
            
            // Each slide takes 1 s to fade in, holds for 3.4 s, takes 1 s to fade out and is
            // followed by a 1 s gap, 6.4 s in all. With three slides, PopUi is reached 1 s + 19.2
            // s after the first fade.
            foreach(Transform child in _customCredits.transform) {
                // Every slide is reset to the container's origin, so all slides appear in the same
                // spot, one after another.
                child.ResetLocalTransform();
                
                TweenAllColors childInAction = group.addAction<TweenAllColors>();
                childInAction.UseTextFaceColor = true;
                childInAction.Target = child.gameObject;
                childInAction.ColorComponents = TweenColorComponent.Alpha;
                // Only the Alpha component is tweened, so the zero RGB here is ignored and the
                // text keeps its own colour while its alpha rises to 1.
                childInAction.Color = new Color(0, 0, 0, 1);
                childInAction.EaseType = EaseType.InOutSine;
                childInAction.Duration = 1;
                
                WaitForDuration childWait = group.addAction<WaitForDuration>();
                childWait.Duration = 3.4f;
                
                TweenAllColors childOutAction = group.addAction<TweenAllColors>();
                childOutAction.UseTextFaceColor = true;
                childOutAction.Target = child.gameObject;
                childOutAction.ColorComponents = TweenColorComponent.Alpha;
                childOutAction.Color = Color.clear;
                childOutAction.EaseType = EaseType.InOutSine;
                childOutAction.Duration = 1;
                
                WaitForDuration outroWait = group.addAction<WaitForDuration>();
                outroWait.Duration = 1;
            }

            // Because the group is a SequenceGroup, PopUi runs only after the last slide's gap,
            // closing the screen automatically.
            group.addAction<PopUi>();
        }
        
        private void initCredits()
        {
            string credits = Singleton<TextManager>.Instance.getText("CreditsScreen/Credits");
            // Slides are separated by blank lines. For example, "Art\nAnn\nBo\n\nThanks" yields
            // the slides "Art\nAnn\nBo" and "Thanks", and RemoveEmptyEntries drops the empty
            // pieces left by extra blank lines.
            string[] creditsArray = credits.Split(new string[]{"\n\n"}, System.StringSplitOptions.RemoveEmptyEntries);
            
            foreach(string creditSlide in creditsArray) 
            {
                GameObject creditsObject = Instantiate(_creditsObject) as GameObject;
                creditsObject.transform.parent = _customCredits.transform;
                creditsObject.transform.ResetLocalTransform();
                
                TextMeshPro creditsMesh = creditsObject.GetComponent<TextMeshPro>();
                // Each clone starts at zero alpha, so no slide shows before the sequence fades it
                // in.
                creditsMesh.faceColor = ColorTool.SetAlpha(creditsMesh.faceColor, 0);
                
                string[] creditsSections = creditSlide.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
                // In a slide with several lines, the first line becomes a bold, underlined heading
                // and each later line is trimmed and ends with a newline. "Art\n Ann \nBo" becomes
                // "<b><u>Art</u></b>\nAnn\nBo\n". A slide made only of newlines has no sections
                // and keeps the prefab's text.
                if(creditsSections.Length > 1) 
                {
                    creditsMesh.text = string.Format("<b><u>{0}</u></b>\n", creditsSections[0].Trim());
                    
                    for(int i = 1; i < creditsSections.Length; i++) {
                        creditsMesh.text = creditsMesh.text + creditsSections[i].Trim() + "\n";
                    }
                } 
                
                else if(creditsSections.Length == 1) 
                {
                    creditsMesh.text = creditsSections[0].Trim();
                }
                
            }
            
            // DestroyImmediate removes the template now, before animateCredits walks
            // _customCredits' children in the same Start call. Destroy would leave it in place
            // until the end of the frame.
            DestroyImmediate(_creditsObject);
        }
    }
}
