/*
 * Shows a message prompt built from the GameSettings prompt canvas prefab and closes it on menu
 * input. Print fills the title and text and shows the single button. Confirm builds on Print,
 * swaps in the two-button row and stores a callback. The template and callback are static, so only
 * the most recent prompt's callback is kept.
 */
using UnityEngine;
using System;
using Rewired;

/// <summary>
/// G.U.I Confirmation Prompt 
/// </summary>
public class Prompt : MonoBehaviour {
    static GUITemplate currentPromptTemplate;
    static Action currentOnConfirmed;

    public Transform singleButton;
    public Transform twoButton;

    Player player; // The Rewired Player

    public static bool IsActive {
        get {
            // A destroyed Unity object compares equal to null, so this turns false once the last
            // printed prompt has been destroyed.
            return currentPromptTemplate != null;
        }
    }

    /// <summary>
    /// Prints the specified message on a GUI element and returns the Prompt attached to it.
    /// </summary>
    /// <returns>The prompt.</returns>
    public static Prompt Print(string message, string title = "") {
        GameObject promptCanvasPrefab = GameSettings.Instance.promptCanvasPrefab;
        GameObject newCanvas = UnityEngine.Object.Instantiate(promptCanvasPrefab, Vector3.zero, Quaternion.identity);
        Prompt prompt = newCanvas.GetComponent<Prompt>();
        currentPromptTemplate = newCanvas.GetComponent<GUITemplate>();
        
        currentPromptTemplate.OnUpdateGUI("Title", title);
        currentPromptTemplate.OnUpdateGUI("Text", message);
        prompt.singleButton.gameObject.SetActive(true);
        
        // The title is lowercased first, so any casing of "error" sends the message to the error
        // log.
        if(title.ToLower().Contains("error")) {
            Debug.LogError("Prompt.Print: " + message);
        }
        else {
            Debug.Log("Prompt.Print: " + message);
        }

        return prompt;
    }

    public static void Confirm(string message, string title = "", Action onConfirmed = null) {
        Prompt newPrompt = Prompt.Print(message, title);
        newPrompt.singleButton.gameObject.SetActive(false);
        newPrompt.twoButton.gameObject.SetActive(true);
        currentOnConfirmed = onConfirmed;
    }
		
    void Awake() {
        player = ReInput.players.GetPlayer(0);
    }
    
    void Update() {
        MenuAction m = ControlInput.GetMenuAction(0);
        if(m == MenuAction.Submit) {
            if(currentOnConfirmed != null) {
                currentOnConfirmed();
            }
            // The callback is cleared after the call so a later prompt cannot run it again; Cancel
            // clears it without calling it.
            currentOnConfirmed = null;
            Destroy(gameObject);
        }
        else if(m == MenuAction.Cancel) {
            currentOnConfirmed = null;
            Destroy(gameObject);
        }
    }
}
