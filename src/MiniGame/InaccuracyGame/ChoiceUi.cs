using Shared;
using UnityEngine;
using TMPro;

namespace MiniGame.InaccuracyGame
{
	/// <summary>
	/// Choice in form of a dynamically scrolling list to allow the user to choose between different words.
	/// </summary>
    public class ChoiceUi : UiObject
	{
		#region Properties [SerializeField]

		[SerializeField]
		private TextMeshPro _textMesh;

		#endregion

		public TextMeshPro TextMesh
		{
            get
			{ 
				return _textMesh;
			}
		}

		/// <summary>
		/// Gets or sets the next choice in the cycle.
		/// </summary>
		public ChoiceUi NextChoice { get; set; }
	
		/// <summary>
		/// Gets or sets the previous choice in the cycle.
		/// </summary>
		public ChoiceUi PreviousChoice { get; set; }
    }
}
