/*
 * A singleton behavior that marks itself as living across scenes; its init and OnDestroy only
 * defer to the base class.
 */
using UnityEngine;

namespace Shared
{
    public class ActionManager : SingletonBehavior<ActionManager>
    {
        protected override bool getIsCrossSceneBehavior ()
        {
            return true;
        }

        protected override void init ()
        {
            base.init ();

        }

        public override void OnDestroy ()
        {
            base.OnDestroy ();

        }
    }
}
