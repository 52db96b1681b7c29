/// <summary>
/// Per-weapon tally of shots fired, shots hit and damage dealt.
/// </summary>
public class WeaponStats
{
    public string weaponName;

    public int shotsFired;
    public int shotsHit;
    public int damageDealt;

    public WeaponStats() { }
}
