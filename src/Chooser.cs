/*
 * Builds a row of preview models, one per entry in choicePrefabs, under a pivot and spaced along
 * its right axis. One player steps through them with menu input while the pivot slides so the
 * current model sits at the pivot's starting spot. Start builds the row and disables the
 * component. A focus message starts a coroutine that re-enables it at frame end and selects the
 * current index. Each selection resets the previous model, moves the pivot, refreshes the text
 * labels and raises onChoiceSelected. Every visual is named with its index, and SelectChoice
 * relies on that name to find models and put them back in their slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Chooser is a stateful GUI menu node.  It displays different
// prefabs in the scene and allows player to cycle through them.

public class Chooser : MonoBehaviour 
{
	/// <summary>
	/// Path handed to PrefabUtils.GetGraphicsRoot to pick which part of a prefab is copied as its
	/// preview.
	/// </summary>
	public string graphicsLocation = "graphics/mesh";

	public Transform pivot;
	/// <summary>
	/// PickNext nudges element 0 on positive steps and element 1 on negative steps.
	/// </summary>
	public Transform[] arrows;

	public TextMesh label_name;
	public TextMesh label_desc;
	public TextMesh label_loadoutStats;
	public TextMesh label_weaponStats;
	public TextMesh label_guidanceStats;

	public GameObject visualLabelPrefab; // just for upgrade label
	
	/// <summary>
	/// List order sets each entry's index, which is used for its slot position, its visual's name
	/// and the onChoiceSelected callback.
	/// </summary>
	public List<GameObject> choicePrefabs;
	/// <summary>
	/// Distance in pivot-local units between neighbouring visuals; visual i sits i * spacing along
	/// the right axis, so index 3 with spacing 2 is 6 units out.
	/// </summary>
	public float spacing = 2.0f;

	/// <summary>
	/// Both bounds go to Utils.ScaleToBounds for every visual; the editor gizmo draws boxes half
	/// the size of maxBounds.
	/// </summary>
	public Vector3 maxBounds = new Vector3(5f, 5f, 5f);
	public Vector3 minBounds = Vector3.zero;

	public MenuList menuList;

	public AudioClip moveSound;

	/// <summary>
	/// When true, SelectChoice hides every pivot child and snaps the pivot into place instead of
	/// tweening, then reactivates only the chosen visual.
	/// </summary>
	public bool onlyShowCurrentChoice = false;

	public delegate void OnChoiceSelected(int index, GameObject prefab);
	public event OnChoiceSelected onChoiceSelected;
	
	/// <summary>
	/// Shared by PickNext, Focus and currentSelectedPrefab; PickNext wraps it at the list ends,
	/// while Focus and SelectChoice clamp it.
	/// </summary>
	protected int currentIndex = 0;
	protected Vector3 originalPosition;
	protected Vector3 pivotOrigin;
	/// <summary>
	/// Local pivot target of the last selection; SelectChoice snaps the pivot here before starting
	/// a new tween, so an interrupted move still ends on a slot.
	/// </summary>
	protected Vector3 lastDestination;
	protected Transform currentVisual;
	protected AudioSource audioSource;

	protected GUITemplate template;

	protected bool enableMove = true;
	/// <summary>
	/// Set when focus arrives so the next Update returns without reading input, keeping the press
	/// that moved focus from also acting here.
	/// </summary>
	protected bool resetInput = false;
	protected int playerNumber;
	
	public GameObject currentSelectedPrefab
	{
		get
		{
			// Indexes the list directly, so it needs a non-empty choicePrefabs.
			return choicePrefabs[currentIndex];
		}
		set
		{
			// A prefab not in the list gives IndexOf -1, which Max turns into 0, so unknown values
			// pick the first entry. The visuals do not move until SelectChoice runs.
			currentIndex = Mathf.Max(0, choicePrefabs.IndexOf(value));
		}
	}
	public Transform currentSelectedVisual
	{
		get
		{
			return currentVisual;
		}
	}

	// when we rotate the visual child not the parent transform
	// this isn't a value you want to change
	protected readonly float visualRotateSpeed = 180.0f;

	public void Awake()
	{
		
	}

	private void Start()
	{
		playerNumber = HackMenuPlayer.GetPlayerNumber(transform);

		template = GetComponent<GUITemplate>();
		
		originalPosition = transform.position;
		// Every selection destination is measured from this starting local position of the pivot.
		pivotOrigin = pivot.transform.localPosition;
		lastDestination = pivotOrigin;

		// Turn off arrows
		bool showArrows = true;
		// Arrows are hidden only when some exist and there are fewer than two choices to cycle
		// through.
		if (arrows.Length > 0
			&& choicePrefabs.Count < 2)
		{
			showArrows = false;
		}
		foreach (Transform arrow in arrows)
		{
			if (arrow != null)
			{
				arrow.gameObject.SetActive(showArrows);
			}
		}

		// The sound source is looked up on this object first, then on the menu list, then on any
		// AudioSource under the root.
		if (GetComponent<AudioSource>() != null)
		{
			audioSource = GetComponent<AudioSource>();
		}
		else if (menuList != null)
		{
			audioSource = menuList.GetComponent<AudioSource>();
		}
		else
		{
			audioSource = transform.root.GetComponentInChildren<AudioSource>();
		}
		
		// Runs after pivotOrigin is read, because SetupVisuals places each copy relative to the
		// pivot's current position.
		SetupVisuals();
		
		// Start off chooser disabled
		enabled = false;
		// The chooser starts disabled so Update reads no input. OnGUIFocus goes to every component
		// on this object, and here it starts Focus, which enables the chooser at the end of the
		// frame.
		gameObject.SendMessage("OnGUIFocus");
	}

	void Update()
	{
		if (resetInput)
		{
			resetInput = false;
			return;
		}
		
		// One action is handled per frame: left and right step by 1, page actions step by 5, and
		// PickNext wraps at the list ends.
		MenuAction action = ControlInput.GetMenuAction(playerNumber);
		if (action == MenuAction.Right)
		{
			PickNext(1);
		}
		if (action == MenuAction.Left)
		{
			PickNext(-1);
		}
		if (action == MenuAction.PageRight)
		{
			PickNext(5);
		}
		if (action == MenuAction.PageLeft)
		{
			PickNext(-5);
		}

		// Up and down move to another chooser only when a MenuList is assigned.
		if (menuList != null)
		{
			if (action == MenuAction.Up)
			{
				menuList.NextChooser(-1);
			}
			else if (action == MenuAction.Down)
			{
				menuList.NextChooser(1);
			}
		}

		if (action == MenuAction.Submit)
		{
			// The virtual hook runs first. The message then lets other components on the object
			// react, and DontRequireReceiver keeps it quiet when none do.
			Submit();
			gameObject.SendMessage("OnGUISubmit", SendMessageOptions.DontRequireReceiver);
		}
		if (action == MenuAction.AltAction)
		{
			AltAction();
		}
		if (action == MenuAction.Cancel)
		{
			Cancel();
			gameObject.SendMessage("OnGUICancel", SendMessageOptions.DontRequireReceiver);
		}
		
		// Slowly rotate current visual on spot
		if (currentVisual != null)
		{
			// Spins the current visual around its Y axis at half visualRotateSpeed, which is 90
			// degrees a second.
			currentVisual.Rotate(0, Time.deltaTime * visualRotateSpeed * 0.5f, 0);
		}
	}

	public virtual void OnGUIFocus()
	{
		StartCoroutine(Focus());
	}
	
	/// <summary>
	/// Waiting until the end of the frame keeps this frame's input away from Update. The clamp
	/// covers a shorter choicePrefabs than before; on an empty list it gives -1, and SelectChoice
	/// then returns early.
	/// </summary>
	public IEnumerator Focus()
	{
		yield return new WaitForEndOfFrame();
		// Activate ourselves
		enabled = true;
		// Reset input so we don't detect a press multiple times
		resetInput = true;
		gameObject.SetActive(true);
		
		// fix for bugs when modding choicePrefabs
		currentIndex = Mathf.Clamp(currentIndex, 0, choicePrefabs.Count-1);
		
		SelectChoice(currentIndex);
	}

	/// <summary>
	/// Restores the current visual's rotation so it is upright while the chooser is inactive.
	/// </summary>
	public virtual void OnGUILoseFocus()
	{
		// Deactivate ourselves and reset my visual's transform.
		enabled = false;
		if (currentVisual != null)
		{
			currentVisual.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Rebuilds every visual: it clears the pivot, then makes one visual per non-null prefab. Null
	/// entries are logged and skipped, so their index has no visual and SelectChoice finds nothing
	/// there.
	/// </summary>
	public void SetupVisuals()
	{
		// Clear our pivot first.
		Clear();
		
		for(int i = 0; i < choicePrefabs.Count; i++)
		{
			GameObject prefab = choicePrefabs[i];
			if (prefab == null)
			{
				Debug.LogError("Null prefab on chooser: "+gameObject.name);
				continue;
			}
			
			SetupVisual(prefab, i);
		}
	}
	
	/// <summary>
	/// Makes the preview for one prefab. It reads the upgrade level, copies the graphics under the
	/// pivot at index * spacing and fits it to the bounds. It then applies a team material and adds
	/// a Mk label when the level is above 1.
	/// </summary>
	void SetupVisual(GameObject prefab, int index)
	{
		if (prefab == null)
		{
			Debug.LogError("Can't create visual for a null prefab, index: "+index);
		}
		
		// Check for upgrade level by asking Upgrader
		int upgradeLevel = 0;
		AircraftItem item = prefab.GetComponent<AircraftItem>();
		Upgrader upgrader = prefab.GetComponent<Upgrader>();
		// The prefab's own Upgrader answers first; otherwise the level is looked up by the alias
		// SkyRogueModLoader gives the prefab name.
		if (upgrader != null)
		{
			upgradeLevel = upgrader.GetUpgradeLevel();
		}
		else
		{
			string key = SkyRogueModLoader.GetAlias(prefab.name);
			upgradeLevel = Upgrader.GetUpgradeLevel(key);
		}

		Transform graphics = prefab.transform.Find("graphics");

		Weapon weapon = prefab.GetComponent<Weapon>();
		// A weapon with no graphics child shows its bullet prefab instead.
		if (weapon != null && graphics == null)
		{
			prefab = weapon.bulletPrefab;
		}

		Transform prefabGraphics = PrefabUtils.GetGraphicsRoot(prefab, graphicsLocation);
		// Instantiate a copy.  These wont be destroyed.
		GameObject prefabGraphicsGO = prefabGraphics.gameObject;
		GameObject visual = Instantiate(prefabGraphicsGO,
			pivot.position, pivot.rotation);
		// SelectChoice finds this visual by the index name and uses it to restore the slot, so
		// renaming the visual breaks selection.
		visual.name = index.ToString();
		// Some prefabs have renderers disabled - we're responsible for enabling appearance.
		if (visual.GetComponent<Renderer>() != null)
		{
			visual.GetComponent<Renderer>().enabled = true;
		}
		
		// General stuff
		PrefabUtils.PrepareVisualPrefab(visual);
			
		// Parent and scale
		visual.transform.parent = pivot;
		visual.transform.localScale = Vector3.one;
		// Translate runs in the visual's own space after parenting, so index 2 with spacing 2
		// lands 4 units along the pivot's right axis.
		visual.transform.Translate(Vector3.right*index*spacing);
		Utils.SetLayerRecursively(visual, LayerMask.NameToLayer("GUI"));
		
		Utils.ScaleToBounds(visual.transform, maxBounds, minBounds);

		// Update team color - but NOT for skins!
		if (item == null || item.slot != AircraftSlot.Skin)
		{
			// name here is this chooser's object name, not the prefab's. When it contains that
			// text, the preview gets the enemy team material, otherwise the player team material;
			// skins keep their own materials.
			if (name.Contains("eropedia"))
			{
				TeamSettings.Instance.SetTeamMaterial(visual, DamageSource.EnemyTeam);
			}
			else
			{
				TeamSettings.Instance.SetTeamMaterial(visual, DamageSource.PlayerTeam);
			}
		}

		// Set Mk label
		if (visualLabelPrefab != null
			&& upgradeLevel > 1)
		{
			// The label is parented to the pivot, not the visual, so it slides with the row
			// without spinning, and Clear destroys it along with the visuals. Its text goes on the
			// TextMesh of its first child.
			GameObject vis = GameObject.Instantiate(visualLabelPrefab, visual.transform.position, Quaternion.identity);
			vis.transform.SetParent(pivot);
			Utils.SetLayerRecursively(vis, LayerMask.NameToLayer("GUI"));
			TextMesh tm = vis.transform.GetChild(0).GetComponent<TextMesh>();
			tm.text = "Mk "+upgradeLevel;
		}

	}

	/// <summary>
	/// Out-of-range indexes are clamped, not wrapped, and an empty list makes this a no-op.
	/// </summary>
	public virtual void SelectChoice(int index)
	{
		if (choicePrefabs.Count < 1)
		{
			return;
		}

		// Clamp to valid range.
		index = Mathf.Clamp(index, 0, choicePrefabs.Count - 1);
		
		// Reset current visual.
		if (currentVisual != null)
		{
			// Stop any iTweens on that visual
			iTween.Stop(currentVisual.gameObject);
			currentVisual.localRotation = Quaternion.identity;
			// We can get the index from the visual's name.
			int prevIndex = int.Parse(currentVisual.name);
			// Puts the previous visual back at prevIndex * spacing from the pivot, undoing any
			// offset a stopped tween left behind.
			currentVisual.position = pivot.position + (Vector3.right*prevIndex*spacing);
		}
		
		// Get new visual.
		currentVisual = pivot.Find(index.ToString());
		if (currentVisual != null)
		{
			GameObject visual = currentVisual.gameObject;
			GameObject prefab = choicePrefabs[index];
			
			// Shifting the pivot back by index * spacing brings that visual to the start spot. For
			// example, index 3 with spacing 2 moves the pivot 6 to the left, cancelling the
			// visual's +6 offset.
			Vector3 dest = this.pivotOrigin - (Vector3.right*index*spacing);

			if (onlyShowCurrentChoice == true)
			{
				for (int i = 0; i < pivot.childCount; i++)
				{
					pivot.GetChild(i).gameObject.SetActive(false);
				}
				pivot.transform.localPosition = dest;
				lastDestination = dest;
			}
			else
			{
				// Move pivot
				Hashtable moveArgs = new Hashtable();

				moveArgs.Add("position", dest);

				moveArgs.Add("islocal", true);
				moveArgs.Add("time", 1.0f);

				pivot.transform.localPosition = lastDestination; // Meant to move relatively
				lastDestination = dest; // Immediately adjust here afterwards

				// The pivot tweens in local space over one second.
				iTween.MoveTo(pivot.gameObject, moveArgs);
			}

			visual.gameObject.SetActive(true);
			
			// Labels are refreshed before listeners hear about the new selection.
			UpdateCurrentItemGUI(prefab);

			// Callback
			if (onChoiceSelected != null)
			{
				onChoiceSelected(index, prefab);
			}
		}
	}
	
	/// <summary>
	/// Fills whichever labels are assigned, and a null prefab leaves them unchanged. The loadout
	/// label is written before the weapon block because weapons add their guidance line to it.
	/// </summary>
	public void UpdateCurrentItemGUI(GameObject prefab)
	{
		if (prefab != null)
		{
			AircraftItem item = prefab.GetComponent<AircraftItem>();
			// For Improved UI
			if (label_name != null
				|| label_desc != null)
			{
				var description = PrefabUtils.GetDescription(prefab);

				if (label_name != null)
				{
					// Add suffix if there's an upgrade
					label_name.text = description.combinedName + Fighter.GetUpgradeSuffix(prefab);
				}
				if (label_desc != null)
				{
					label_desc.text = description.shortDescription;
				}
			}
			if (label_loadoutStats != null)
			{
				if (item != null)
				{
					label_loadoutStats.text = item.GetStats();
				}
				else
				{
					label_loadoutStats.text = string.Empty;
				}
			}
			if (label_weaponStats != null)
			{
				Weapon weapon = prefab.GetComponent<Weapon>();
				if (weapon != null)
				{
					label_weaponStats.text = weapon.GetStats(-1);
					if (label_loadoutStats != null)
					{
						label_loadoutStats.text += "\n"+weapon.GetGuidanceStats();
					}

				}
				else
				{
					label_weaponStats.text = string.Empty;
				}
			}

		}
	}
	
	void PickNext(int increment)
	{
		// An overshoot wraps to the far end, not by the remainder. With 8 entries, index 6 plus 5
		// becomes 0 rather than 3, and index 1 minus 5 becomes 7.
		currentIndex += increment;
		if (currentIndex >= choicePrefabs.Count)
		{
			currentIndex = 0;
		}
		else if (currentIndex < 0)
		{
			currentIndex = choicePrefabs.Count-1;
		}
		
		audioSource.PlayOneShot(moveSound);

		if (arrows.Length > 0)
		{
			int index = 0;
			if (increment < 0)
			{
				index = 1;
			}
			Transform arrow = arrows[index];
			StartCoroutine(doNudgeArrow(arrow));
		}

		SelectChoice(currentIndex);
	}
	
	/// <summary>
	/// Stops any running tween on the arrow and waits until frame end. It then tweens the arrow
	/// from 0.1 units along its forward axis back to where it stands, giving a short bump.
	/// </summary>
	IEnumerator doNudgeArrow(Transform arrow)
	{
		if (arrow != null)
		{
			iTween.Stop(arrow.gameObject);
			
			yield return new WaitForEndOfFrame();
			
			Hashtable args = new Hashtable();
			
			args.Add("time",0.2f);
			args.Add("position",arrow.localPosition + (arrow.forward * 0.1f));
			args.Add("islocal",true);
			
			iTween.MoveFrom(arrow.gameObject, args);
		}
	}
	
	public void Clear()
	{
		// Destroy is deferred until the update loop ends. Until then, old visuals still sit under the
		// pivot and can be matched by name.
		foreach(Transform t in pivot)
		{
			Destroy(t.gameObject);
		}
	}
	
	// OVERRIDDEN
	public virtual void Submit()
	{
	}
	
	// OVERRIDDEN
	public virtual void Cancel()
	{
	}
	
	// OVERRIDDEN
	public virtual void AltAction()
	{
	}
	
	// Gizmo drawing for bounding box setting
	void OnDrawGizmos()
	{
		
		// The wire boxes show the first two slots at half the maxBounds size, and the green box
		// shows the extents of the current visual's combined bounds.
		Vector3 extents = maxBounds/2.0f;
		
		
		Gizmos.DrawWireCube(pivot.position, extents);
		
		Gizmos.DrawWireCube(pivot.position+(Vector3.right*spacing), extents);
		
		if (currentVisual != null)
		{
			Bounds bounds = Utils.GetCombinedBounds(currentVisual.gameObject);
			
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(currentVisual.position, bounds.extents);
		}
	}
}
