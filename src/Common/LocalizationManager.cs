using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common {
	/// <summary>
	/// Class containing localization logic.
	/// </summary>
	public class LocalizationManager : Manager<LocalizationManager> {

		/// <summary>
		/// Supported languages.
		/// </summary>
		public enum Language { en_US, PL, DE, FR, ES, PTBR,	ZHT, KO, RU, JA, IT, ZHS, None };
		/// <summary>
		/// Starts with an empty delegate so raising the event with no subscribers does not throw.
		/// </summary>
		public static Action OnLanguageChange = delegate { };

		public static List<Language> SupportedLanguages {
			get { return Instance._supportedLanguages; }
		}

		/// <summary>
		/// The language is saved as the enum's int value, so reordering Language members remaps
		/// saved choices.
		/// </summary>
		private const string saveKey = "elmevex.language.current";

		#region Inspector fields

		/// <summary>
		/// Default language for the manager.
		/// </summary>
		[SerializeField]
		protected Language _defaultLanguage;

		/// <summary>
		/// Supported languages.
		/// </summary>
		[SerializeField]
		protected List<Language> _supportedLanguages;
		
		/// <summary>
		/// Localization storage.
		/// </summary>
		[SerializeField]
		protected LocalizationStorage _localizationStorage;

		#endregion Inspector fields

		#region Private fields
		/// <summary>
		/// Localization elements loaded from file
		/// </summary>
		Dictionary<string, LocalizationElement> _localizations;

		#endregion Private fields

		#region Manager implementation

		protected override void Initialize ()
		{
			PersistentStorage.SetDontSync (saveKey);

			// On first run the detected system language is saved as the choice. An unmapped one
			// saves None, which reading later replaces with the default unless None is listed as
			// supported.
			if ( !PersistentStorage.HasKey ( saveKey ) )
				ManualLanguage = MapSystemLanguage ( Application.systemLanguage );
		}

		void Start () {
			// Lookups made before Start build the dictionary on demand.
			RecalculateLocalizationDictionary ();
		}

		#endregion Manager implementation

		#region Language selection

		/// <summary>
		/// Both Chinese and ChineseSimplified map to ZHS; any other system language gives None.
		/// </summary>
		public Language MapSystemLanguage ( SystemLanguage language ) {
			switch ( language ) {
				case SystemLanguage.English:
					return Language.en_US;
				case SystemLanguage.Polish:
					return Language.PL;
				case SystemLanguage.German:
					return Language.DE;
				case SystemLanguage.French:
					return Language.FR;
				case SystemLanguage.Spanish:
					return Language.ES;
				case SystemLanguage.Portuguese:
					return Language.PTBR;
				case SystemLanguage.ChineseTraditional:
					return Language.ZHT;
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.Chinese:
					return Language.ZHS;
				case SystemLanguage.Korean:
					return Language.KO;
				case SystemLanguage.Russian:
					return Language.RU;
				case SystemLanguage.Japanese:
					return Language.JA;
				case SystemLanguage.Italian:
					return Language.IT;
			}

			return Language.None;
		}

		/// <summary>
		/// Languages missing from the inspector list fall back to the default language, which is
		/// not itself checked against the list.
		/// </summary>
		private static Language SupportedLanguage ( Language lang ) {
			if ( SupportedLanguages.Contains ( lang ) )
				return lang;

			ElmevexLogger.LogWarning ( "Localization", "Tried to get unsupported language! " + lang.ToString() );

			return Instance._defaultLanguage;
		}

		public static Language CurrentLanguage {
			get {
				// ManualLanguage already resolves to a supported or default language, so the
				// system-language branch runs only when that result is None.
				if ( ManualLanguage != Language.None )
					return SupportedLanguage ( ManualLanguage );

				var systemLanguage = Instance.MapSystemLanguage ( Application.systemLanguage );
				if ( systemLanguage == Language.None )
					return Instance._defaultLanguage;

				return SupportedLanguage ( systemLanguage );
			}
			set {
				// Saved without validation, since reads pass it through SupportedLanguage.
				// Listeners run after the value is stored.
				ManualLanguage = value;
				OnLanguageChange ();
			}
		}

		private static Language _manualLanguage = Language.None;

		private static Language ManualLanguage {
			get {
				// Read from storage on every access; with no saved key the default language is
				// used.
				int lang = PersistentStorage.GetInt ( saveKey, (int)Instance._defaultLanguage );
				return SupportedLanguage ( (Language)lang );
			}
			set {
				PersistentStorage.SetInt ( saveKey, (int)value );
				_manualLanguage = value;
			}
		}

		/// <summary>
		/// Names are shown in their own language; None and unknown values give "NONE".
		/// </summary>
		public static string GetLanguageText ( Language language )
		{
			switch ( language ) {
				case Language.en_US:
					return "ENGLISH";
				case Language.ZHT:
					return "中國傳統的";
				case Language.ZHS:
					return "中文简体";
				case Language.DE:
					return "DEUTSCH";
				case Language.ES:
					return "ESPAÑOL";
				case Language.FR:
					return "FRANÇAIS";
				case Language.JA:
					return "日本語";
				case Language.KO:
					return "한국어";
				case Language.PL:
					return "POLSKI";
				case Language.PTBR:
					return "PORTUGUÊS";
				case Language.RU:
					return "Русский";
				case Language.IT:
					return "ITALIANO";
				default:
					return "NONE";
			}
		}

		#endregion Language selection

		/// <summary>
		/// Recalculates the localization dictionary.
		/// </summary>
		public void RecalculateLocalizationDictionary () {
			// Rebuilt from scratch, so storage edits apply only after calling this. For a
			// duplicated code the first element wins.
			_localizations = new Dictionary<string, LocalizationElement> ();

			foreach ( LocalizationElement element in _localizationStorage.localizations ) {
				if ( !string.IsNullOrEmpty ( element.code ) ) {
					if ( _localizations.ContainsKey ( element.code ) ) {
						ElmevexLogger.LogWarning ( "Localization", "Duplicated storage key " + element.code + " . Only first value will be used." );
						continue;
					}

					_localizations.Add ( element.code, element );

				} else {
					ElmevexLogger.LogWarning ( "Localization", "Storage key is empty. Element " + element.Localize ( CurrentLanguage ) + " will be ignored." );
				}
			}
		}
		
		/// <summary>
		/// Gets the localized text for given code with currently chosen language.
		/// </summary>
		/// <returns>The localized text.</returns>
		/// <param name="code">Localization code.</param>
		public static string GetLocalizedText (string code) {
			if (string.IsNullOrEmpty(code))
				return string.Empty;

			return Instance.GetLocalizedText (code, CurrentLanguage);
		}

		/// <summary>
		/// Gets the localized text for given code with currently chosen language.
		/// </summary>
		/// <returns>The localized text.</returns>
		/// <param name="code">Localization code.</param>
		/// <param name="defaultText">Default text.</param>
		public static string GetLocalizedText (string code, string defaultText) {
			if (string.IsNullOrEmpty(code))
				return string.Empty;
			return Instance.GetLocalizedText (code, CurrentLanguage, defaultText);
		}

		/// <summary>
		/// Gets the localized text for given code and the given language.
		/// </summary>
		/// <returns>The localized text.</returns>
		/// <param name="code">Localization code.</param>
		/// <param name="language">Language.</param>
		public string GetLocalizedText (string code, Language language) {
			if (string.IsNullOrEmpty(code))
				return string.Empty;
			// A missing code yields a marker, e.g. "menu.play" gives "[no code]menu.play".
			return GetLocalizedText(code, language, "[no code]" + code);
		}

		/// <summary>
		/// Gets the localized text for given code and the given language.
		/// </summary>
		/// <returns>The localized text.</returns>
		/// <param name="code">Localization code.</param>
		/// <param name="language">Language.</param>
		/// <param name="defaultText">Default text.</param>
		public string GetLocalizedText (string code, Language language, string defaultText) {
			if (_localizations == null)
				RecalculateLocalizationDictionary ();

			LocalizationElement element = null;

			if( !_localizations.TryGetValue(code, out element) ){
				ElmevexLogger.LogWarning ( "Localization", "Localizing for key:" + code + " didn't succedd" );
				return defaultText;
			}

			var localizedStr = element.Localize (language);

			// Stored text holds the two characters backslash and n; they become real line breaks,
			// so "A\nB" shows on two lines.
			return localizedStr.Replace ("\\n", "\n");
		}
		
		/// <summary>
		/// Gets the tags (all possible localization codes) from the localization storage
		/// </summary>
		/// <value>The tags.</value>
		public List<string> Tags {
			get {
				// Read before Start or any lookup, the dictionary is built here.
				if (_localizations == null)
					RecalculateLocalizationDictionary ();
				return _localizations.Keys.ToList ();
			}
		}

	}
}
