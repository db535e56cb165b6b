/*
 * Property attribute that stores the enum Type given to its constructor.
 */
using UnityEngine;
using System;

namespace Shared
{
    public class BitmaskAttribute : PropertyAttribute {
        public BitmaskAttribute (Type enumType) {
            EnumType = enumType;
        }

        public Type EnumType { get; private set; }
    }
}
