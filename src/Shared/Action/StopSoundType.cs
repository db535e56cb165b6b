/*
 * Asks the SoundManager singleton to stop the configured sound type and ends at once. It fails
 * only when no sound type is set.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class StopSoundType : ActionBehavior
    {
        [SerializeField]
        SoundType _soundType;

        public SoundType SoundType
        {
            get { return _soundType; }
            set { _soundType = value; }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            if (_soundType != null)
            {
                didSucceed = true;
                SingletonBehavior<SoundManager>.Instance.stopSoundType(_soundType);
            }

            endAction(didSucceed);
            return null;
        }
    }
}
