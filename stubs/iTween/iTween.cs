// Stand-in for iTween: a component on the target that eases its position, rotation or scale in Update, then removes itself.
using System.Collections;
using UnityEngine;

/// <summary>
/// Each launch adds a component to the target; Start stops running tweens of the same kind, then
/// Update eases position, rotation or scale and destroys the component at the end.
/// </summary>
public class iTween : MonoBehaviour {
	enum Kind { Move, MoveBy, Rotate, Scale, Shake }

	Kind kind;
	bool local, running, dead;
	Vector3 from, to, done;
	float time, elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args, false); }
	public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, Kind.Move, args, true); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, Kind.MoveBy, Hash("position", amount, "time", time), false); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, Kind.Rotate, Hash("position", rotation, "time", time), false); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { Launch(target, Kind.Scale, Hash("position", scale, "time", time), true); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, Hash("position", amount, "time", time), false); }

	/// <summary>Stops every iTween on the target where it stands.</summary>
	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	/// <summary>A "from" tween puts the target at the given value now and eases back to where it was.</summary>
	static void Launch(GameObject target, Kind kind, Hashtable args, bool isFrom) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		// Only islocal, time and position are read from the hash; keys such as delay, easetype or
		// oncomplete are ignored in this stub, unlike iTween, which honours them.
		t.local = args["islocal"] is bool b && b;
		t.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		Vector3 v = (Vector3)args["position"];
		if (isFrom) {
			t.to = t.Get();
			t.Set(v);
		} else {
			t.to = v;
		}
	}

	void Start() {
		if (dead) return;
		foreach (iTween o in GetComponents<iTween>()) {
			if (o != this && o.kind == kind && o.running) o.Kill();
		}
		from = kind == Kind.MoveBy ? Vector3.zero : Get();
		running = true;
	}

	void Update() {
		if (!running || dead) return;
		elapsed += Time.deltaTime;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		float e = p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
		switch (kind) {
		case Kind.MoveBy:
			Vector3 by = to * e;
			transform.Translate(by - done, Space.Self);
			done = by;
			break;
		case Kind.Rotate:
			Set(from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z)) * e);
			break;
		case Kind.Shake:
			float k = 1 - p;
			Set(from + new Vector3(Random.Range(-to.x, to.x) * k, Random.Range(-to.y, to.y) * k, Random.Range(-to.z, to.z) * k));
			break;
		default:
			Set(p >= 1 ? to : from + (to - from) * e);
			break;
		}
		if (p >= 1) Kill();
	}

	void Kill() {
		dead = true;
		Destroy(this);
	}

	Vector3 Get() {
		Transform t = transform;
		switch (kind) {
		case Kind.Rotate: return local ? t.localEulerAngles : t.eulerAngles;
		case Kind.Scale: return t.localScale;
		default: return local ? t.localPosition : t.position;
		}
	}

	void Set(Vector3 v) {
		Transform t = transform;
		if (kind == Kind.Rotate) {
			if (local) t.localEulerAngles = v;
			else t.eulerAngles = v;
		} else if (kind == Kind.Scale) t.localScale = v;
		else if (local) t.localPosition = v;
		else t.position = v;
	}
}
