// Small enums of the engine's core.
namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }
}
