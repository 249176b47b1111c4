/*
 * Wraps the SmartLocalization LanguageManager singleton in a singleton of its own and forwards
 * language queries and changes to it unchanged. Text lookup falls back to the key itself when no
 * translation comes back.
 */
using UnityEngine;
using SmartLocalization;

namespace MelriRia
{
	public class LocalizationManager 
	{

		private static LocalizationManager instance;
		
		public static LocalizationManager sharedManager
		{
			get
			{
				if(instance == null)
				{
					instance = new LocalizationManager();
				}
				return instance;
			}
		}
		
		private LocalizationManager()
		{
		}
		
		/// <summary>
		/// A null lookup returns the key as given, so untranslated text shows in its root-language
		/// form; an empty string is returned as it is.
		/// </summary>
		public string GetTextValue(string rootLanguageText)
		{
			string result = LanguageManager.Instance.GetTextValue(rootLanguageText);
			
			if(result == null)
			{
				return rootLanguageText;
			}
			else
			{
				return result;
			}
		}

		public bool IsLanguageSupported(string LanguageCode)
						{ return LanguageManager.Instance.IsLanguageSupported(LanguageCode); }

		public string LoadedLanguage
						{ get{ return LanguageManager.Instance.LoadedLanguage; } }

		public void ChangeLanguage(string LanguageCode)
						{ LanguageManager.Instance.ChangeLanguage(LanguageCode); }

		public string GetSystemLanguageEnglishName()
						{ return LanguageManager.Instance.GetSystemLanguageEnglishName(); }

	}
}
