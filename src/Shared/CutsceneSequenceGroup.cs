/*
 * Runs a sequence of child actions as a cutscene, wrapped in an optional transition and with the
 * UI hidden. Before the children run, a ping-pong transition plays forward until it pauses and is
 * then hidden. The UI is covered by pushing an empty UiObject, and the cutscene manager is
 * switched on. Afterwards the manager is switched off, the UI restored, and a self-destroying
 * helper sequence plays the transition in reverse. The cancel and destroy hooks undo these steps
 * if the group is torn down mid-run.
 */
using System;
using System.Collections;
using UnityEngine;
using Shared.Action;

namespace Shared
{
    public class CutsceneSequenceGroup : SequenceGroupBase
    {
        [SerializeField] private PingPongGroup _transitionPrefab;

        private PingPongGroup _transition;
        private UiObject _uiHider;

        #region ActionBehavior

        /// <summary>
        /// Only the transition is removed here; onDestroyAction, which runs on destroy as well,
        /// restores the manager flag and the UI.
        /// </summary>
        protected override void onCancelAction()
        {
            if (_transition != null)
            {
                Destroy(_transition.gameObject);
                _transition = null;
            }
        }

        protected override void onDestroyAction()
        {
            if (IsRunning)
            {
                SingletonBehavior<CutsceneManager>.Instance.setIsCutsceneSequenceEnabled(false);
                showUi();
            }
        }

        #endregion

        #region SequenceGroupBase

        /// <summary>
        /// Clears any earlier hider first, so this group keeps at most one pushed at a time.
        /// </summary>
        private void hideUi()
        {
            showUi();
            var hiderObject = new GameObject("CutsceneUiHider");
            _uiHider = hiderObject.AddComponent<UiObject>();
            SingletonBehavior<UiManager>.Instance.pushObject(_uiHider, new UiHideTransition());
        }

        private void showUi()
        {
            if (_uiHider != null)
            {
                // Pops through the UI manager only when the hider is on top, since popping
                // otherwise would remove a different object. In that case the hider is destroyed
                // directly.
                if (SingletonBehavior<UiManager>.Instance.getTopObject() == _uiHider)
                {
                    SingletonBehavior<UiManager>.Instance.popObject(false);
                }
                else
                {
                    Destroy(_uiHider.gameObject);
                }
                _uiHider = null;
            }
        }

        protected override IEnumerator updateAction()
        {
            // Show transition prefab
            if (_transitionPrefab != null)
            {
                var transitionObject = Instantiate(_transitionPrefab.gameObject) as GameObject;
                transitionObject.name = _transitionPrefab.name;
                _transition = transitionObject.GetComponent<PingPongGroup>();
                // Non-continuous with endless loops, the transition plays forward once and then
                // waits for a direction change; IsWaiting turns true at that point.
                _transition.IsContinuous = false;
                _transition.MaxLoopCount = -1;
                while (!_transition.IsWaiting)
                {
                    yield return null;
                }
                // Deactivated while waiting; its coroutine resumes when endTransition reactivates
                // it.
                _transition.gameObject.SetActive(false);
            }

            // Hide the Ui
            hideUi();

            // Start cutscene
            SingletonBehavior<CutsceneManager>.Instance.setIsCutsceneSequenceEnabled(true);

            // Perform the cutscene
            var baseUpdateAction = base.updateAction();
            while (baseUpdateAction.MoveNext())
            {
                yield return baseUpdateAction.Current;
            }

            // End cutscene
            SingletonBehavior<CutsceneManager>.Instance.setIsCutsceneSequenceEnabled(false);

            // Restore the Ui
            showUi();

            // If there was a transition, end it
            if (_transition != null)
            {
                // The reverse transition outlives this method, so it runs in its own root sequence
                // that finishes by destroying its holder object.
                var transitionEnder = new GameObject("TransitionEnder");
                var enderActionGroup = ActionGroup.Create<SequenceGroup>(transitionEnder, true);
                var coroutineAction = enderActionGroup.addAction<Shared.Action.StartCoroutine>();
                coroutineAction.Coroutine = endTransition;
                var destroyAction = enderActionGroup.addAction<Shared.Action.DestroyObject>();
                destroyAction.Object = transitionEnder;
            }

            Resources.UnloadUnusedAssets();
        }

        private IEnumerator endTransition()
        {
            _transition.gameObject.SetActive(true);
            // Reversing the direction releases the transition from its wait. The one-frame yield
            // lets it clear IsWaiting before the loop below tests it, and the loop then waits for
            // the reverse pass to finish.
            _transition.Direction = -1;
            yield return null;
            while (!_transition.IsWaiting)
            {
                yield return null;
            }
            Destroy(_transition.gameObject);
        }

        #endregion
    }
}
