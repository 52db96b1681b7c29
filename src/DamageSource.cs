/// <summary>
/// The team numbers: players fly for team 1, enemies for team 2.
/// </summary>
public static class DamageSource
{
	public const int PlayerTeam = 1;
	public const int EnemyTeam = 2;
}
