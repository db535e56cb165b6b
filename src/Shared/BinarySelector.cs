/*
 * Picks child 0 when Value is true and child 1 when it is false, ignoring the child count. With a
 * single child and a false value, SelectorGroup finds nothing and keeps waiting.
 */
using UnityEngine;

namespace Shared
{
    public class BinarySelector : SelectorGroup
    {
        [SerializeField]
        bool _value = true;

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        protected override int getSelectedIndex(int maxIndex)
        {
            return _value ? 0 : 1;
        }
    }
}
