using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cycles through keys with left and right while listening. The menu controller is disabled
/// meanwhile so that it does not take the same input.
/// </summary>
public class Selector : MonoBehaviour {
    /// <summary>
    /// User flags this while it is active in order to check for input.
    /// </summary>
    public bool listening = false;

    /// <summary>
    /// This selector goes on top of an option in the options menu, and the MenuController the option is an added child of.
    /// </summary>
    public MenuController controller;

    /// <summary>
    /// This should be a Transform with a sprite renderer for arrows to indicate the user can cycle through the possible values.
    /// </summary>
    public Transform arrows;

    /// <summary>
    /// This accesses the GUITemplate. The GUITemplate window should have the title and the description as "Text GUIItem"s.
    /// In the inspector, the Default Text should be these GUIItems and the Key Text should be the "Value GUIItem" which is
    /// what is revealed about the possible key values.
    /// </summary>
    public GUITemplate template;

    /// <summary>
    /// The types of text that can be shown.
    /// </summary>
    public List<string> keys;

    /// <summary>
    /// The key currently selected. Setting this by code requires the key be valid, else an error is logged.
    /// </summary>
    public string Key {
        get {
            return keys[currentKeyIndex];
        }
        // A linear search, so if keys has duplicates the first match wins.
        set {
            int keyIndex = keys.FindIndex(x => x == value);
            if(keyIndex >= 0) {
                currentKeyIndex = keyIndex;
            }
            else {
                Debug.LogError("Tried to set selector " + gameObject.name + " with value that doesn't exist: " + value);
            }
        }
    }
    protected int currentKeyIndex;

    // The last index when the menu was opened, to revert to if the user cancels.
    protected int lastIndex;

    /// <summary>
    /// Init runs before UpdateGUI so that subclasses can fill keys first. keys must not be empty
    /// here, or indexing it throws.
    /// </summary>
    void Start() {
        Init();
        arrows.gameObject.SetActive(false);
        UpdateGUI();
    }

    protected virtual void Init() {

    }

    protected virtual void UpdateGUI() {
        string val = keys[currentKeyIndex];
        template.OnUpdateGUI("Value", val);
    }

    void Update() {
        if(listening) {
            MenuAction m = ControlInput.GetMenuAction(0);
            if(m == MenuAction.Right) {
                currentKeyIndex++;
                // Stops at the ends instead of wrapping. With 3 keys, Right at index 2 stays at 2.
                currentKeyIndex = Mathf.Clamp(currentKeyIndex, 0, keys.Count - 1);
                UpdateGUI();
            }
            else if(m == MenuAction.Left) {
                currentKeyIndex--;
                currentKeyIndex = Mathf.Clamp(currentKeyIndex, 0, keys.Count - 1);
                UpdateGUI();
            }

            // Submit keeps the current index as the value to fall back to on a later cancel.
            if(m == MenuAction.Submit) {
                lastIndex = currentKeyIndex;
                Close();
            }
            // Cancel restores the index saved when the selector was opened.
            if(m == MenuAction.Cancel) {
                currentKeyIndex = lastIndex;
                UpdateGUI();
                Close();
            }
        }
    }

    /// <summary>
    /// Saves the index for Cancel, then takes input away from the menu controller until Close.
    /// </summary>
    public void OnGUISubmit() {
        lastIndex = currentKeyIndex;
        listening = true;
        controller.enabled = false;
        arrows.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs for both submit and cancel. The menu controller gets its input back before OnFinished
    /// is called.
    /// </summary>
    public void Close() {
        listening = false;
        controller.enabled = true;
        arrows.gameObject.SetActive(false);
        OnFinished();
    }

    protected virtual void OnFinished() {

    }
}
