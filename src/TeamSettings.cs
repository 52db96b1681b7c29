using UnityEngine;

/// <summary>
/// The team colours: one body material and one decal material per team number. Renderers on
/// objects named "decals" take the decal material, the others the body material.
/// </summary>
public class TeamSettings : MonoBehaviour
{
	public Material[] teamMaterials;
	public Material[] teamDecalMaterials;

	static TeamSettings singleton;

	public static TeamSettings Instance {
		get { return singleton; }
	}

	void Awake()
	{
		singleton = this;
	}

	void OnDestroy()
	{
		if (singleton == this) {
			singleton = null;
		}
	}

	public void SetTeamMaterial(GameObject go, int team = DamageSource.PlayerTeam)
	{
		SetSkin(go, Get(teamMaterials, team), Get(teamDecalMaterials, team));
	}

	/// <summary>
	/// Paints every mesh under go with skin, and its decal meshes with decal; a null material
	/// leaves those meshes as they are.
	/// </summary>
	public void SetSkin(GameObject go, Material skin, Material decal)
	{
		foreach (MeshRenderer r in go.GetComponentsInChildren<MeshRenderer>(true)) {
			Material m = r.gameObject.name == "decals" ? decal : skin;
			if (m != null) {
				r.sharedMaterial = m;
			}
		}
	}

	/// <summary>
	/// Gives the team's shared materials the look of a skin, so every object of that team shows it.
	/// </summary>
	public void UpdateTeamMaterials(int team, Material skin, Material decal)
	{
		Copy(skin, Get(teamMaterials, team));
		Copy(decal, Get(teamDecalMaterials, team));
	}

	static void Copy(Material from, Material to)
	{
		if (from != null && to != null) {
			to.mainTexture = from.mainTexture;
			to.color = from.color;
		}
	}

	static Material Get(Material[] materials, int team)
	{
		return materials != null && team >= 0 && team < materials.Length ? materials[team] : null;
	}
}
