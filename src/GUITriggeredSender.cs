/*
 * On click, sends the message to the recipient, passing the argument only when it is non-empty.
 */
using UnityEngine;

public class GUITriggeredSender : MonoBehaviour {
  public Transform recipient;
  public string message;
  public string argument;
  
  public void OnClicked () {
    if(string.IsNullOrEmpty(argument))
      recipient.gameObject.SendMessage(message);
    else
      recipient.gameObject.SendMessage(message, argument);
  }
}
