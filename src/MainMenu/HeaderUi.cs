using UnityEngine;
using Shared;

namespace MainMenu
{
    /// <summary>
    /// 
    /// Header that appears at top of UI items that is present across all MainMenu scenes    
    ///         
    /// </summary>
    public class HeaderUi : UiObject
    {
        [SerializeField]
        private UiItem _backButton;

        #region Mono Behaviour / Events

        public override void Start()
        {
            base.Start();

            initUiItem(_backButton);
            _backButton.OnClickEvent += new UiItem.UiItemDelegate(onClickBackButton);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// The false argument is passed on to popObject; the header itself only handles the back
        /// button.
        /// </summary>
        void onClickBackButton(UiItem item)
        {
            UiManager.Instance.popObject(false);
        }

        #endregion
    }
}
