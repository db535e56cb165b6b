/*
 * Shows the text asset for a key on the required TextMeshPro, loading it through TextManager in
 * the locale from getSupportedLocale on Awake; that first load is skipped while
 * AppTool.IsUnityBuilding is set.
 */
using System;
using TMPro;
using UnityEngine;

namespace Shared
{
	[RequireComponent(typeof(TextMeshPro))]
	[ExecuteInEditMode]
	public class TextSelector : MonoBehaviour
	{
		[SerializeField] private String _textKey = String.Empty;

		private String _locale;
		private TextMeshPro _textMesh;

		public void Awake()
		{
			if (!AppTool.IsUnityBuilding)
			{
				updateText(Singleton<TextManager>.Instance.getSupportedLocale(), _textKey);
			}
		}

		public TextMeshPro getTextMesh()
		{
			return _textMesh;
		}

		public String getLocale()
		{
			return _locale;
		}

		public String getTextKey()
		{
			return _textKey;
		}

		public bool updateText(String locale, String textKey)
		{
			bool hasUpdated = false;

			if (_textMesh == null)
			{
				_textMesh = GetComponent<TextMeshPro>();
			}

			if (_textMesh != null)
			{
				// Redraws only when the locale or key differs from the cached pair and returns
				// whether it did; while _locale is still null, any non-null locale counts as a
				// change.
				if (locale != _locale || textKey != _textKey)
				{
					_locale = locale;
					_textKey = textKey;
					updateText();
					
					hasUpdated = true;
				}
			}

			return hasUpdated;
		}

		public void updateText()
		{
			// Relies on _textMesh having been fetched by the overload above; a missing asset shows
			// a placeholder marker instead of text.
			var text = Singleton<TextManager>.Instance.getTextWithLocale(_locale, _textKey);
			_textMesh.text = text == null ? "⊗⊗⊗" : text;
		}
	}
}
