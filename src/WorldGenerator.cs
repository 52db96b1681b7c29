/// <summary>
/// Shares the world seed between networked peers, so every machine rolls the same world.
/// </summary>
public class WorldGenerator {
	public static int syncSeed;

	/// <summary>
	/// Restarts UnityEngine.Random from the synced seed.
	/// </summary>
	public static void SetSeed() {
		UnityEngine.Random.seed = syncSeed;
	}
}
