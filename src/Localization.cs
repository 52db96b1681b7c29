/*
 * Keeps a string table for the current language and one for the fallback. Each is loaded from
 * Resources at "Localization/{code}.localization" or from registered mod files ending in
 * ".localization.json". Get looks a key up in the current table, then the fallback, then returns
 * the key itself. SetLanguage must run before Get, which otherwise logs and returns the key.
 * TranslateScene and TryTranslate write results into Text, TextMesh or TMP_Text and switch fonts
 * for some languages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System;
using TinyJSON;
using TMPro;

public static class Localization {
	public const string extension = ".localization.json";
	/// <summary>
	/// Built-in codes; GetSupportedLanguages appends mod codes to this same list and returns it
	/// directly, so it grows over time.
	/// </summary>
	static readonly List<string> codes = new List<string> () {
		"en",
		"fr",
		"cn",
		"ja"
	};
	
	public static string currentLanguage = "en";
	public static string fallbackLanguage = "en";
	static Dictionary<string,string> data;
    static Dictionary<string, string> fallbackData;
    static readonly string internalFileFormat = "Localization/{0}.localization";
    static List<string> localizationFilePaths = new List<string>();

    public static void AddLocalizationFiles(List<string> pathList)
    {
        if (pathList != null)
        {
            for (int i = 0; i < pathList.Count; i++)
            {
                AddLocalizationFile(pathList[i]);
            }
        }
    }

    public static void AddLocalizationFile(string path)
    {
        // Files without the suffix are rejected; the message names the expected extension, not the
        // path.
        if (!path.EndsWith(extension))
        {
            Debug.LogError("Invalid localization file: " + extension);
            Prompt.Print("Invalid localization file: " + extension, string.Empty);
            return;
        }
        localizationFilePaths.Add(path);
        // data is the fallback table only after SetLanguage failed to load the current language,
        // so a newly added file for that language triggers a reload.
        if (data == fallbackData && path.EndsWith(currentLanguage + extension))
        {
            SetLanguage(currentLanguage);
        }
    }

    static void LoadFallbackLanguage()
    {
        string localizationName = string.Format(internalFileFormat, fallbackLanguage);
        TextAsset textAsset = Resources.Load(localizationName) as TextAsset;
        // The fallback must exist in Resources; a missing asset throws here.
        string rawJson = textAsset.text;

        fallbackData = JSON.Load(rawJson).Make<Dictionary<string, string>>();
    }

    public static List<string> GetSupportedLanguages()
    {
        for (int i = 0; i < localizationFilePaths.Count; i++)
        {
            string filePath = localizationFilePaths[i];
            string fileName = Path.GetFileName(filePath);
            if (fileName.EndsWith(extension))
            {
                // For example, "mods/x/de.localization.json" becomes "de".
                fileName = fileName.Substring(0, fileName.Length - extension.Length);
            }
            if (!codes.Contains(fileName))
            {
                codes.Add(fileName);
            }
        }

        return codes;
    }

    public static List<string> GetSupportedLanguageNames()
    {
        List<string> languageNames = new List<string>();
        List<string> codes = GetSupportedLanguages();

        foreach (string code in codes)
        {
            Dictionary<string, string> languageData = LoadLanguage(code);
            // A language file that fails to load is listed by its code. Throws if a loaded file has
            // no language_name entry.
            string languageName = languageData != null ? languageData["language_name"] : code;
            languageNames.Add(languageName);
        }

        return languageNames;
    }

    public static bool HasLanguage(string code)
    {
        string localizationName = string.Format(internalFileFormat, code);
        UnityEngine.Object o = Resources.Load(localizationName);

        if (o != null)
        {
            return true;
        }

        for (int i = 0; i < localizationFilePaths.Count; i++)
        {
            string path = localizationFilePaths[i];
            // A suffix match: code "fr" matches ".../fr.localization.json".
            if (path.EndsWith(code + extension))
            {
                return true;
            }
        }

        return false;
    }

    static Dictionary<string,string> LoadLanguage(string code) {
        string localizationName = string.Format(internalFileFormat, code);
        string rawJson = string.Empty;
		TextAsset textAsset = Resources.Load(localizationName) as TextAsset;
		if(textAsset != null) {
			rawJson = textAsset.text;
		} else {
			// Resources take precedence, then the first registered mod file that matches.
			for (int i = 0; i < localizationFilePaths.Count; i++) {
				string path = localizationFilePaths[i];
				if (path.EndsWith(code + extension)) {
					rawJson = Utils.LoadTextFile(path);
					break;
				}
			}
		}
		
		if(rawJson == string.Empty) {
			Debug.LogError("Localization file not found and no mod found: " + localizationName);
		}
		
		// A parse failure returns null, and callers then fall back.
		try {
        	return JSON.Load(rawJson).Make<Dictionary<string, string>>();
		} catch (Exception) {
			Debug.LogError("Couldn't load language, corrupted json? code: "+code);
			return null;
		}
        
    }
    
	public static void SetLanguage(string code) {
		if(string.IsNullOrEmpty(code)) {
			Debug.LogError("Localization: Tried to set null language code");
			return;
		}
		// currentLanguage changes even when loading fails, so a mod file added later can still
		// match it.
		currentLanguage = code;
        if (fallbackData == null)
        {
            LoadFallbackLanguage();
        }
        data = LoadLanguage(code);
        // A mod language saved on an earlier start is not known until the mods load, and
        // AddLocalizationFile sets it then. Until then, or if its mod is gone, the fallback shows.
        if (data == null)
        {
            data = fallbackData;
            return;
        }
        Debug.Log(string.Format("successfully loaded localization for {0} entries: {1}", code, data.Count.ToString()));
	}
	
	public static bool ContainsKeyInCurrentLanguage(string key) {
		return data != null && data.ContainsKey(key);
	}
	
	public static string Get(string key) {
		if(data == null) {
			Debug.LogError("Localization not initialized!");
			return key;
		}
		string text;
		try {
			// The current language is tried first, then the fallback; a key in neither comes back
			// unchanged.
			text = data[key];
		} catch(KeyNotFoundException) {
			try {
				try {
					text = fallbackData[key];
				} catch {
					text = key;
				}
			} catch(KeyNotFoundException) {
				// returns a string like this when the key can't be found, instead of an argument exception
				return string.Format("ERROR: key '{0}' not found.", key);
			}
		}
		return text;
	}
	
	public static string GetPlural(string key, int amount) {
		if(amount == 1) {
			return Get(key);
		} else {
			// The plural key is the key plus "s": amount 0 or 2 reads "coins", amount 1 reads
			// "coin".
			return Get(key + "s");
		}
	}

    public static void TranslateScene() {
        // Only objects tagged "Localized" are handled; their current text serves as the key.
        GameObject[] localizedObjectsInScene = GameObject.FindGameObjectsWithTag("Localized");
		
        foreach(GameObject gameObject in localizedObjectsInScene) {
            TryTranslate(gameObject);
        }
    }
	
	public static void TryTranslate(GameObject gameObject) {
        if (gameObject.GetComponent<GUIText>() != null)
        {
            TryTranslate(gameObject, gameObject.GetComponent<GUIText>().text);
            return;
        }
        else
        {
            TextMesh oldTextMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;

            if (oldTextMesh != null)
            {
                TryTranslate(gameObject, oldTextMesh.text);
            }
        }
	}
	
	public static void TryTranslate(GameObject gameObject, string keyName) {
		string translated = Get (keyName);
		
		// When the current language lacks the key, the text shows the fallback or the raw key, and
		// for cn, zh, ja or ru the fallback font is set.
		if(!ContainsKeyInCurrentLanguage(keyName)) {
			SetFont(gameObject);
		}

        // The first matching text component found, in this order, receives the string.
        Text text = gameObject.GetComponent<Text>();
        if (text != null)
        {
            text.text = translated;
            return;
        }

        TextMesh textMesh = gameObject.GetComponent<TextMesh>();
        if (textMesh != null)
        {
            textMesh.text = translated;
            return;
        }

        TMP_Text tmpText = gameObject.GetComponent<TMP_Text>();
        if (tmpText != null)
        {
            tmpText.text = translated;
            return;
        }
    }
	
	public static void SetFont(GameObject gameObject) {
        if(currentLanguage == "cn" || currentLanguage == "zh" || currentLanguage == "ja" || currentLanguage == "ru") {
            Text text = gameObject.GetComponent<Text>();
            if (text != null)
            {
                text.font = GameSettings.Instance.fallbackFont;
            }

            TextMesh textMesh = gameObject.GetComponent<TextMesh>();
            if(textMesh != null) {
                textMesh.font = GameSettings.Instance.fallbackFont;
            }
		}
	}
}
