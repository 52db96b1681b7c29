/*
 * Runs the credits scene. It spawns a flying copy of each player's current loadout and scrolls the
 * credits text. Sky, water, sun, fog and ambient colour cross-fade through a list of environments.
 * FixedUpdate keeps the other fighters in formation with player one's, which the camera follows.
 * The end-of-game stats appear once the music clip's length has passed or on a submit press. A
 * submit press while the stats are showing resets progress and loads the title screen.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class CreditsSequence : MonoBehaviour
{
	public Text creditsText;
	
	[Tooltip("rule of thumb seems to be scrollSpeed = 1.2 * number of lines of credit text")]
	public float scrollSpeed = 400f;
	
	public EnvironmentSetup environmentSetup;
	
	public Material skyMaterial;
	public Material waterMaterial;
	public float blendTime = 10f;
	
	/// <summary>
	/// The two indices start one apart and advance together, each wrapping to 0 at the end of
	/// environments.
	/// </summary>
	int currentEnvironmentIndex = 0;
	int nextEnvironmentIndex = 1;
	/// <summary>
	/// Fraction of the current cross-fade from 0 to 1; it grows by deltaTime / blendTime, so with
	/// blendTime 10 each fade lasts 10 seconds.
	/// </summary>
	float blend;
	
	public EnvironmentSettings[] environments;
	
	AudioSource audio;
	
	public FlightCamera cameraHolder;
	
	public Transform[] fighterGraphics;
	public Transform endgameStats;
	
	Airfoil[] players;
	
	// input
	Player input;
	
	float creditsEndTime;
	
	void Start()
	{
		input = ReInput.players.GetPlayer(0);
		
		audio = Jukebox.Instance.GetComponent<AudioSource>();
		
		creditsEndTime = Time.time + audio.clip.length;
		endgameStats.GetComponent<GUITemplate>().OnUpdateGUI("Kills", EndgameStats.PrintKillList(GameSettings.GetProgress(1).killList));
		
		// With no players set, or in the editor, two players are used.
		if (GameSettings.playerCount <= 0 || Application.isEditor)
		{
			GameSettings.playerCount = 2;
		}
		
		Transform cameraPuppet = null;
		// Holds only the spawned fighters; fighterGraphics slots past the player count are hidden.
		players = new Airfoil[GameSettings.playerCount];
		for (int i = 0; i < fighterGraphics.Length; i++)
		{
			if (i < GameSettings.playerCount)
			{
				PlayerSettings playerSettings = GameSettings.Instance.PlayerSettingsDatas[i];
				Loadout l = playerSettings.GetCurrentLoadout();
				
				Transform graphics = fighterGraphics[i];
				GameObject fighter = Instantiate(l.aeroPrefab, graphics.position, graphics.rotation);
				Airfoil airfoil = fighter.GetComponent<Airfoil>();
				players[i] = airfoil;
				airfoil.throttle = 1f;
				// Each fighter starts at full throttle with a forward push along world z.
				fighter.GetComponent<Rigidbody>().AddForce(0,0,9000);
				
				// dirty a_a
				foreach (AudioSource a in fighter.GetComponentsInChildren<AudioSource>())
				{
					Destroy(a);
				}
				
				Destroyable d = fighter.GetComponent<Destroyable>();
				d.dontUseTeamMaterial = true;

				Material skinMaterial = null;
				Material decalMaterial = null;
				// A skin in the loadout supplies the skin and decal materials; without one, the
				// player team material is applied.
				GameObject skinPrefab = l.slotPrefabs[(int)AircraftSlot.Skin];
				if (skinPrefab != null)
				{
					skinMaterial = PrefabUtils.GetSkinMaterial(skinPrefab);
					decalMaterial = PrefabUtils.GetDecalMaterial(skinPrefab);
					TeamSettings.Instance.SetSkin(fighter, skinMaterial, decalMaterial);
				}
				else
				{
					TeamSettings.Instance.SetTeamMaterial(fighter.gameObject, DamageSource.PlayerTeam);
				}
				
				if (i == 0)
				{
					cameraPuppet = fighter.transform;
				}
			}
			else
			{
				fighterGraphics[i].gameObject.SetActive(false);
			}
		}
		
		cameraHolder.SetPuppet(cameraPuppet);
	}
	
	void FixedUpdate()
	{
		// Player one leads. Each physics step, every other fighter copies its rotation, z position
		// and velocity and keeps its own x and y.
		Airfoil leader = players[0];
		Vector3 leaderVelocity = leader.GetComponent<Rigidbody>().velocity;
		for (int i = 1; i < players.Length; i++)
		{
			Airfoil player = players[i];
			player.transform.rotation = leader.transform.rotation;
			Vector3 pos = player.transform.position;
			pos.z = leader.transform.position.z;
			player.transform.position = pos;
		
			player.GetComponent<Rigidbody>().velocity = leaderVelocity;
		}
	}
	
	void Update()
	{
		creditsText.transform.Translate(0, Time.deltaTime * scrollSpeed, 0);
		
		// UpdateBlend runs before the increment, so a blend that reaches 1 is reset to 0 and the
		// indices step before any material uses it.
		UpdateBlend();
		blend += Time.deltaTime * (1.0f / blendTime);
		
		UpdateInput();
		
		if (Time.time > creditsEndTime)
		{
			endgameStats.gameObject.SetActive(true);
		}
	}
	
	void UpdateInput()
	{
		if (input.GetButtonDown("UISubmit"))
		{
			if (endgameStats.gameObject.activeSelf)
			{
				Quit();
			}
			else
			{
				creditsText.gameObject.SetActive(false);
				endgameStats.gameObject.SetActive(true);
			}
		}
	}
	
	void Quit()
	{
		// Progress is reset for all players before the title screen loads.
		PlayerProgress.ResetAllPlayers();
		GameLevel.LoadLevel((int)GameLevel.Type.TitleScreen);
	}
	
	void UpdateBlend()
	{
		if (blend >= 1f)
		{
			blend = 0f;
			
			currentEnvironmentIndex++;
			nextEnvironmentIndex++;
			
			if (nextEnvironmentIndex >= environments.Length)
			{
				nextEnvironmentIndex = 0;
			}
			
			if (currentEnvironmentIndex >= environments.Length)
			{
				currentEnvironmentIndex = 0;
			}
		}
		
		EnvironmentSettings current = environments[currentEnvironmentIndex];
		EnvironmentSettings next = environments[nextEnvironmentIndex];
		
		skyMaterial.SetTexture("_MainTex", current.skyboxTexture);
		skyMaterial.SetTexture("_Texture2", next.skyboxTexture);
		skyMaterial.SetFloat("_Blend", blend);
		
		waterMaterial.SetTexture("_MainTex", current.waterTexture);
		waterMaterial.SetTexture("_Texture2", next.waterTexture);
		waterMaterial.SetFloat("_Blend", blend);
		
		environmentSetup.sun.color = Color.Lerp(current.GetSunlightColor(), next.GetSunlightColor(), blend);
		RenderSettings.fogColor = Color.Lerp(current.GetFogColor(), next.GetFogColor(), blend);
		RenderSettings.ambientLight = Color.Lerp(current.GetAmbientColor(), next.GetAmbientColor(), blend);
	}
}
