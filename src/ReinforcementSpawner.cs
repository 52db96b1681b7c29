/*
 * Raises a threat score over time, on reward kills and through AddThreat, and converts it into a
 * threat level. Each new level, and then a timer whose interval comes from a curve, sends a patrol
 * around the player. Patrols spawn on a circle at a fixed altitude and are handed to a new
 * WingmanSpawner. Custom missions turn the component off and ignore threat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReinforcementSpawner : MonoBehaviour {

	public int maxThreatLevel = 5;
	public int maxSimultaneousPatrols = 2;
	public int threatLevel;
	public int threatScore;

	public int team = DamageSource.EnemyTeam;

	public float spawnRange = 1400f;
	public float altitude = 1300f;
	public float maxSpawnInterval = 120f;
	public AnimationCurve intervalMultiplierPerThreatLevel;
	public float timePerThreatLevel = 120f;
	public float scorePerThreatLevel = 500f;

	public int missionTargetThreat = 100;
	public float threatOnLanding = 500f;

	public int patrolCount = 1;

	public EnemyDescription currentEnemy;

	public AudioClip levelGainSound;
	public Transform levelGainText;

	float lastSpawnTime;
	float lastThreatIncrease;
	float spawnInterval;

	void Start () {
		// Subscribes OnPlayerKill so kills that carry a KillReward feed threat.
		Director.Instance.OnPlayerKillEvent += OnPlayerKill;
		threatLevel = 0;
		threatScore = 0;

		if (GameSettings.gameMode == GameMode.CustomMission) {
			// Disabling stops Update, and AddThreat also checks the mode, so threat stays at zero.
			enabled = false;
		}
		if (Application.isEditor) {
			string s = "ReinforcementSpawner: Possible reinforcements:";
			for (int i = 1; i <= maxThreatLevel; i++) {
				s += "\nThreat Level " + i;
				var l = DifficultySettings.Instance.GetReinforcementEnemies(i);
				foreach (var e in l) {
					int size = DifficultySettings.Instance.GetReinforcementPatrolSize(i, e);
					s += string.Format(" {0}x {1} ", size, e.GetShortName());
				}
			}
			Debug.Log(s);
		}
	}

	public void AddThreat(int score) {
		if (GameSettings.gameMode == GameMode.CustomMission) {
			return;
		}

		int prevThreatLv = threatLevel;
		threatScore += score;
		// Score is clamped to 0 to (maxThreatLevel+1) times the per-level score; with 5 and 500
		// that is 0 to 3000.
		threatScore = Mathf.Clamp(threatScore, 0, (maxThreatLevel + 1) * (int)scorePerThreatLevel);

		// Example: a score of 1200 gives floor(2.4) = level 2; scores of 2500 and above give 5
		// after the clamp.
		threatLevel = Mathf.FloorToInt(threatScore / scorePerThreatLevel);
		threatLevel = Mathf.Clamp(threatLevel, 0, maxThreatLevel);

		// Only a rise fires the event; negative score can lower the level silently.
		if (threatLevel > prevThreatLv) {
			OnThreatLevelGained(prevThreatLv);
		}
	}

	void OnThreatLevelGained(int oldLevel) {
		var fighter = Director.Instance.player;
		// With no player, the sound, effect and patrol are skipped, but the new level already
		// stands.
		if (fighter == null) {
			return;
		}
		if (levelGainSound != null) {
			Director.Instance.GetComponent<AudioSource>().PlayOneShot(levelGainSound);
		}
		StartCoroutine(doLevelGainEffect());
		Debug.Log("Threat level: " + threatLevel);
		SpawnPatrol();
		// Resets the timer so Update does not send a second patrol right after this one.
		lastSpawnTime = Time.time;
	}

	IEnumerator doLevelGainEffect() {
        // levelGainText has no null check here, so it must be assigned.
        levelGainText.gameObject.SetActive(true);
        Flicker.DoEffect(levelGainText.gameObject, 0.5f, 3f);
		yield return new WaitForSeconds(3f);
		levelGainText.gameObject.SetActive(false);
	}

	void OnPlayerIsLanding() {
		AddThreat((int)(threatOnLanding * 1.0f));
	}

	void OnPlayerKill(Fighter playerKiller, DamageEvent deathEvent) {
		Destroyable dead = deathEvent.victim;
		KillReward reward = dead.GetComponent<KillReward>();
		if (GameSettings.gameMode != GameMode.CustomMission && (reward != null)) {
			//via killing the player directly
			AddThreat(reward.threat);
		}
	}

	void Update () {
		// Each timePerThreatLevel seconds in flight adds a level's worth of threat.
		if (Director.Instance.player == null) {
			// Keeps the timer pinned while no player exists, so time without a player adds no
			// threat.
			lastThreatIncrease = Time.time;
		} else if (Time.time - lastThreatIncrease >= timePerThreatLevel) {
			lastThreatIncrease = Time.time;
			AddThreat((int)scorePerThreatLevel);
		}
		threatLevel = Mathf.Clamp(threatLevel, 0, maxThreatLevel);

		if (threatLevel > 0 && Director.Instance.player != null) {
			// The curve is sampled at the integer level; a value of 0.5 at level 2 with a maximum
			// of 120 gives 60 seconds.
			spawnInterval = maxSpawnInterval * intervalMultiplierPerThreatLevel.Evaluate(threatLevel);
			if (Time.time - lastSpawnTime >= spawnInterval) {
				SpawnPatrol();
				lastSpawnTime = Time.time;
			}
		}
	}
		
	void SpawnPatrol() {

		// Applied first so whatever difficulty values it sets here are in place before
		// currentEnemy is read.
		DifficultySettings.Instance.ApplyDifficulty(this);

		if (currentEnemy == null) {
			Debug.LogError("Couldn't spawn reinforcements because there are no enemies to choose from!");
			return;
		}

		GameObject spawn = new GameObject();
		Vector3 p = Director.Instance.player.transform.position;
		p.y = altitude;
		Vector3 q = p;
        // A normalized random direction scaled to spawnRange puts the patrol on a ring of that
        // radius around the player.
        Vector2 xz = Random.insideUnitCircle.normalized * spawnRange;
		q.x += xz.x;
		q.z += xz.y;
		// A new GameObject starts at the origin, so adding q puts it exactly at q.
		spawn.transform.position += q;
		// Faces the point at the same altitude straight above or below the player.
		spawn.transform.LookAt(p);
		var wSpawn = spawn.AddComponent<WingmanSpawner>();
		wSpawn.team = team;
		wSpawn.descriptions = new EnemyDescription[patrolCount];
		// Every patrol slot gets the same enemy description.
		for (int i = 0; i < patrolCount; i++) {
			wSpawn.descriptions[i] = currentEnemy;
		}
		wSpawn.startingTarget = PickPlayer();
		Debug.Log("Reinforcements spawned! " + patrolCount + "x " + currentEnemy.name);
	}

	bool IsDefender(Destroyable d) {
		return (d.team == team) && (d.GetComponentInChildren<Weapon>() != null);
	}

	Fighter PickPlayer() {
		// Only the players in flight; the int Range excludes the upper bound, so any of them can be picked.
		List<Fighter> flying = new List<Fighter>();
		foreach (Fighter f in Director.Instance.players) {
			if (f != null) flying.Add(f);
		}
		return flying.Count > 0 ? flying[UnityEngine.Random.Range(0, flying.Count)] : null;
	}
}
