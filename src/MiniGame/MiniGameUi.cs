/*
 * Shared base for mini-game screens tied to one player item. It loads the header, turns character
 * ranges of a TextMeshPro text into clickable answer objects, records solved answers, scrolls to
 * targets and shows the reward once the game is won. The item comes from init, or from Start if
 * nothing called init first, in which case Start builds it from the serialized key. Every answer
 * object built here is wired to onClickAnswerButton, which derived classes supply. Solved answers
 * live in one static set shared by all instances, so they outlive a single screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using MainGame;

namespace MiniGame
{
    public abstract class MiniGameUi : UiObject
    {
        public static readonly Color32 CorrectColor = new Color32(3, 221, 105, 255);
        public static readonly Color32 WrongColor = new Color32(235, 72, 0, 255);

        public PlayerItem PlayerItem { 
            get { return _playerItem; } 
        }

        [SerializeField]
        private string _itemKey;

        /// <summary>
        /// Entries are the item key, an underscore and the lower-cased answer. For example, key
        /// "memo" and answer "Paris" store "memo_paris".
        /// </summary>
        private static HashSet<string> _completedAnswers = new HashSet<string>();

        /// <summary>
        /// Set by init, so Start does not replace an item the caller already supplied.
        /// </summary>
        private bool _didInit = false;
        private PlayerItem _playerItem;

        //----------------------------------------
        // Override Methods
        //----------------------------------------

        public override void Start()
        {
            base.Start();
            if(_didInit == false)
            {
                init(new PlayerItem() { Key = _itemKey });
            }
        }

        protected abstract void onClickAnswerButton(UiItem button);

        //----------------------------------------
        // Protected Methods
        //----------------------------------------

        protected bool addCompletedAnswer(string answer)
        {
            // Returns false if this answer was already recorded for the item. Case is ignored
            // because the answer is lower-cased before keying.
            return _completedAnswers.Add(_itemKey + "_" + answer.ToLower());
        }

        protected bool getDidCompleteAnswer(string answer)
        {
            return _completedAnswers.Contains(_itemKey + "_" + answer.ToLower());
        }

        protected void clearCompletedAnswers()
        {
            // Removes only entries starting with this item's key and underscore, leaving other
            // items' solved answers in the shared set.
            _completedAnswers.RemoveWhere(answer => { return answer.IndexOf(_itemKey + "_") == 0; });
        }

        //----------------------------------------
        // Public Methods
        //----------------------------------------

        public virtual void init(PlayerItem playerItem)
        {
            // A null item leaves the screen unbound and loads no header. Otherwise the header room
            // is loaded as an ordered prefab, and its HeaderUi gets the item key when it arrives.
            if (playerItem != null)
            {
                _didInit = true;
                _playerItem = playerItem;
                _itemKey = playerItem.Key;
                
                RoomLoadData data = new RoomLoadData(AppText.Scene_MiniGame, "Header", onHeaderLoaded);
                data.IsPrefab = true;
                data.IsOrdered = true;
                SingletonBehavior<RoomManager>.Instance.loadRoom(data);
            }
        }

        //----------------------------------------
        // Event Handlers
        //----------------------------------------

        private void onHeaderLoaded(Room room)
		{
			HeaderUi ui = room.GetComponent<HeaderUi>();
			ui.initWithItem(_itemKey);
            DefaultUiScene.OnUiRoomLoaded(room);
		}

        //----------------------------------------
        // Implementation Methods
        //----------------------------------------

        protected GameObject createAnswerObject(TMPro.TextMeshPro textMesh, string answerText, int startCharacterInfoIndex, int endCharacterInfoIndex)
        {
            // The collider width runs from the start character's bottom-left x to the end
            // character's top-right x. Height and depth are 1.5 times the start character's line
            // height, so a line from bottomLine 2 to topLine 10 gives 12. The object is centred on
            // the midpoint of that span, offset by the text mesh's position.
            TMPro.TMPro_CharacterInfo startCharacterInfo = textMesh.characterInfo[startCharacterInfoIndex];
            TMPro.TMPro_CharacterInfo endCharacterInfo = textMesh.characterInfo[endCharacterInfoIndex];
            GameObject answerObject = new GameObject(answerText);
            answerObject.transform.parent = textMesh.transform;
            answerObject.transform.ResetLocalTransform();
            answerObject.SetLayer("UI", true);

            BoxCollider boxCollider = answerObject.AddComponent<BoxCollider>();
            float margin = (startCharacterInfo.topLine - startCharacterInfo.bottomLine) * 1.5f;
            float xSize = endCharacterInfo.topRight.x - startCharacterInfo.bottomLeft.x;
            boxCollider.size = new Vector3(xSize, margin, margin); // This will be cleared after the question is answered

            float pivotX = (endCharacterInfo.topRight.x + startCharacterInfo.bottomLeft.x) / 2f;
            float pivotY = (startCharacterInfo.topLine + startCharacterInfo.bottomLine) / 2f;
            answerObject.transform.position = new Vector3(pivotX, pivotY, 0) + textMesh.transform.position;

            tk2dUIItem item = answerObject.AddComponent<tk2dUIItem>();
            item.InternalSetIsChildOfAnotherUIItem(true);

            UiItem uiItem = new UiItem(item);
            answerObject.AddComponent<UiItemHandler>();
            initUiItem(uiItem);
            // Every answer object built here reports clicks to the derived class's
            // onClickAnswerButton.
            uiItem.OnClickEvent += onClickAnswerButton;

            return answerObject;
        }

        protected void showWinMenu()
        {
            // The DidComplete guard makes the win event, the reward name and the ItemCollected
            // room happen once per item. The item's per-answer records are then cleared, since the
            // item as a whole is now marked complete.
            if (_playerItem.DidComplete == false)
            {
                string gameType = Singleton<TextManager>.Instance.getText("Items/" + _playerItem.Key + "/Game");
                FlurryAnalytics.LogEvent(AppText.Analytics_MiniGame_Win, AppText.Analytics_MiniGame_Win_GameType, gameType, AppText.Analytics_MiniGame_Win_Name, _playerItem.Key);

                _playerItem.DidComplete = true;

                string itemName = Singleton<TextManager>.Instance.getText("Items/" + _playerItem.Key + "/Reward");
                ItemCollectedUi.SetCollectedItemName(itemName);

                RoomLoadData data = new RoomLoadData(AppText.Scene_MainGame, "ItemCollected", DefaultUiScene.OnUiRoomLoaded);
                SingletonBehavior<RoomManager>.Instance.loadRoom(data);

                clearCompletedAnswers();
            }
        }

		protected ActionGroup createScrollToTargetAction(GameObject target, tk2dUIScrollableArea scrollArea)
		{
			float startY = scrollArea.transform.position.y;
			float targetY = target.transform.position.y;
			float deltaY = startY - targetY; // This is the total units we need to scroll to get the target in the middle of the screen
            // Converts world units into the scroll area's normalised value, whose range covers
            // content length minus visible length; with no range there is nothing to scroll.
            float scrollLength = scrollArea.ContentLength - scrollArea.VisibleAreaLength;
            // Example: ContentLength 20 and VisibleAreaLength 10 give a range of 10. A target 2.5
            // units below the area's origin then gives deltaPercent 0.25, which is tweened onto
            // the current Value over 0.25 seconds.
            float deltaPercent = scrollLength != 0 ? deltaY / scrollLength : 0;
            float startPercent = scrollArea.Value;

            // The sequence is returned so callers can append steps that come after the scroll;
            // when no scroll is needed it holds only those steps.
            SequenceGroup sequence = ActionGroup.Create<SequenceGroup>(target, true);
            if (deltaPercent != 0)
            {
                Shared.Action.TweenValue tween = sequence.addAction<Shared.Action.TweenValue>();
                tween.Duration = 0.25f;
                tween.EaseType = EaseType.OutSine;
                tween.OnUpdate += (value) =>
                {
                    scrollArea.Value = startPercent + deltaPercent * value;
                };
            }
            return sequence;
		}

        //----------------------------------------
        // Event Handlers
        //----------------------------------------

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            // Logs a view event with the game type, item key and completion state; skipped when no
            // item is bound.
            if (_playerItem != null)
            {
                string gameType = Singleton<TextManager>.Instance.getText("Items/" + _playerItem.Key + "/Game");
                FlurryAnalytics.LogEvent(AppText.Analytics_Document_View, AppText.Analytics_Document_View_GameType, gameType, AppText.Analytics_Document_View_Name, _playerItem.Key,
                    AppText.Analytics_Document_View_DidComplete, _playerItem.DidComplete);
            }
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            // Ends the view event under the same name, reporting DidComplete as it stands at exit,
            // which is true if the game was won during the visit.
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_Document_View, AppText.Analytics_Document_View_DidComplete, _playerItem.DidComplete);
        }
    }
}
