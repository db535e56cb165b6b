/*
 * Base for tappable scene items. On Start the item is destroyed if PlayerStatus already lists its
 * key; otherwise its tap event either shows a locked message or calls giveItem. The default
 * giveItem only records the key, and subclasses add their own effects and call the base to record
 * it.
 */
using UnityEngine;
using System;
using Shared;
using Shared.Action;

namespace MainGame
{
    public abstract class TapItem : SceneObject
    {
        [SerializeField]
        private string _itemKey;
        [SerializeField]
        private TriggerEvent _onTapEvent;
        [SerializeField]
        private bool _isLocked;

        public string ItemKey { get { return _itemKey; } }

        /// <summary>
        /// Give item to player.
        /// Override this method to change behavior for giving different item types to player.
        /// </summary>
        protected virtual void giveItem()
        {
            PlayerStatus.Instance.collectTapItem(_itemKey);
        }

        #region MonoBehaviour

        public override void Start()
        {
            base.Start();

            if (PlayerStatus.Instance.getDidCollectTapItem(_itemKey))
            {
                // Destroy item if player has already retrieved the item
                Destroy(gameObject);
            }
            else
            {
                // The handler reads _isLocked on every tap, so calling unlock later takes effect
                // on the next tap without resubscribing.
                _onTapEvent.Event += delegate()
                {
                    if (_isLocked)
                    {
                        showLockMessage();
                    }
                    else
                    {
                        this.giveItem();
                    }
                };
            }
        }

        #endregion

        public void unlock()
        {
            _isLocked = false;
        }

        protected virtual void showLockMessage()
        {
            // Searches this object and its children. The tap prompt is hidden while the locked
            // text shows and restored in the callback passed to setInfoText.
            MainGame.Action.WaitForTap tapAction = gameObject.GetComponentInChildren<Action.WaitForTap>();
            if (tapAction != null)
            {
                tapAction.IsUiVisible = false;
            }

            MainGameScene scene = Scene.Current<MainGameScene>();
            string message = Singleton<TextManager>.Instance.getText("MainGame/LockedMessage");

            scene.setInfoText(message, delegate () {
               if (tapAction != null)
               {
                   tapAction.IsUiVisible = true;
               }
            });
        }
    }
}
