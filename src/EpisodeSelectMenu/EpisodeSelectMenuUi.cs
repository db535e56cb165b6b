/*
 * A horizontally swipeable carousel of episode cards. Start registers this object as a touch
 * handler, builds the cards from a prefab, picks the card nearest the centre and sets the restart
 * button animation. Dragging moves the card container, with resistance past either end, and
 * records the deltas. When the touch ends, the menu snaps to a card chosen from the centred one
 * plus a flick offset taken from the average delta, and tweens the container while the cards
 * resize. A new touch destroys any running snap.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using TMPro;

namespace EpisodeSelectMenu
{
	public class EpisodeSelectMenuUi : Shared.UiObject, ITouchHandler
	{
        #region Editor Fields
        [SerializeField] private UiItem _restartButton = null;
        [SerializeField] private GameObject _episodePrefab = null;
        [SerializeField] private TextMeshPro _titleTextMesh = null;
        #endregion
        
        #region Private Fields
        private List<Episode> _episodes;
        private float _episodeSpacing;
        private Transform _episodeContainer;
        private Episode _currentEpisode;
        private DeltaTouchContainer _deltaContainer;
        
        private ActionGroup _scrollAction;
        private ActionGroup _titleFadeAction;
        #endregion
        
		public override void Start()
		{
			base.Start();
			SingletonBehavior<TouchManager>.Instance.addTouchHandler(this);
			
			// The last 5 move deltas are averaged at touch end to estimate flick speed.
			_deltaContainer = new DeltaTouchContainer(5);
			
			initUiItem(_restartButton);
			_restartButton.OnClickEvent += onClickRestartButton;
			
			initEpisodes();
			updateCurrentEpisode();
            animateRestartButton();
		}
        
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_EpisodeSelectMenu_View);
        }
        
        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_EpisodeSelectMenu_View);
        }
        
        private void onScrolledEpisodes()
        {
            foreach(Episode episode in _episodes) {
                episode.onScroll();
            }
        }
        
        private void initEpisodes()
        {
            _episodes = new List<Episode>();
            // With maxEpisode at 1, the loop creates a single card, numbered 1.
            int maxEpisode = 1;
            
            // Spacing is 88% of the prefab's width, so neighbouring cards overlap slightly. A
            // width of 10 gives a spacing of 8.8.
            _episodeSpacing = _episodePrefab.GetBounds().size.x * 0.88f;
            // The prefab's own parent becomes the container. Card i is placed at local x = i *
            // spacing, and the template is destroyed once it has been cloned.
            _episodeContainer = _episodePrefab.transform.parent;
            
            for(int i = 0; i < maxEpisode; i++) 
            {
                GameObject child = Instantiate(_episodePrefab) as GameObject;
                Episode episode = child.GetComponent<Episode>();
                _episodes.Add(episode);
                
                episode.transform.parent = _episodeContainer;
                episode.transform.localPosition = Vector3.right * i * _episodeSpacing;
                
                episode.init(i+1);
            }
            
            Destroy(_episodePrefab);
        }
        
        private void onClickRestartButton(UiItem item)
        {
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_Popup, "Confirmation", onConfirmationPopupLoaded));
        }
        
        private void onConfirmationPopupLoaded(Room room)
        {
            Popup.ConfirmationUi ui = room.GetComponent<Popup.ConfirmationUi>();
            // Confirming clears the current episode's progress before loading, so LoadMainGame
            // finds no save point and starts from "Intro".
            ui.init(Singleton<TextManager>.Instance.getText("Popup/RestartMessage"), delegate(UiItem button) {
                string episode = AppText.Key_Episode.format(_currentEpisode.EpisodeNumber);
                MainGame.PlayerStatus.ClearProgress(episode);
                LoadMainGame(episode);
            });
            
            DefaultUiScene.OnUiRoomLoaded(room);
        }
        
        private void onClickContinueButton(UiItem item)
        {
            LoadMainGame(AppText.Key_Episode.format(1));
        }
        
        public static void LoadMainGame(string episode)
        {
            FlurryAnalytics.LogEvent(AppText.Analytics_Episode_Play, AppText.Analytics_Episode_Name, episode);
            
            // The starting script is the text before the first underscore of the save point name.
            // "Lab_2" gives "Lab", and a missing save point gives "Intro".
            string start = MainGame.PlayerStatus.GetSavePointName(episode);
            
            string startingScript = "Intro";
            
            if(!string.IsNullOrEmpty(start)) 
            {
                startingScript = start.Split('_')[0];
            }
            
            SingletonBehavior<SceneLoader>.Instance.loadScene(AppText.Scene_MainGame_Episode.format(episode, startingScript));
        }
        
        public void onTouchesBegan(List<TouchData> touchDataList)
        {
            // Stopping the snap tween lets the finger take control of the container immediately.
            DestroyImmediate(_scrollAction);
            _scrollAction = null;
        }

        public void onTouchesMoved(List<TouchData> touchDataList)
        {
            // Only the first touch is used, both for the recorded delta and for the drag below.
            _deltaContainer.addDelta(gameObject.GetDeltaWorldPosition(touchDataList[0], tk2dCamera.Instance.GetComponent<Camera>()).x);
            
            float dist = touchDataList[0].getStartingPosition().x-touchDataList[0].getCurrentPosition().x;
            // After more than 0.2 screen pixels of horizontal drag, presses on the cards are
            // cancelled so the swipe does not also click a card.
            if(Mathf.Abs(dist) > 0.2f) 
            {
                foreach(Episode episode in _episodes) {
                    episode.GetComponent<tk2dUIItem>().Exit();
                }
            }
            
            float deltaX = gameObject.GetDeltaWorldPosition(touchDataList[0], tk2dCamera.Instance.GetComponent<Camera>()).x;
            
            float moveAmount = 1;
            float xPos = _episodeContainer.localPosition.x;
            float leftBound = _episodeSpacing / 2;
            // Bounds sit half a spacing beyond the first and last card. With a spacing of 8.8 and
            // 3 cards, leftBound is 4.4 and rightBound is -17.6 - 4.4 = -22.
            float rightBound = ((_episodes.Count-1) * -_episodeSpacing)-leftBound;
            
            // Past a bound the drag is damped linearly. At xPos 6.6 dragging right, moveAmount is
            // 1 - 2.2/4.4 = 0.5, and at 8.8 it reaches 0. The Max below keeps it from going
            // negative, so the container can travel at most half a spacing past an end.
            if(deltaX > 0 && xPos > leftBound) {
                moveAmount = 1 - (xPos-leftBound)/leftBound;
            } else if(deltaX < 0 && xPos < rightBound) {
                moveAmount = 1 - (rightBound-xPos)/leftBound;
            }
            
            moveAmount = Mathf.Max(0, moveAmount);
            deltaX *= moveAmount;
            
            _episodeContainer.position += Vector3.right * deltaX;
            
            // Cards are rescaled on every move so their size follows their distance from the
            // centre.
            onScrolledEpisodes();
        }

        public void onTouchesEnded(List<TouchData> touchDataList)
        {
            // The nearest card is found first, so the flick jumps are counted from where the drag
            // stopped.
            updateCurrentEpisode();
            
            float multiplier = 5;
            float averageDelta = _deltaContainer.getAverageDelta();
            // The cast truncates toward zero. An average of -0.5 gives 2.5, which becomes 2 jumps
            // toward higher indices, and 0.15 gives -0.75, which becomes 0. Dragging left
            // therefore advances, and the clamp below keeps the index within the list.
            int jumps = (int)(-averageDelta * multiplier);
            
            int newIndex = Mathf.Clamp(_currentEpisode.EpisodeNumber - 1 + jumps, 0, _episodes.Count-1);
            
            // The swipe sound plays only when the selection actually changes.
            if(newIndex != _currentEpisode.EpisodeNumber - 1) {
                SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_Swipe);
            }
            
            _currentEpisode = _episodes[newIndex];
            animateRestartButton();
            
            _scrollAction = ActionGroup.Create<ParallelGroup>(gameObject);
            
            MoveTo moveAction = _scrollAction.addAction<MoveTo>();
            moveAction.Target = _episodeContainer.gameObject;
            moveAction.EaseType = EaseType.OutSine;
            moveAction.Duration = 0.5f;
            // Cards sit at +spacing * i inside the container, so moving the container's x to
            // -spacing * newIndex cancels the chosen card's offset. Only X is tweened.
            moveAction.Position = Vector3.left * _episodeSpacing * newIndex;
            moveAction.VectorComponents = VectorTweenComponent.X;
            
            // Running in parallel for the same 0.5 s, this calls onScrolledEpisodes every update
            // so the cards rescale while the container glides.
            UpdateEvent updateEvent = _scrollAction.addAction<UpdateEvent>();
            updateEvent.Duration = moveAction.Duration;
            updateEvent.Event += onScrolledEpisodes;
            
            // Clearing the window keeps this gesture's deltas out of the next flick's average.
            _deltaContainer.clearDeltas();
            updateEpisodeTitle();
        }
        
        private void updateEpisodeTitle()
        {
            _titleTextMesh.text = Singleton<TextManager>.Instance.getText("EpisodeTitles/" + _currentEpisode.EpisodeNumber);
        }
        
        private void updateCurrentEpisode()
        {
            // The comparison is with this object's x. The strict < means a tie keeps the lower
            // index.
            float minimumDist = float.MaxValue;
            int minIndex = 0;
            for(int i = 0; i < _episodes.Count; i++) 
            {
                Episode child = _episodes[i];
                float dist = Mathf.Abs(transform.position.x - child.transform.position.x);
                
                if(dist < minimumDist)
                {
                    minIndex = i;
                    minimumDist = dist;
                }
            }
            
            _currentEpisode = _episodes[minIndex];
            updateEpisodeTitle();
        }
        
        private void animateRestartButton()
        {
            PingPongGroup pingPongGroup = _restartButton.Tk2dUiItem.GetComponentInChildren<PingPongGroup>();
            // The ping-pong direction depends only on whether the current episode has a save point
            // to restart.
            pingPongGroup.Direction = _currentEpisode.CanRestart ? -1 : 1;
        }

        public void onTouchesCanceled(List<TouchData> touchDataList)
        {
            //no-op
        }

        /// <summary>
        /// Returning true claims touches anywhere on screen for this handler, at priority 0.
        /// </summary>
        public bool checkCollision(Vector2 position)
        {
            return true;
        }

        public int getTouchPriority()
        {
            return 0;
        }
	}
}
