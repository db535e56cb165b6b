/*
 * Flips the open state of a target OcclusionPortal, so the same action opens a closed portal and
 * closes an open one, then ends at once. It fails only when the portal cannot be resolved.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class TogglePortal : ActionBehavior
    {
        [SerializeField]
        ActionTarget _portal = ActionTarget.Create<OcclusionPortal>();

        public OcclusionPortal Portal
        {
            get { return _portal.getObject<OcclusionPortal>(this); }
            set { _portal.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            OcclusionPortal portal = Portal;

            if (portal != null)
            {
                didSucceed = true;
                portal.open = !portal.open;
            }

            endAction(didSucceed);
            return null;
        }
    }
}
