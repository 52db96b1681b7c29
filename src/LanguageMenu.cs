using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LanguageMenu :MonoBehaviour {

  public MenuController controller;
  public GUITemplateList buttonList;	
	public TitleMenu titleMenu;
  
	private List<string> codes;

  void Awake () {
	  // If we came from the Options menu, it's been set already.
	  if(!string.IsNullOrEmpty(GameSettings.options.language)) {
			// A saved language skips this scene, and the next scene in build order loads.
			GameLevel.LoadLevel(Application.loadedLevel + 1);
		  return;
	  }
	  
	  // No language chosen yet.  List available languages.
	  codes = Localization.GetSupportedLanguages();
	  List<string> names = Localization.GetSupportedLanguageNames();
	  
	  List<Hashtable> table = new List<Hashtable>();
	  	  
	  
	  // Create GUI elements
	  for(int i = 0; i < names.Count; i ++) {
	    Hashtable row = new Hashtable();
			row.Add("Text", names[i]);
	    
	    table.Add(row);
	  }

	  buttonList.OnUpdateGUI(table);
	  // Focus starts on the first button, so at least one language must be listed.
	  controller.currentControl = buttonList.GetButtonAt(0).transform;
  }
  
	public void OnButtonClicked(MenuButtonEvent buttonEvent) {
	
	  string code = codes[buttonEvent.buttonNumber];
		
		// Set player settings
		Localization.SetLanguage(code);
		GameSettings.options.language = code;
		// This is saved before loading so that Awake skips this menu next time.
		GameSettings.options.Save();
		
		// Load the next scene
		GameLevel.LoadLevel(Application.loadedLevel+1);
	}
}
