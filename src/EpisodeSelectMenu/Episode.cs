/*
 * One episode card in the episode carousel. init picks the card's label from the purchase state
 * and the save state, and clicks launch the episode only when it counts as purchased. The card's
 * scale shrinks with its horizontal distance from the centre of the menu's parent. Start finds the
 * enclosing EpisodeSelectMenuUi and sizes the card once, and the menu calls onScroll to resize it
 * while scrolling.
 */
using UnityEngine;
using Shared;
using TMPro;

namespace EpisodeSelectMenu
{
    public class Episode : Shared.UiObject
    {
        #region Editor Fields
        [SerializeField] private UiItem _button = null;
        [SerializeField] private tk2dSprite _backgroundSprite = null;
        [SerializeField] private tk2dSlicedSprite _textBoxSprite = null;
        [SerializeField] private TextMeshPro _textMesh = null;
        #endregion
        
        #region Private Fields
        private bool _didPurchase;
        private EpisodeSelectMenuUi _menuUi;
        #endregion
        
        #region Properties
        public int EpisodeNumber { get; private set; }
        public bool CanRestart { get; private set; }
        #endregion
        
        #region Accessors
        public tk2dSlicedSprite TextBoxSprite { get { return _textBoxSprite; }}
        public TextMeshPro TextMesh { get { return _textMesh; }}
        #endregion
        
        public override void Start()
        {
            base.Start();
            
            initUiItem(_button);
            _button.OnClickEvent += onClickButton;
            
            // updateSize reads _menuUi, so the card must sit under an EpisodeSelectMenuUi and this
            // lookup must happen before the first updateSize.
            _menuUi = transform.GetComponentInParent<EpisodeSelectMenuUi>();
            
            updateSize();
        }

        public void init(int episodeNumber) 
        {
            EpisodeNumber = episodeNumber;
            
            // Episode numbers of 1 or lower count as purchased. Nothing else in this class sets
            // _didPurchase, so later episodes show the purchase text and ignore clicks.
            if(EpisodeNumber <= 1) 
            {
                _didPurchase = true;
            } 
            
            string text = string.Empty;
            
            if(_didPurchase)
            {
                string savePointName = MainGame.PlayerStatus.GetSavePointName(AppText.Key_Episode.format(EpisodeNumber));
                
                // With no save point the card shows the Start text with the episode number. With a
                // save point it shows Continue and sets CanRestart, which the menu reads to choose
                // the restart button animation.
                if(string.IsNullOrEmpty(savePointName))
                {
                    text = Singleton<TextManager>.Instance.getText("EpisodeSelectMenu/Start", "episode", EpisodeNumber);
                }
                
                else 
                {
                    text = Singleton<TextManager>.Instance.getText("EpisodeSelectMenu/Continue");
                    CanRestart = true;
                }
            }
            
            else
            {
                text = Singleton<TextManager>.Instance.getText("EpisodeSelectMenu/Purchase");
            }
            
            _textMesh.text = text;
            _backgroundSprite.SetSprite(AppText.Key_Episode.format(episodeNumber));
        }
        
        private void onClickButton(UiItem item)
        {
            if(_didPurchase)
            {
                EpisodeSelectMenuUi.LoadMainGame(AppText.Key_Episode.format(EpisodeNumber));
            } 
        }
        
        public void onScroll()
        {
            updateSize();
        }
        
        private void updateSize()
        {   
            // Distance is measured on x only, against the menu's parent position rather than the
            // menu itself.
            float xDist = Mathf.Abs(_menuUi.transform.parent.position.x - transform.position.x);
            float adjustAmount = 18f;
            
            // This maps distance to a linear scale: 0 gives 1, 9 gives 0.5, and 18 or more gives
            // 0. The InOutSine curve then reshapes the scale between the fixed endpoints 0 and 1.
            float scale = 1 - Mathf.Clamp01(xDist/adjustAmount);
            
            EaseTool.EasingFunction function = EaseTool.GetEasingFunction(EaseType.InOutSine);
            scale = function(0, 1, scale);
            
            transform.localScale = Vector3.one * scale;
        }
    }
}
