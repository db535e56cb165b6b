using UnityEngine;

namespace Shared
{
	/// <summary>
	/// Clears the text on Awake so no editor placeholder text shows before content loads.
	/// </summary>
	[RequireComponent(typeof(TMPro.TextMeshPro))]
	public class Dialogue : MonoBehaviour
	{
		public TMPro.TextMeshPro TextMesh {get;private set;}

		public void Awake()
		{
			TextMesh = GetComponent<TMPro.TextMeshPro>();
			TextMesh.text = string.Empty;
		}

		//@NOTE: Data could be passed as a param here if needed. 
		public virtual void onTextLoaded(string textKey)
		{
			
		}
	}
}
