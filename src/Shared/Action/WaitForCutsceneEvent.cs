/*
 * Checks once per frame until CutsceneManager's current event equals the configured name, then
 * ends with success.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class WaitForCutsceneEvent : ActionBehavior
    {
        [SerializeField]
        string _eventName = default(string);

        public string EventName
        {
            get { return _eventName; }
            set { _eventName = value; }
        }

        protected override IEnumerator updateAction()
        {
            CutsceneManager cutsceneManager = CutsceneManager.Instance;

            // Uses ordinary string equality against the value that TriggerCutsceneEvent sets
            // during cutscene playback.
            while (cutsceneManager.CurrentEvent != _eventName)
            {
                yield return null;
            }

            endAction(true);
        }
    }
}
