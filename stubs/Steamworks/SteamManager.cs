// Stand-in for the Steamworks.NET SteamManager: the Steam client is not on these machines, so it is not initialized unless a test says so.
using UnityEngine;

public class SteamManager : MonoBehaviour {
	/// <summary>False unless a test sets it; cleared when the engine resets.</summary>
	public static bool Initialized { get; set; }
}
