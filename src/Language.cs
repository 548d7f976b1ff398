/// <summary>
/// Languages of the localization table. The names match UnityEngine.SystemLanguage, so the system
/// language parses straight into this enum; None and All are markers, not languages.
/// </summary>
public enum Language
{
	None,
	English,
	Russian,
	German,
	French,
	Spanish,
	Dutch,
	Latvian,
	Chinese,
	Japanese,
	Korean,
	All
}
