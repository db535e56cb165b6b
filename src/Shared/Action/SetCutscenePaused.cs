/*
 * Pauses or resumes the current cutscene through the CutsceneManager singleton, depending on the
 * serialized flag. updateAction returns null, so nothing is awaited.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class SetCutscenePaused : ActionBehavior 
	{
        #region Fields

        [SerializeField]
        private bool _isPaused;

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            CutsceneManager cutsceneManager = SingletonBehavior<CutsceneManager>.Instance;
            if(_isPaused)
            {
                cutsceneManager.pauseCutscene();
            }
            else
            {
                cutsceneManager.playCutscene();
            }
            return null;
        }

        #endregion
    }
}
