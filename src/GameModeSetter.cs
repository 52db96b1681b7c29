/*
 * Copies the inspector-set mode into GameSettings.gameMode, then destroys itself.
 */
using UnityEngine;

public class GameModeSetter : MonoBehaviour 
{
	public GameMode mode;		//(set in inspector)
	
	void  Awake () 
	{
		GameSettings.gameMode = mode;
		Destroy(this.gameObject);
	}
}
