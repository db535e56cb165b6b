using System;
using UnityEngine;
using CinemaDirector;
using Shared;

namespace Shared.Action
{
    /// <summary>
    /// Plays a cutscene from a directly assigned prefab. When the cutscene finishes, is cancelled
    /// or is skipped, it is scrubbed to its last frame so that its end state is applied.
    /// </summary>
    public class PlayCutscene : PlayCutsceneBase
    {
        [SerializeField]
        GameObject _cutscenePrefab = default(GameObject);

        protected override void onSkipAction()
        {
            base.onSkipAction();

            // Only an inactive prefab is handled. It is switched on just long enough to borrow its
            // Cutscene and scrub it to the end, then cleared and switched off again.
            if( _cutscenePrefab != null && !_cutscenePrefab.activeSelf )
            {
                _cutscenePrefab.SetActive (true);
                _cutscene = _cutscenePrefab.GetComponent<CinemaDirector.Cutscene> ();

                handleChanges ();

                _cutscene = null;
                _cutscenePrefab.SetActive (false);
            }
        }

        protected override GameObject getCutscenePrefab()
        {
            return _cutscenePrefab;
        }

        protected override void handleChanges()
        {
            _cutscene.ScrubToTime (_cutscene.Duration);
        }
    }
}
