/*
 * A serializable pair of a name and a Unity object. ActionRoot copies these pairs into the map
 * that ActionTarget name lookups read.
 */
using System;
using UnityEngine;

namespace Shared
{
    [System.Serializable]
    public class ActionObjectData
    {
        [SerializeField]
        string _name = default(string);
        [SerializeField]
        UnityEngine.Object _object = default(UnityEngine.Object);

        public string Name { get { return _name; } }
        public UnityEngine.Object Object { get { return _object; } }
    }
}
