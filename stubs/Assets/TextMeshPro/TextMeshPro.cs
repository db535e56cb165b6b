// Stand-in for TextMesh Pro's TextMeshPro component: keeps text and colours and lays the text out
// with a plain fixed advance (no rendering), so characterInfo, textInfo and bounds can be measured.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	/// <summary>Font asset reference; only carried from one text to another.</summary>
	public class TextMeshProFont : Object { }

	public struct Extents
	{
	}

	public class TMPro_TextInfo
	{
		public int characterCount;
		public TMPro_CharacterInfo[] characterInfo;
	}

	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField] string m_text = string.Empty;
		public TextMeshProFont font;
		public float fontSize = 36f;
		public Color color = Color.white;
		public Color32 faceColor = new Color32(255, 255, 255, 255);
		public AnchorPositions anchor = AnchorPositions.TopLeft;
		public AlignmentTypes alignment = AlignmentTypes.Left;
		public int maxVisibleCharacters = 99999;
		/// <summary>Width of the text container in world units; words wrap to it when above 0.</summary>
		public float lineLength;

		TMPro_TextInfo _info;
		Bounds _bounds;
		string _laidText; float _laidSize, _laidLength; AnchorPositions _laidAnchor; AlignmentTypes _laidAlign;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public TMPro_TextInfo textInfo { get { update(); return _info; } }
		public TMPro_CharacterInfo[] characterInfo { get { update(); return _info.characterInfo; } }
		/// <summary>Local-space box around the visible characters.</summary>
		public Bounds bounds { get { update(); return _bounds; } }

		public void ForceMeshUpdate()
		{
			_laidText = null;
			update();
		}

		/// <summary>Lays out the given text with this object's settings, leaving its own text alone.</summary>
		public TMPro_TextInfo GetTextInfo(string text)
		{
			Bounds b;
			return layout(text, out b);
		}

		void update()
		{
			if (_info != null && (object)_laidText == (object)m_text && _laidSize == fontSize && _laidLength == lineLength
				&& _laidAnchor == anchor && _laidAlign == alignment)
				return;
			_laidText = m_text; _laidSize = fontSize; _laidLength = lineLength; _laidAnchor = anchor; _laidAlign = alignment;
			_info = layout(m_text, out _bounds);
		}

		/// <summary>
		/// Tags (&lt;...&gt;) are left out. Each character advances half an em (em = fontSize / 10
		/// world units), lines are one em apart, and the block sits on the origin by anchor.
		/// </summary>
		TMPro_TextInfo layout(string s, out Bounds b)
		{
			float em = fontSize * 0.1f, adv = em * 0.5f;
			var chars = new List<TMPro_CharacterInfo>();
			var xs = new List<float>();
			int line = 0, lineFirst = 0, lastSpace = -1;
			float x = 0f;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '<')
				{
					int end = s.IndexOf('>', i + 1), next = s.IndexOf('<', i + 1), nl = s.IndexOf('\n', i + 1);
					if (end > i && (next < 0 || next > end) && (nl < 0 || nl > end)) { i = end; continue; }
				}
				var ci = new TMPro_CharacterInfo();
				ci.character = c;
				ci.index = (short)i;
				ci.charNumber = (short)chars.Count;
				ci.isVisible = !char.IsWhiteSpace(c);
				if (c == '\n')
				{
					ci.lineNumber = (short)line;
					chars.Add(ci); xs.Add(x);
					line++; x = 0f; lineFirst = chars.Count; lastSpace = -1;
					continue;
				}
				if (lineLength > 0f && ci.isVisible && x + adv > lineLength && chars.Count > lineFirst)
				{
					// Wrap: the word in progress (or just this character) moves to a new line.
					int from = lastSpace >= lineFirst ? lastSpace + 1 : chars.Count;
					line++; x = 0f;
					for (int k = from; k < chars.Count; k++)
					{
						var moved = chars[k]; moved.lineNumber = (short)line; chars[k] = moved;
						xs[k] = x; x += adv;
					}
					lineFirst = from; lastSpace = -1;
				}
				ci.lineNumber = (short)line;
				if (c == ' ') lastSpace = chars.Count;
				chars.Add(ci); xs.Add(x);
				x += adv;
			}

			int lineCount = line + 1;
			var lineWidth = new float[lineCount];
			for (int k = 0; k < chars.Count; k++)
				if (chars[k].isVisible) lineWidth[chars[k].lineNumber] = Mathf.Max(lineWidth[chars[k].lineNumber], xs[k] + adv);
			float width = lineLength;
			if (width <= 0f) foreach (float w in lineWidth) width = Mathf.Max(width, w);
			float height = lineCount * em;

			float hx = 0f, top = 0f;
			switch (anchor)
			{
				case AnchorPositions.Top: hx = 0.5f; break;
				case AnchorPositions.TopRight: hx = 1f; break;
				case AnchorPositions.Left: top = height / 2f; break;
				case AnchorPositions.Center: hx = 0.5f; top = height / 2f; break;
				case AnchorPositions.Right: hx = 1f; top = height / 2f; break;
				case AnchorPositions.BottomLeft: top = height; break;
				case AnchorPositions.Bottom: hx = 0.5f; top = height; break;
				case AnchorPositions.BottomRight: hx = 1f; top = height; break;
				case AnchorPositions.BaseLine: top = em * 0.8f; break;
			}
			float ax = alignment == AlignmentTypes.Center ? 0.5f : alignment == AlignmentTypes.Right ? 1f : 0f;

			bool any = false;
			b = new Bounds(Vector3.zero, Vector3.zero);
			var result = new TMPro_TextInfo();
			result.characterCount = chars.Count;
			result.characterInfo = new TMPro_CharacterInfo[chars.Count];
			for (int k = 0; k < chars.Count; k++)
			{
				var ci = chars[k];
				float lineTop = top - ci.lineNumber * em;
				float left = -hx * width + (width - lineWidth[ci.lineNumber]) * ax + xs[k];
				float w = ci.character == '\n' ? 0f : adv;
				ci.topLine = lineTop;
				ci.baseLine = lineTop - em * 0.8f;
				ci.bottomLine = lineTop - em;
				ci.bottomLeft = new Vector3(left, lineTop - em, 0f);
				ci.topRight = new Vector3(left + w, lineTop, 0f);
				result.characterInfo[k] = ci;
				if (ci.isVisible)
				{
					if (!any) { b = new Bounds(ci.bottomLeft, Vector3.zero); any = true; }
					b.Encapsulate(ci.bottomLeft);
					b.Encapsulate(ci.topRight);
				}
			}
			return result;
		}
	}
}
