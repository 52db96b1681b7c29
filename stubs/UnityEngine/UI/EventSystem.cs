// Stand-in for UnityEngine.EventSystems: the current EventSystem, event data, and ExecuteEvents calling handler interfaces on a target's components.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour {
		static readonly List<EventSystem> systems = new List<EventSystem>();

		/// <summary>The first enabled EventSystem.</summary>
		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

		void OnEnable() { systems.Add(this); }
		void OnDisable() { systems.Remove(this); }
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<ICancelHandler> cancelHandler = (h, d) => h.OnCancel(d);

		/// <summary>Calls the function on each active, enabled component of the target that implements T; true if there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			if (target == null) return false;
			bool any = false;
			foreach (Component c in target.GetComponents<Component>()) {
				if (!(c is T) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				functor((T)(object)c, eventData);
				any = true;
			}
			return any;
		}
	}
}
