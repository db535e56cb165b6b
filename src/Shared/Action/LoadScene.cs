/*
 * Passes the serialized scene name to the SceneLoader singleton. updateAction returns null rather
 * than an enumerator, so this action waits for nothing itself.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class LoadScene : ActionBehavior 
	{
        #region Getters & Setters

        [SerializeField]
        private string _sceneName;

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            SingletonBehavior<SceneLoader>.Instance.loadScene(_sceneName);
            return null;
        }

        #endregion
    }
}
