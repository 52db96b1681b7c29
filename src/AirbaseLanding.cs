using UnityEngine;

/// <summary>
/// The deck of a carrier or airbase that players launch from and land on.
/// </summary>
public class AirbaseLanding : MonoBehaviour
{
	void OnBeginLaunch() {
		throw new System.NotImplementedException();
	}
}
