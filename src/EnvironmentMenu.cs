/*
 * Builds a menu with one button per available environment and stores the clicked one as the custom
 * environment in the game settings. Awake collects the environments, makes one "Text" row per name
 * for the button list, and focuses the first button. OnButtonClicked looks the environment up by
 * button number, so the button order must match the list order built here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentMenu :MonoBehaviour {

  public MenuController controller;
  public GUITemplateList buttonList;
  
	private List<EnvironmentSettings> environments;

  void Awake () {
	  
	  environments = GetAllEnvironments();
	  
	  List<Hashtable> table = new List<Hashtable>();
	  	  	  
	  // Create GUI elements
	  for(int i = 0; i < environments.Count; i ++) {
	    Hashtable row = new Hashtable();
			row.Add("Text", environments[i].name);
	    
	    table.Add(row);
	  }

	  buttonList.OnUpdateGUI(table);
	  controller.currentControl = buttonList.GetButtonAt(0).transform;
  }
  
	public void OnButtonClicked(MenuButtonEvent buttonEvent) {
	  EnvironmentSettings selected = environments[buttonEvent.buttonNumber];
	  
		GameSettings.Instance.customEnvironment = selected;
	}
	
	public List<EnvironmentSettings> GetAllEnvironments() {
		List<string> paths = new List<string>();
		paths.AddRange(ModLoader.GetEnvironmentPaths(ModLoader.modRootDir));
		// Steam mod folders are scanned only once Steam has initialized.
		if(SteamManager.Initialized)
			paths.AddRange(ModLoader.GetEnvironmentPaths(ModLoader.SteamModRootDir));
			
		List<EnvironmentSettings> environments = new List<EnvironmentSettings>();
		// Built-in environments come first, then mods in path order; button numbers index into
		// this combined order.
		environments.AddRange(Resources.LoadAll<EnvironmentSettings>("Environments"));
		
		foreach(string path in paths) {
			EnvironmentSettings e = EnvironmentSettings.Load(path);
			// Paths whose Load returns null are skipped, so there can be fewer environments than
			// paths.
			if(e!=null)
				environments.Add(e);
		}
		return environments;
	}
}
