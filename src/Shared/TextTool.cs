using TMPro;
using UnityEngine;

namespace Shared
{
	public static class TextTool
	{
		/// <summary>
		/// Maps source-string indices to characterInfo slots; -1 means not found. The end index may
		/// be the start slot itself (a one-character range), and the search stops at the end match.
		/// </summary>
		public static int[] FindCharacterInfoIndices(this TextMeshPro textMesh, int startCharacterIndex, int endCharacterIndex)
		{
			int[] indices = new[] {-1, -1};

			if (textMesh != null)
			{
				var characterCount = textMesh.characterInfo.Length;

				for (int i = 0; i < characterCount; i++)
				{
					var characterInfo = textMesh.characterInfo[i];

					if (characterInfo.index == startCharacterIndex)
					{
						indices[0] = i;
					}
					if (characterInfo.index == endCharacterIndex)
					{
						indices[1] = i;
						break;
					}
				}
			}

			return indices;
		}

		public static float GetLineSpacing(this TextMeshPro textMesh)
		{
			float lineSpacing = 0;

			if (textMesh != null)
			{
				// Lays out two bare newlines and measures the vertical distance between their
				// baselines, which is one line advance for this mesh's font settings.
				var textInfo = textMesh.GetTextInfo("\n\n");
				var characters = textInfo.characterInfo;
				var firstCharacter = characters[0];
				var secondCharacter = characters[1];

				lineSpacing = firstCharacter.bottomLeft.y - secondCharacter.bottomLeft.y;
			}

			return lineSpacing;
		}
	}
}
