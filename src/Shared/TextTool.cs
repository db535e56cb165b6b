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
				var characterCounter = textMesh.characterInfo.Length;

				for (int i = 0; i < characterCounter; i++)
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
				var linksTextInfo = textMesh.GetTextInfo("\n\n");
				var linkTextInfoCharacters = linksTextInfo.characterInfo;
				var linkTextInfoCharacter1 = linkTextInfoCharacters[0];
				var linkTextInfoCharacter2 = linkTextInfoCharacters[1];

				lineSpacing = linkTextInfoCharacter1.bottomLeft.y - linkTextInfoCharacter2.bottomLeft.y;
			}

			return lineSpacing;
		}
	}
}
