// Stand-in for iTween (the game's modified copy of the tweening library), written from the game's callers: a component
// that moves, scales, rotates or shakes its object over its time, waits out its delay, can be paused, rewound and
// restored from a TweenData (the game's additions), and on completion sends its oncomplete message.
using UnityEngine;
using System;
using System.Collections.Generic;

public class iTween : MonoBehaviour {
	public float delay;
	public bool isRunning;
	public bool isPaused;
	public float runningTime;
	public float percentage;
	public float delayStarted;
	public bool reverse;

	iTweenEvent.TweenType type;
	Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	float time = 1f;
	string easeType = "easeOutExpo", loopType = "none", onComplete;
	bool isLocal, ignoreTimeScale;
	GameObject onCompleteTarget;
	object onCompleteParams;
	bool begun, halted, turns;
	Vector3 from, to, rotFrom, rotTo, shakeOffset, shakeSet;
	float pausedAt, lastReal;

	// Starts a tween of the given kind on target with the inspector-style arguments; a running tween of the same
	// kind (move, scale, rotate, shake) on that object is stopped first.
	internal static iTween Launch(GameObject target, iTweenEvent.TweenType type, IDictionary<string, object> values) {
		foreach (iTween old in On(target))
			if (Kind(old.type) == Kind(type)) old.Halt();
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		if (values != null) foreach (KeyValuePair<string, object> kv in values) t.args[kv.Key] = kv.Value;
		t.time = t.F("time", 1f);
		t.delay = t.F("delay", 0f);
		t.easeType = t.S("easetype", "easeOutExpo");
		t.loopType = t.S("looptype", "none");
		t.onComplete = t.S("oncomplete", null);
		t.isLocal = t.B("islocal");
		t.ignoreTimeScale = t.B("ignoretimescale");
		object tg = t.Arg("oncompletetarget");
		t.onCompleteTarget = tg is Component ? ((Component)tg).gameObject : tg as GameObject;
		t.onCompleteParams = t.Arg("oncompleteparams");
		t.lastReal = Time.realtimeSinceStartup;
		t.delayStarted = t.Now();
		if (t.delay <= 0f) t.Begin();
		return t;
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in On(target)) t.Halt();
	}

	// The tweens on this object itself, active or not.
	static List<iTween> On(GameObject target) {
		List<iTween> list = new List<iTween>();
		foreach (Component c in target.m_Components) if (c is iTween) list.Add((iTween)c);
		return list;
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		Dictionary<string, object> a = new Dictionary<string, object>();
		a["amount"] = amount;
		a["time"] = time;
		Launch(target, iTweenEvent.TweenType.ShakePosition, a);
	}

	public void PauseMe() {
		if (isPaused) return;
		isPaused = true;
		pausedAt = Now();
	}

	// Sent as a message (TweenResumer): a paused tween goes on; time spent paused does not count toward its delay.
	void ResumeMe() {
		if (!isPaused) return;
		isPaused = false;
		if (!isRunning) delayStarted += Now() - pausedAt;
	}

	// Rewinds to the start: the object goes back to where the tween began and the delay is waited out again.
	public void ResetMe() {
		runningTime = 0f;
		percentage = 0f;
		reverse = false;
		isRunning = false;
		if (type == iTweenEvent.TweenType.ShakePosition) Shake(Vector3.zero);
		else if (begun) Apply(0f);
	}

	public void ResetDelay() {
		delayStarted = Now();
		pausedAt = delayStarted;
	}

	// Restores a saved tween's progress (TweenData.LoadTweenData took it from a tween of the same event).
	public void LoadTweenData(TweenData data) {
		if (!begun) Begin();
		percentage = data.percentage;
		runningTime = data.runTime;
		reverse = data.reverse;
		isRunning = data.isRunning;
		isPaused = data.isPaused;
		delayStarted = Now() - data.delay;
		pausedAt = Now();
		if (type != iTweenEvent.TweenType.ShakePosition) Apply(percentage);
	}

	void Update() {
		float dt = ignoreTimeScale ? Time.realtimeSinceStartup - lastReal : Time.deltaTime;
		lastReal = Time.realtimeSinceStartup;
		if (halted || isPaused) return;
		if (!isRunning) {
			if (Now() - delayStarted < delay) return;
			if (!begun) Begin();
			isRunning = true;
		}
		bool end;
		if (!reverse) {
			runningTime += dt;
			end = runningTime >= time;
			if (end) runningTime = time;
		} else {
			runningTime -= dt;
			end = runningTime <= 0f;
			if (end) runningTime = 0f;
		}
		percentage = time > 0f ? runningTime / time : (reverse ? 0f : 1f);
		Apply(percentage);
		if (end) Complete();
	}

	void Complete() {
		string lt = loopType.ToLowerInvariant();
		if (lt == "loop") {
			runningTime = 0f;
			percentage = 0f;
			Apply(0f);
		} else if (lt == "pingpong") {
			reverse = !reverse;
		} else {
			Halt();
		}
		if (!string.IsNullOrEmpty(onComplete)) {
			GameObject target = onCompleteTarget != null ? onCompleteTarget : gameObject;
			if (target != null) target.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Halt() {
		if (halted) return;
		halted = true;
		isRunning = false;
		if (type == iTweenEvent.TweenType.ShakePosition) Shake(Vector3.zero);
		enabled = false;
		Destroy(this);
	}

	float Now() { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }

	static string Kind(iTweenEvent.TweenType t) {
		string n = t.ToString();
		return n.StartsWith("Move") ? "Move" : n.StartsWith("Scale") ? "Scale" : n.StartsWith("Rotate") ? "Rotate" : "Shake";
	}

	// Fixes where the tween goes from and to, from the object's state now and the arguments.
	void Begin() {
		begun = true;
		isRunning = true;
		if (type == iTweenEvent.TweenType.ShakePosition) { from = to = V("amount", Vector3.zero); return; }
		string kind = Kind(type), n = type.ToString();
		string key = kind == "Move" ? "position" : kind == "Scale" ? "scale" : "rotation";
		object target = Arg(key);
		if (target is Transform && kind != "Scale") {
			isLocal = false;
			if (kind == "Move" && n == "MoveTo") {
				turns = true;
				rotFrom = Get("Rotate");
				rotTo = Nearest(rotFrom, ((Transform)target).eulerAngles);
			}
		}
		Vector3 cur = Get(kind);
		if (n.EndsWith("By")) {
			from = cur;
			to = cur + Xyz(V("amount", Vector3.zero));
			return;
		}
		Vector3 goal = Xyz(target is Transform ? Of((Transform)target, kind) : V(key, cur));
		if (n.EndsWith("From")) { from = goal; to = cur; Apply(0f); }
		else { from = cur; to = kind == "Rotate" ? Nearest(cur, goal) : goal; }
	}

	void Apply(float p) {
		if (type == iTweenEvent.TweenType.ShakePosition) {
			Vector3 a = to * (1f - p);
			Shake(p >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z)));
			return;
		}
		float e = Ease(easeType, p);
		string kind = Kind(type);
		Set(kind, from + (to - from) * e);
		if (turns) Set("Rotate", rotFrom + (rotTo - rotFrom) * e);
	}

	// Shakes around wherever the object is now, so a camera that moves itself meanwhile keeps its own motion.
	void Shake(Vector3 offset) {
		Vector3 p = Get("Move");
		Vector3 basePos = p == shakeSet ? p - shakeOffset : p;
		shakeOffset = offset;
		shakeSet = basePos + offset;
		Set("Move", shakeSet);
	}

	Vector3 Get(string kind) {
		Transform t = transform;
		if (kind == "Move") return isLocal ? t.localPosition : t.position;
		if (kind == "Scale") return t.localScale;
		return isLocal ? t.localEulerAngles : t.eulerAngles;
	}

	void Set(string kind, Vector3 v) {
		Transform t = transform;
		if (kind == "Move") { if (isLocal) t.localPosition = v; else t.position = v; }
		else if (kind == "Scale") t.localScale = v;
		else if (isLocal) t.localEulerAngles = v;
		else t.eulerAngles = v;
	}

	static Vector3 Of(Transform t, string kind) {
		return kind == "Move" ? t.position : kind == "Scale" ? t.localScale : t.eulerAngles;
	}

	// Each angle of goal moved by whole turns to lie within half a turn of cur (the short way round).
	static Vector3 Nearest(Vector3 cur, Vector3 goal) {
		return new Vector3(cur.x + Delta(cur.x, goal.x), cur.y + Delta(cur.y, goal.y), cur.z + Delta(cur.z, goal.z));
	}

	static float Delta(float a, float b) {
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// "x", "y", "z" arguments replace single components.
	Vector3 Xyz(Vector3 v) {
		if (Arg("x") != null) v.x = F("x", 0f);
		if (Arg("y") != null) v.y = F("y", 0f);
		if (Arg("z") != null) v.z = F("z", 0f);
		return v;
	}

	object Arg(string key) { object v; return args.TryGetValue(key, out v) ? v : null; }
	float F(string key, float def) { object v = Arg(key); return v == null ? def : Convert.ToSingle(v); }
	bool B(string key) { object v = Arg(key); return v != null && Convert.ToBoolean(v); }
	string S(string key, string def) { object v = Arg(key); return v == null ? def : v.ToString(); }
	Vector3 V(string key, Vector3 def) { object v = Arg(key); return v is Vector3 ? (Vector3)v : def; }

	// Easing by iTween's names: linear, spring, or easeIn/easeOut/easeInOut + Quad, Cubic, Quart, Quint, Sine, Expo,
	// Circ, Back, Bounce, Elastic.
	static float Ease(string name, float t) {
		string n = (name ?? "").ToLowerInvariant();
		if (n == "spring") return Spring(t);
		if (n.StartsWith("easeinout")) return t < 0.5f ? In(n, 2f * t) / 2f : 1f - In(n, 2f - 2f * t) / 2f;
		if (n.StartsWith("easein")) return In(n, t);
		if (n.StartsWith("easeout")) return 1f - In(n, 1f - t);
		return t;
	}

	static float Spring(float t) {
		return (float)((Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1 - t, 2.2) + t) * (1.0 + 1.2 * (1 - t)));
	}

	static float In(string n, float t) {
		if (n.EndsWith("quad")) return t * t;
		if (n.EndsWith("cubic")) return t * t * t;
		if (n.EndsWith("quart")) return t * t * t * t;
		if (n.EndsWith("quint")) return t * t * t * t * t;
		if (n.EndsWith("sine")) return 1f - (float)Math.Cos(t * Math.PI / 2);
		if (n.EndsWith("expo")) return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
		if (n.EndsWith("circ")) return 1f - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
		if (n.EndsWith("back")) return t * t * (2.70158f * t - 1.70158f);
		if (n.EndsWith("bounce")) return 1f - BounceOut(1f - t);
		if (n.EndsWith("elastic")) return t <= 0f || t >= 1f ? t : (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
		return t;
	}

	static float BounceOut(float x) {
		const float k = 7.5625f, d = 2.75f;
		if (x < 1f / d) return k * x * x;
		if (x < 2f / d) { x -= 1.5f / d; return k * x * x + 0.75f; }
		if (x < 2.5f / d) { x -= 2.25f / d; return k * x * x + 0.9375f; }
		x -= 2.625f / d;
		return k * x * x + 0.984375f;
	}
}
