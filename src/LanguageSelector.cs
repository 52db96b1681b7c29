/*
 * A Selector over the supported language codes that starts at the saved language. On finish, a
 * different choice is stored and applied, and the options menu is flagged to restart the scene
 * when it closes.
 */
using UnityEngine;

public class LanguageSelector : Selector {
  
  protected override void Init () {
    keys = Localization.GetSupportedLanguages();
	  Key = GameSettings.options.language;
  }

  protected override void OnFinished() {
    string newLanguage = keys[currentKeyIndex];
    if(newLanguage != Localization.currentLanguage) {
	    GameSettings.options.language = newLanguage;
	    Localization.SetLanguage(newLanguage);
			FindObjectOfType<OptionsMenu>().restartSceneWhenClosed = true;
    }
  }
}
