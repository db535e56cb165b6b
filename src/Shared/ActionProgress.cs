/*
 * A serializable progress value. Assigning Progress also sets _hasProgress, so the flag tells an
 * assigned value apart from the field's default of zero.
 */
using UnityEngine;

namespace Shared
{
    [System.Serializable]
    public class ActionProgress : PropertyAttribute
    {
        [SerializeField]
        float _progress = default(float);
        [SerializeField]
        bool _hasProgress = default(bool);

        public float Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                _hasProgress = true;
            }
        }
    }
}
