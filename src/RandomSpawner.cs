/*
 * When it starts, picks one prefab from a weighted list, instantiates it at this object's pose as
 * an enemy-team object, and then destroys itself. Weights are normalized in Start, after
 * DifficultySettings has applied to this spawner, and OnSpawn reads them, so Start must run before
 * OnSpawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSpawner : MonoBehaviour {
	
	public List<GameObject> possiblePrefabs;
	public List<float> weights;
    public bool spawnOnAwake = true;
    private bool keepParent = true;

	// Use this for initialization
	void Start () {
		// Runs before normalization, so any list changes it makes are reflected in the weights
		// used.
		DifficultySettings.Instance.ApplyDifficulty (this);

		realWeights = new float[weights.Count];
		float sum = 0;
		foreach (float w in weights) {
			sum += w;
		}
		for (int i=0; i<realWeights.Length; i++) {
			// Divides by the total; weights [1,3] become [0.25,0.75].
			realWeights[i] = weights[i] / sum;
		}

        if (spawnOnAwake)
            OnSpawn();
	}

    void OnSpawn()
    {
		float highestProb = Mathf.NegativeInfinity;
		GameObject spawnObj = possiblePrefabs[0];

		for (int i=0; i<realWeights.Length; i++) {
			// Each index scores its weight minus a fresh random value, and the highest score wins;
			// possiblePrefabs needs at least as many entries as weights.
			float prob = realWeights[i] - Random.value;
			if (prob > highestProb) {
				highestProb = prob;
				spawnObj = possiblePrefabs[i];
			}
		}

        var spawned = GameObject.Instantiate(spawnObj, transform.position, transform.rotation);
        if (keepParent)
            spawned.transform.parent = transform.parent;

        //Change the team of any spawns
        var d = spawned.GetComponentInChildren<Destroyable>();
        if (d != null)
        {
            d.team = DamageSource.EnemyTeam;
        }

        Destroy(this.gameObject);
    }

	private float[] realWeights;
}
