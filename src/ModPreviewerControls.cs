/*
 * Drives a preview scene: the available aeros are loaded into a FighterChooser, held keys rotate
 * the previewed graphics, G shows or hides the chooser, and R reloads mods and rebuilds the
 * chooser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModPreviewerControls : MonoBehaviour{

	public Transform aeroGraphics;
	public Transform chooserGraphics;
	public FighterChooser fighterChooser;
	public float rotateSpeed = 90f;

	void Start()
	{
		Screen.fullScreen = false;
		StartCoroutine(LoadModHack());
	}
	private IEnumerator LoadModHack()
	{
		// Waiting for the end of the first frame lets every Start in the scene run before the
		// chooser is filled.
		yield return new WaitForEndOfFrame();
		fighterChooser.choicePrefabs = GameSettings.Instance.GetAvailableAeros();
		fighterChooser.SetupVisuals();
	}
	void Update () {
		float step = rotateSpeed * Time.deltaTime;
		float x = 0f;
		float y = 0f;
		float z = 0f;
		if (Input.GetKey(KeyCode.I))
		{
			x = step;
		}
		if (Input.GetKey(KeyCode.K))
		{
			x = -step;
		}
		if (Input.GetKey(KeyCode.J))
		{
			y = step;
		}
		if (Input.GetKey(KeyCode.L))
		{
			y = -step;
		}
		if (Input.GetKey(KeyCode.U))
		{
			z = step;
		}
		if (Input.GetKey(KeyCode.O))
		{
			z = -step;
		}

		aeroGraphics.Rotate(x,y,z,Space.Self);

		if (Input.GetKeyDown(KeyCode.G))
		{
			chooserGraphics.gameObject.SetActive(!chooserGraphics.gameObject.activeSelf);
		}

		if (Input.GetKeyDown(KeyCode.R))
		{
			GameSettings.Instance.ReloadMods();
			fighterChooser.choicePrefabs = GameSettings.Instance.GetAvailableAeros();
			fighterChooser.SetupVisuals();
		}

		// Reactivates every object under aeroGraphics each frame, so nothing beneath it stays
		// inactive.
		SetActiveHierarchy(aeroGraphics, true);
	}

	void SetActiveHierarchy(Transform root, bool toggle)
	{
		if (root.gameObject.activeSelf != toggle)
		{
			root.gameObject.SetActive(toggle);			
		}

		// Step into all our children and do the same
		for (int n = 0; n < root.childCount; n++)
		{
			SetActiveHierarchy(root.GetChild(n), toggle);
		}
	}

}
