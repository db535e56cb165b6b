/*
 * Shows a collected document item and marks it complete. A chronicle item gets its localized text
 * laid out in a scrollable text mesh. Any other item has its document room loaded and placed
 * inside the scroll area. A voice commentary clip is looked up by item key. Without a clip, the
 * commentary button and instruction are removed. The instruction stays only the first time a
 * commentary is available, tracked by a player status flag.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using TMPro;
using UnityEngine;

namespace MiniGame.DocumentGame {
    public class DocumentGameUi : MiniGameUi {
        [SerializeField] private UiItem _commentaryButton;
        [SerializeField] private TextMeshPro _textMesh;
        [SerializeField] private tk2dUIScrollableArea _textScrollArea;
        [SerializeField] private GameObject _instructionObject;

        /// <summary>
        /// Voice clip found under "Commentaries/" plus the item key; null when none exists. It is
        /// unloaded in OnDestroy.
        /// </summary>
        private AudioClip _commentaryAudio;

        public override void Start() {
            base.Start();
            initUiItem(_commentaryButton);
            _commentaryButton.OnClickEvent += onClickCommentaryButton;
            _commentaryAudio = SingletonBehavior<SoundManager>.Instance.getAudioClip(SoundType.Voices, "Commentaries/" +
                    PlayerItem.Key);
            // The DidIndicateCommentary flag is set on the first document that has a commentary.
            // Later documents destroy the instruction straight away.
            if(_commentaryAudio == null) {
                _commentaryButton.Tk2dUiItem.gameObject.SetActive(false);
                Destroy(_instructionObject);
            } else if(SingletonBehavior<MainGame.PlayerStatus>.Instance.DidIndicateCommentary) {
                Destroy(_instructionObject);
            } else {
                SingletonBehavior<MainGame.PlayerStatus>.Instance.DidIndicateCommentary = true;
            }
        }
        public override void OnDestroy() {
            base.OnDestroy();
            Resources.UnloadAsset(_commentaryAudio);
        }

        private void onClickCommentaryButton(UiItem button) {
            FlurryAnalytics.LogEvent(AppText.Analytics_Document_PlayCommentary,
                    AppText.Analytics_Document_PlayCommentary_Name, PlayerItem.Key);

            // The sequence plays the clip, then runs an event that re-enables the button, so the
            // button stays disabled only while the clip plays.
            var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject);
            var playSound = actionGroup.addAction<PlayAudioClip>();
            playSound.setAudioClip(SoundType.Voices, _commentaryAudio);
            
            button.Tk2dUiItem.enabled = false;
            var restoreButton = actionGroup.addAction<TriggerEvent>();
            restoreButton.Event += () => {
                button.Tk2dUiItem.enabled = true;
            };
            Destroy(_instructionObject);
        }

        /// <summary>
        /// Opening the document counts as completing it, so the item is marked complete and no
        /// longer new before any content loads.
        /// </summary>
        public override void init(MainGame.PlayerItem playerItem) {
            base.init(playerItem);
            playerItem.DidComplete = true;
            playerItem.IsNew = false;
            if(playerItem.IsChronicle) {
                _textMesh.text = Singleton<TextManager>.Instance.getText("Items/" + PlayerItem.Key + "/Text");
                // Forces the text mesh to rebuild now so MeasureContentLength sees the new text.
                _textMesh.ForceMeshUpdate();
                _textScrollArea.ContentLength = _textScrollArea.MeasureContentLength();
            } else {
                // The text mesh is cleared because the loaded document room supplies the content
                // instead.
                _textMesh.text = string.Empty;
                SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_DocumentGame,
                        playerItem.Key, onDocumentLoaded));
            }
        }

        private void onDocumentLoaded(Room room) {
            var documentUi = room.GetComponent<DocumentUi>();
            documentUi.transform.parent = _textScrollArea.contentContainer.transform;
            documentUi.transform.ResetLocalTransform();
            // The scroll length is the document's vertical bounds after it is placed under the
            // scroll content.
            _textScrollArea.ContentLength = documentUi.gameObject.GetBounds().size.y;
        }

        /// <summary>
        /// Documents have no answers, so the base answer button handling is replaced by nothing.
        /// </summary>
        protected override void onClickAnswerButton(UiItem button) {
            //-- Do nothing.
        }
    }
}
