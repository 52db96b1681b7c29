/*
 * A left and right value picker for a menu entry. OnGUISubmit starts listening, disables the
 * MenuController and shows the arrows. While listening, player 0's menu input moves through the
 * values. Submit keeps the new index as lastIndex, and Cancel restores lastIndex. Both then Close,
 * which hands input back to the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListSelector : MonoBehaviour {
  
  public bool listening;
  public MenuController controller;
  public Transform arrows;
  public GUITemplate template;
  public List<string> values;

  private int currentValueIndex;
  private int lastIndex;
	
	public string Value {
		get {
			return values[currentValueIndex];
		}
	}
	
	private void Start () {
		arrows.gameObject.SetActive(false);
		UpdateGUI();
	}
	
	private void UpdateGUI() {
		string text = values[currentValueIndex];
		template.OnUpdateGUI("Value", text);
	}

  // Update is called once per frame
  void Update () {
    if(listening) {
    	MenuAction input = ControlInput.GetMenuAction(0);

      if(input == MenuAction.Right) {
	      currentValueIndex ++;
	      // Clamped rather than wrapped: on the last of 3 values, Right leaves the index at 2.
	      currentValueIndex = Mathf.Clamp(currentValueIndex, 0, values.Count-1);
		    UpdateGUI();
      } else if(input == MenuAction.Left) {
	      currentValueIndex --;
	      currentValueIndex = Mathf.Clamp(currentValueIndex, 0, values.Count-1);
		    UpdateGUI();
      }

      if(input == MenuAction.Submit) {
        lastIndex = currentValueIndex;
        Close();
      }
      
      if(input == MenuAction.Cancel) {
        // Returns to the value kept by the last Submit, or to index 0 if there was none.
        currentValueIndex = lastIndex;
        UpdateGUI();
        Close();
      }
    }
  }
  
  public void OnGUISubmit() {
    listening = true;
		controller.enabled = false;
		arrows.gameObject.SetActive(true);
  }

  public void Close(){
    listening = false;
	  controller.enabled = true;
	  arrows.gameObject.SetActive(false);

		OnSetValue();
  }	
  
  private void OnSetValue() {
	  string value = values[currentValueIndex];
  }
}
