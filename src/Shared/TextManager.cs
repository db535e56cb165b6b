/*
 * Loads localized text assets from Resources under Text/<locale>/<key>, falling back to the
 * English folder, and keeps the player's chosen locale in PlayerPrefs. setLocale records the
 * current locale but persists it only when it was registered through addSupportedLocales, so
 * locales must be registered first. It also tracks a set of locked TextMeshPro objects and can ask
 * every TextSelector in the scene to redraw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace Shared
{
	public class TextManager : Singleton<TextManager>
	{
		public const string DefaultLocaleKey = "TextManager::DefaultLocale";
		public const string EnglishLocale = "en";

		private HashSet<String> _supportedLocales = new HashSet<String>();
		private String _locale;
		private HashSet<TextMeshPro> _lockedTextMeshes = new HashSet<TextMeshPro>();

		public TextManager()
		{
		}

		public void addSupportedLocales(params String[] locales)
		{
			foreach (String locale in locales)
			{
				_supportedLocales.Add(locale);
			}
		}

		public String getDefaultLocale()
		{
			return PlayerPrefs.GetString(DefaultLocaleKey, EnglishLocale);
		}

		/// <summary>
		/// Example: with only en and fr registered and _locale de, this returns the stored default,
		/// which is en until a supported locale has been saved.
		/// </summary>
		public String getSupportedLocale()
		{
			return _supportedLocales.Contains(_locale) ? _locale : getDefaultLocale();
		}

		public void setLocale(String locale)
		{
			if (locale == null)
			{
				locale = getDefaultLocale();
			}

			_locale = locale;

			if (_supportedLocales.Contains(_locale))
			{
				PlayerPrefs.SetString(DefaultLocaleKey, _locale);
				PlayerPrefs.Save();
			}
		}

		public void refreshAll()
		{
			TextSelector[] textSelectors = UnityEngine.Object.FindObjectsOfType<TextSelector>();
			foreach (TextSelector textSelector in textSelectors)
			{
				textSelector.updateText();
			}
		}

		public String getGlobalText(String key, params System.Object[] arguments)
		{
			return getTextWithLocale(EnglishLocale, key, arguments);
		}

		/// <summary>
		/// Reads the persisted default locale rather than _locale, so an unsupported locale passed
		/// to setLocale does not change what this returns.
		/// </summary>
		public String getText(String key, params System.Object[] arguments)
		{
			return getTextWithLocale(getDefaultLocale(), key, arguments);
		}

		/// <summary>
		/// Returns null when neither the locale's asset nor the English one exists; otherwise the
		/// asset text is unescaped before TextFormatter fills in the arguments.
		/// </summary>
		public String getTextWithLocale(String locale, String key, params System.Object[] arguments)
		{
			var text = Resources.Load<TextAsset>("Text/" + locale + "/" + key);

			if (text == null)
			{
				text = Resources.Load<TextAsset>("Text/en/" + key);
			}

			String localizedText = null;

			if (text != null)
			{
				localizedText = convertEscapeCharacters(text.text);
				localizedText = TextFormatter.Format(localizedText, arguments);
			}

			return localizedText;
		}

		public TextAsset[] getTextAssets(String textPath)
		{
			TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Text/" + getDefaultLocale() + "/" + textPath);
			return textAssets;
		}

		private String convertEscapeCharacters(String text)
		{
			// After trimming, a backslash followed by n, s or another backslash becomes a newline,
			// space or backslash; any other escaped character is dropped along with its backslash,
			// so a\qb gives ab, and a backslash in the last position is kept as is.
			text = text.Trim();

			var sb = new StringBuilder();

			for (int i = 0; i < text.Length; i++)
			{
				char currentChar = text[i];

				if (currentChar == '\\' && i + 1 < text.Length)
				{
					i++;

					char currentEscapeChar = text[i];

					switch (currentEscapeChar)
					{
						case 'n': // Insert a newline.
							sb.Append('\n');
							break;

						case 's': // Insert a space.
							sb.Append(' ');
							break;
							
						case '\\': // Insert a literal backslash.
							sb.Append('\\');
							break;
					}
				}
				else
				{
					String currentString = currentChar.ToString();

					if (currentString == "…") // Some fonts have weird looking ellipsis.
					{
						sb.Append("...");
					}
					else if (currentChar != '\r') // Windows uses CRLF for newlines, but we want to exmplace with LF (which is interpreted as \n) only.
					{
						sb.Append(currentChar);
					}
				}
			}

			return sb.ToString();
		}

		private void cleanLockedTextMeshes()
		{
			// Destroyed TextMeshPro objects compare equal to null through Unity's equality, so
			// each lock and unlock drops them from the set.
			_lockedTextMeshes.RemoveWhere(t => t == null);
		}

		public void lockTextMesh(TextMeshPro textMesh)
		{
			_lockedTextMeshes.Add(textMesh);
			cleanLockedTextMeshes();
		}

		public void unlockTextMesh(TextMeshPro textMesh)
		{
			_lockedTextMeshes.Remove(textMesh);
			cleanLockedTextMeshes();
		}

		public bool getIsTextMeshLocked(TextMeshPro textMesh)
		{
			return _lockedTextMeshes.Contains(textMesh);
		}
	}
}
