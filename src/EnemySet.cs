using UnityEngine;

/// <summary>
/// Asset naming the enemies of endless mode (GameSettings.endlessEnemySet).
/// </summary>
public class EnemySet : ScriptableObject {
}
