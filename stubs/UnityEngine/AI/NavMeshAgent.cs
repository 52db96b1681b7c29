// Stand-in for UnityEngine.AI.NavMeshAgent: only its presence on a prefab is tested (TreeSpawner).
namespace UnityEngine.AI {
	public class NavMeshAgent : Behaviour { }
}
