/*
 * Menu chooser that lets one player browse the available aircraft prefabs, shows their stats and
 * bars, saves the choice to that player's settings and launches them through the director. The
 * starting index comes from the saved loadout name, and a quick-restart flag skips browsing
 * entirely. The submitted flag blocks input between confirming and launching. It is cleared inside
 * a parent menu and after launch, so the chooser can be used again. A standalone launch goes
 * Finish, then BeginLaunchAnimation, then doLaunch one second later.
 */
using UnityEngine;

public class FighterChooser : Chooser
{
	public FlightController controls;

	public TextMesh label_stats;
	public TextMesh label_chassisStats;

	public Transform bar_durability;
	public Transform bar_speed;
	public Transform bar_maneuver;
	public Transform bar_acceleration;
	
	public GUISlotAssigner slotAssigner;
	
	public Transform parentMenu;
	
	bool submitted;

	void Awake()
	{
		base.Awake();

		// The player number comes from the assigned controls, falling back to player 1.
		if(controls != null) {
			this.playerNumber = controls.playerNumber;
		}
		else {
			Debug.LogWarning ("No controls on chooser! Defaulting to player 1 : " + gameObject.name);
			this.playerNumber = 1;
		}

		// The flag is reset to 0 so it fires once, and QuickStart is invoked a moment later rather
		// than inside Awake.
		if (PlayerPrefs.GetInt("doQuickRestart", 0) > 0) {
			PlayerPrefs.SetInt("doQuickRestart", 0);
			Invoke ("QuickStart", 0.001f);
		}
		choicePrefabs = GameSettings.Instance.GetAvailableAeros();
		
		PlayerProfile profile = GameSettings.profile;
		PlayerProgress progress = GameSettings.GetProgress(this.playerNumber);
		
		PlayerSettings ps = GameSettings.GetSettings(this.playerNumber);
		// FindIndex returns -1 when the saved name is missing, and the clamp turns that into 0,
		// the first aircraft.
		currentIndex = choicePrefabs.FindIndex(x => x.name == ps.currentLoadoutName);
		currentIndex = Mathf.Clamp (currentIndex, 0, choicePrefabs.Count-1);
	}
	
	void QuickStart()
	{
		if (submitted) return;
		submitted = true;

		PlayerSettings s = GameSettings.GetSettings(this.playerNumber);
		// Restores the index saved by Finish and launches at once, skipping the lift animation.
		currentIndex = s.lastFighterChoice;
		doLaunch();
	}
	
	public void Finish()
	{
		if (submitted) return;
		submitted = true;
		
		string selAero = choicePrefabs[currentIndex].name;
		PlayerSettings s = GameSettings.GetSettings(this.playerNumber);
		s.lastFighterChoice = currentIndex;
		s.currentLoadoutName = selAero;
		s.Save (this.playerNumber);
		
		// Inside a parent menu, submitted is cleared so the chooser stays usable, and the parent
		// is told the loadout ended.
		if(parentMenu != null) {
			submitted = false;
			this.parentMenu.gameObject.SendMessage("OnLoadoutEnd");
		}
		else {
			BeginLaunchAnimation();
		}
	}

	public override void Submit ()
	{
		// In a menu, Submit moves to the next chooser, and Cancel calls Finish, so cancelling also
		// saves the current choice.
		if (parentMenu != null) {
			menuList.NextChooser(1);
		}
		else {
			Finish();
		}
	}

	public override void Cancel ()
	{
		if (parentMenu != null) {
			Finish();
		}
	}

	public override void SelectChoice (int index)
	{
		// Selections are ignored once submitted.
		if (submitted) return;
		base.SelectChoice (index);

		var o = choicePrefabs[index];

		// Update showcase
		if (o != null) {
			var f = o.GetComponent<Fighter>();
			var chassis = o.GetComponent<LoadoutChassis>();
			var craft = o.GetComponent<Airfoil>();
			var des = o.GetComponent<Destroyable>();
			label_stats.text = f.GetStats(false);

			if (label_chassisStats != null) {
				label_chassisStats.text = chassis.GetStats();

				// Get best statistics from pool, normalize bars
				float statPoolDurability = 300.0f;
				float statPoolSpeed = 12000.0f;
				float statPoolManeuver = 60.0f;
				float statPoolAcceleration = 0.5f;

				// Each bar is the stat divided by a fixed maximum: 150 hit points over 300 gives
				// 0.5.
				Telemetry.UpdateBar (bar_durability, des.hitPoints/statPoolDurability);
				Telemetry.UpdateBar (bar_speed, craft.maxThrust/statPoolSpeed);
				Telemetry.UpdateBar (bar_maneuver, craft.yprSpeed.x/statPoolManeuver);
				Telemetry.UpdateBar (bar_acceleration, craft.throttleChangeSpeed/statPoolAcceleration);
			}


			// Configure values in this chooser, along with lock slot
			this.transform.parent.BroadcastMessage ("OnFighterChanged", o);
		}
		else {
			Debug.LogError ("Tried to select a null prefab on chooser " + this.gameObject.name);
		}
	}

	void BeginLaunchAnimation()
	{
		// The showcase model is the pivot child named by the index. It is lifted 1.5 units along
		// its up axis over one second, matching the one-second delay before doLaunch.
		var o = pivot.Find (currentIndex.ToString()).gameObject;

		iTween.MoveTo(
			o,
			o.transform.position + o.transform.up * 1.5f,
			1.0f
		);

		if (!Jukebox.Instance.isPlayingGameMusic) {
			Jukebox.Instance.FadeOutMusic (-1);
		}
		Invoke ("doLaunch", 1.0f);
	}

	void doLaunch()
	{
		var fighter = pivot.Find (currentIndex.ToString());
		iTween.Stop(fighter.gameObject);
		// Stops the tween and puts the showcase model back at rest, in its slot as SelectChoice
		// does, whether or not it was lifted (QuickStart launches without the lift).
		fighter.position = pivot.position + (Vector3.right*currentIndex*spacing);

		// Settings are read by the controls' player number, so controls must be assigned here.
		PlayerSettings s = GameSettings.GetSettings(this.controls.playerNumber);
		var l = s.GetCurrentLoadout();

		Director.Instance.OnLaunchPlayer (this.controls, l);

		// Hides the chooser's parent and clears submitted so the chooser can run again.
		this.transform.parent.gameObject.SetActive (false);
		submitted = false;
	}
	
	public void UpdateCurrentFighterSkin(Material skinMaterial, Material decalMaterial)
	{
		if (currentVisual != null) {
			TeamSettings.Instance.SetSkin(currentVisual.gameObject, skinMaterial, decalMaterial);
		}
	}

	public static GameObject CreateAeroPrefabVisual(GameObject fighterPrefab, Transform fighterGraphics)
	{
		// A null container returns early. The old children are removed before the prefab check,
		// though Destroy takes effect only at the end of the frame.
		if (fighterGraphics == null) {
			Debug.LogError ("Tried to create aero prefab visual with null fighterGraphics: " + (fighterPrefab != null ? fighterPrefab.name : "null"));
			return null;
		}
		
		// clear out the old stuff
		foreach(Transform child in fighterGraphics) {
			Destroy(child.gameObject);
		}
		
		if(fighterPrefab == null) {
			Debug.LogError ("Tried to create a prefab for a null fighter visual!");
			return null;
		}
		
		// The copy is placed at the container's pose and its scale reset to one. The team material
		// is then applied to the whole container.
		Transform graphics = PrefabUtils.GetGraphicsRoot(fighterPrefab, "graphics");
		GameObject o = Instantiate (graphics.gameObject, fighterGraphics.position, fighterGraphics.rotation);
		PrefabUtils.PrepareVisualPrefab(o);
		o.transform.parent = fighterGraphics;
		o.transform.localScale = Vector3.one;
		
		// Apply the team material
		TeamSettings.Instance.SetTeamMaterial(fighterGraphics.gameObject, DamageSource.PlayerTeam);

		return o;
	}
}
