/*
 * Runs a clone of another action instead of the action itself: the referenced action's GameObject
 * is copied under this object and driven frame by frame until it finishes, and the clone's success
 * becomes this action's result. When no action is referenced, the step ends at once as a success.
 */
using UnityEngine;
using System.Collections;
using Shared.TransformExtensions;

namespace Shared.Action
{
    public class InstantiateAction : ActionBehavior 
	{
        #region Fields

        [SerializeField]
        private ActionTarget _action = ActionTarget.Create<ActionBehavior>();

        #endregion

        #region Getters & Setters

        public ActionBehavior Action
        {
            get { return _action.getObject<ActionBehavior>(this); }
            set { _action.setObject(value); }
        }

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = true;
            ActionBehavior action = Action;
            if (action != null)
            {
                GameObject copy = Object.Instantiate(action.gameObject) as GameObject;
                action = copy.GetComponent<ActionBehavior>();
                copy.transform.parent = this.transform;
                copy.transform.ResetLocalTransform();
                action.resetAction();
                // beginAction is called once per frame until the clone reports IsDone. A clone
                // that is already done after resetAction is never started, and its DidSucceed is
                // used as it stands.
                while (!action.IsDone)
                {
                    action.beginAction();
                    yield return null;
                }
                didSucceed = action.DidSucceed;
            }
            endAction(didSucceed);
        }

        #endregion
    }
}
