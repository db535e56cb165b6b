/*
 * Raises the pause or resume trigger on the current Scene according to the serialized flag, and
 * does nothing when there is no current scene. updateAction returns null, so nothing is awaited.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action 
{
    public class SetScenePaused : ActionBehavior 
	{
        #region Fields

        [SerializeField]
        private bool _isPaused;

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            Scene scene = Scene.Current();
            if (scene != null)
            {
                if (_isPaused)
                {
                    scene.triggerOnPause();
                }
                else
                {
                    scene.triggerOnResume();
                }
            }
            return null;
        }

        #endregion
    }
}
