/*
 * Hook for animating a text change. animateText gets the old string and the mesh already showing
 * the new one, and SetTextBase forwards everything it yields.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace Shared
{
    public abstract class SetTextDelegate : MonoBehaviour
    {
        public abstract IEnumerator animateText(string previousText, TextMeshPro textMesh);
    }
}
