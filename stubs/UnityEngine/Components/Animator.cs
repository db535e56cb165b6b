// Stand-in for Unity's Animator: parameters and speed kept plainly; with no state machine it is never in a transition.
using System.Collections.Generic;

namespace UnityEngine
{
    // Without a state machine there is no state, so no name matches.
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return false; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        // The controller's layer names, set as the scene file would.
        [SerializeField] string[] m_Layers = { "Base Layer" };
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public int layerCount { get { return m_Layers.Length; } }
        public string GetLayerName(int layerIndex) { return m_Layers[layerIndex]; }
        public void SetLayerWeight(int layerIndex, float weight) { }

        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }

        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
