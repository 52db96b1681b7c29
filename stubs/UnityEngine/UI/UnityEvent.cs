// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase<TAction> where TAction : System.Delegate {
		protected readonly List<TAction> listeners = new List<TAction>();
		public void AddListener(TAction call) { listeners.Add(call); }
	}

	public class UnityEvent : UnityEventBase<UnityAction> {
		/// <summary>Calls the listeners present when it starts, in the order added.</summary>
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}
