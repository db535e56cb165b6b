using UnityEngine;
using System;

namespace TMPro
{
	/// <summary>
	/// Structure containing Mesh Information for each text object. This information is necessary to enable updates of individual text objects
	/// </summary>
	[Serializable]
	public struct TMPro_MeshInfo 
	{
		/// <summary>
		/// Copying this struct copies only the array references, so both copies share the same
		/// vertex data.
		/// </summary>
		public Vector3[] vertices;
		public Vector2[] uv0s;
		public Vector2[] uv2s;
		public Color32[] vertexColors;
		public Vector3[] normals;
		public Vector4[] tangents;
	}


	/// <summary>
	/// Structure used to track Character Information when the text object is rendered.
	/// </summary>
	[Serializable]
	public struct TMPro_CharacterInfo
	{
		public char character;				/// The character read from the text buffer.
		/// <summary>
		/// These short fields limit line, character and vertex indices to 32767.
		/// </summary>
		public short lineNumber;			/// The line on which the character resides.
		public short charNumber;			/// Sequence of the character.
		public short index;					/// Index of the character in the
		public short vertexIndex;			/// Index of the vertex data for this character.
		public Vector3 bottomLeft;			/// Location of the bottom left corner of the character.
		public Vector3 topRight;			/// Location of the top right corner of the character.
		public float topLine;				/// Line extents of the top portion of the line.
		public float baseLine;				/// Line extents of the baseline portion of the line.
		public float bottomLine;			/// Line extents of the bottom portion of the line.
		public float aspectRatio;			/// The aspect ratio.
		public float scale;					/// The font scale.
		public Color32 color;				/// The color of the vertices for the character.
		/// <summary>
		/// Style bits combine, so Bold plus Underline is stored as 5, which is BoldUnderline.
		/// </summary>
		public FontStyles style;			/// The font style of the character.
		public bool isVisible;				/// Determines if the character is visible or not.
	}
	
	
	/// <summary>
	/// Structure used by the word wrapping.
	/// </summary>
	public struct WordWrapState
	{
		/// <summary>
		/// As a struct, assigning it copies every field, including the nested LineInfo, into a
		/// separate snapshot.
		/// </summary>
		public int previous_WordBreak;
		public int total_CharacterCount;
		public int visible_CharacterCount;
		public float maxLineLength;
		public int wordCount;
		
		public FontStyles fontStyle;
		public float fontScale;
		
		public float xAdvance;
		public float baselineOffset;
		
		public LineInfo lineInfo;
		
		public Color32 vertexColor;
		public Extents meshExtents;
		
	}
	
	/// <summary>
	/// Structure which is returned by GetTextInfo & Line Breaking routine to track
	/// certain pieces of information about the used lines.
	/// </summary>
	public struct LineInfo
	{
		public int characterCount;
		public int spaceCount;
		public int wordCount;
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float lineLength;
		public Extents lineExtents;
	}
	
	public struct TMPro_TextMetrics
	{
		public int characterCount;
		public int wordCount;
		public int spaceCount;
		public int lineCount;
		public Rect textRect;
	}
}
