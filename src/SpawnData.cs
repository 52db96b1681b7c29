[System.Serializable]
public class SpawnData {
	//Spawn Info
	public double[] position; //collection of x,y,z coordinates in world space
	public double[] rotation; //collection of x,y,z coordinates in world space
	public SpawnType spawnType;
	public string resourceName;
	public int team;
	public bool isMissionObjective;
	public int squadronSize;
}
