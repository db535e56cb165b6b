/*
 * Pops the top object from the UiManager singleton; updateAction returns null, so nothing is
 * awaited.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action 
{
    public class PopUi : ActionBehavior 
	{
        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            SingletonBehavior<UiManager>.Instance.popObject();
            return null;
        }

        #endregion
    }
}
