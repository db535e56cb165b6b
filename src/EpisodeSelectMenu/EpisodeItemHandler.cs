/*
 * Gives press feedback on an episode card by darkening its text and text box on down and
 * brightening them again on release or up; clicks play the button sound. _didScaleColor lets only
 * one of onRelease and onUp undo a press.
 */
using UnityEngine;
using Shared;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;

namespace EpisodeSelectMenu
{
    public class EpisodeItemHandler : Shared.UiItemHandler
    {
        #region Private Fields
        private bool _didScaleColor;
        #endregion
        
        private void scaleColor(float scale) 
        {
            Episode episode = GetComponent<Episode>();
            episode.TextMesh.color = ColorTool.ScaleRgb(episode.TextMesh.color, scale);
            episode.TextBoxSprite.color = ColorTool.ScaleRgb(episode.TextBoxSprite.color, scale);
        }
        
        public override void onDown(UiItem item)
        {
            _didScaleColor = true;
            // The halving is undone by doubling. An RGB channel of 0.8 goes to 0.4 and back to
            // 0.8, and the flag keeps the doubling from running twice for one press.
            scaleColor(0.5f);
        }
        
        public override void onRelease(UiItem item)
        {
            if(_didScaleColor) 
            {
                scaleColor(2);
                _didScaleColor = false;
            }
        }
        
        public override void onUp(UiItem item)
        {
            if(_didScaleColor) 
            {
                scaleColor(2);
                _didScaleColor = false;
            }
        }
        
        public override void onClick(UiItem item)
        {
            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_ButtonClick);
        }
    }
}
