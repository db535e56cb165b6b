using UnityEngine;
using CinemaDirector;
using Shared;

namespace Shared
{
    /// <summary>
    /// A cutscene timeline event that sets CutsceneManager's current event name when triggered in
    /// play mode. It puts back the previous name when the timeline reverses over it;
    /// WaitForCutsceneEvent watches that value.
    /// </summary>
    [CutsceneItem("Shared", "Trigger Cutscene Event", CutsceneItemGenre.GlobalItem)]
    public class TriggerCutsceneEvent : CinemaGlobalEvent, CinemaDirector.Helpers.IRevertable
    {
        [SerializeField]
        string _eventName = default(string);

        string _previousEvent;

        public RevertMode EditorRevertMode { get; set; }

        public RevertMode RuntimeRevertMode { get; set; }

        public override void Trigger()
        {
            if (Application.isPlaying)
            {
                // Remembers the value it replaces so Reverse can restore it. Triggering twice
                // without a reverse overwrites the saved value with this event's own name.
                _previousEvent = CutsceneManager.Instance.CurrentEvent;
                CutsceneManager.Instance.CurrentEvent = _eventName;
            }
        }

        public override void Reverse()
        {
            if (Application.isPlaying)
            {
                CutsceneManager.Instance.CurrentEvent = 
                                _previousEvent;
            }
        }

        public CinemaDirector.Helpers.RevertInfo[] CacheState()
        {
            // Returns no revert entries, so nothing is cached for a revert.
            return new CinemaDirector.Helpers.RevertInfo[0];
        }
    }
}
