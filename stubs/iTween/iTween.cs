// Stand-in for iTween (Bob Berkebile / pixelplacement): tweens as components on the target, callbacks by SendMessage.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each tween is an iTween component on its target, of type "move", "scale", "value" or "shake". Args (Hash):
/// x/y/z, position (Vector3 or Transform), amount, time (default 1), speed (time = distance / speed, overrides
/// time), delay, easetype (enum or name), looptype, islocal, from/to (float, Vector2, Vector3, Color),
/// onstart/onupdate/oncomplete (+target, default the tween's object; +params). Numbers are taken as floats.
/// Update advances by Time.deltaTime. At the end of a non-looping tween the end value is applied, oncomplete is
/// sent (DontRequireReceiver) and the component removed; loop/pingPong tweens run until stopped. A new move,
/// scale or shake tween replaces a running one of the same type and method; value tweens run side by side.
/// ValueTo sends onupdate(current value) each frame.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine,
		easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, linear, spring, punch
	}

	public enum LoopType { none, loop, pingPong }

	public string type;
	public string method;

	Hashtable args;
	bool stopped, begun, reverse;
	float duration, elapsed, delay;
	EaseType ease;
	LoopType loop;
	bool isLocal;
	Vector3 startV, endV;
	object fromValue, toValue;
	System.Random shakeRandom;

	// ---- API ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// With an odd number of arguments this stub logs an error and returns an empty table,
		// whereas iTween logs its error and returns null.
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: odd number of arguments");
			return h;
		}
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

	/// <summary>Removes every tween on the object, without callbacks.</summary>
	public static void Stop(GameObject target) { Stop(target, null); }

	/// <summary>Removes the object's tweens of that type ("move", "value"...), without callbacks.</summary>
	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.Matches(type)) t.Dispose();
	}

	public static int Count(GameObject target) { return Count(target, null); }

	/// <summary>Running tweens of that type on the object.</summary>
	public static int Count(GameObject target, string type)
	{
		int n = 0;
		if (target != null)
			foreach (iTween t in target.GetComponents<iTween>())
				if (t.Matches(type)) n++;
		return n;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null) return;
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			object v = e.Value;
			if (v is int || v is double || v is long || v is short || v is decimal) v = Convert.ToSingle(v);
			clean[e.Key.ToString().ToLowerInvariant()] = v;
		}
		if (type != "value")
			foreach (iTween other in target.GetComponents<iTween>())
				if (other.Matches(type) && other.method == method) other.Dispose();
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = clean;
		tween.delay = tween.Float("delay", 0f);
		tween.isLocal = clean["islocal"] is bool && (bool)clean["islocal"];
		object ease = clean["easetype"];
		tween.ease = ease is EaseType ? (EaseType)ease
			: ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : EaseType.easeOutExpo;
		object loop = clean["looptype"];
		tween.loop = loop is LoopType ? (LoopType)loop
			: loop is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)loop, true) : LoopType.none;
	}

	bool Matches(string t) { return !stopped && args != null && (t == null || string.Equals(type, t, StringComparison.OrdinalIgnoreCase)); }

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	// ---- running ----

	void Update()
	{
		if (stopped) return;
		if (args == null)
		{
			Dispose(); // a field copy (Instantiate) of a tween carries no tween
			return;
		}
		float dt = Time.deltaTime;
		if (!begun)
		{
			delay -= dt;
			if (delay > 0f) return;
			Begin();
			if (stopped) return;
			dt = Mathf.Max(0f, -delay);
		}
		elapsed += dt;
		if (elapsed < duration)
		{
			Apply(Ease(elapsed / duration));
			return;
		}
		if (loop == LoopType.none)
		{
			Apply(1f);
			Dispose();
			CallBack("oncomplete");
			return;
		}
		elapsed = duration > 0f ? elapsed % duration : 0f;
		if (loop == LoopType.pingPong) reverse = !reverse;
		Apply(Ease(elapsed / Mathf.Max(duration, 1e-6f)));
	}

	void Begin()
	{
		begun = true;
		Transform tr = transform;
		Vector3 here = isLocal ? tr.localPosition : tr.position;
		float distance = 0f;
		switch (type)
		{
			case "move":
				startV = here;
				if (method == "by") endV = startV + Vec("amount", Vector3.zero);
				else
				{
					object p = args["position"];
					endV = p is Transform ? (isLocal ? ((Transform)p).localPosition : ((Transform)p).position)
						: p is Vector3 ? (Vector3)p : startV;
					endV = new Vector3(Float("x", endV.x), Float("y", endV.y), Float("z", endV.z));
				}
				distance = Vector3.Distance(startV, endV);
				break;
			case "scale":
				startV = tr.localScale;
				endV = Vector3.Scale(startV, Vec("amount", Vector3.one));
				distance = Vector3.Distance(startV, endV);
				break;
			case "shake":
				startV = here;
				endV = Vec("amount", Vector3.zero);
				shakeRandom = new System.Random(GetInstanceID());
				break;
			case "value":
				fromValue = args["from"];
				toValue = args["to"];
				distance = ValueDistance();
				break;
		}
		duration = args.ContainsKey("speed") && Float("speed", 0f) > 0f ? distance / Float("speed", 1f) : Float("time", 1f);
		CallBack("onstart");
	}

	void Apply(float t)
	{
		if (reverse) t = 1f - t;
		Transform tr = transform;
		switch (type)
		{
			case "move": SetPosition(tr, Lerp(startV, endV, t)); break;
			case "scale": tr.localScale = Lerp(startV, endV, t); break;
			case "shake":
				float left = 1f - Mathf.Clamp01(elapsed / Mathf.Max(duration, 1e-6f));
				Vector3 jitter = left <= 0f ? Vector3.zero : new Vector3(endV.x * Jitter(), endV.y * Jitter(), endV.z * Jitter()) * left;
				SetPosition(tr, startV + jitter);
				break;
			case "value":
				object v = ValueAt(t);
				if (v != null) CallBack("onupdate", v);
				return;
		}
		if (args.ContainsKey("onupdate")) CallBack("onupdate");
	}

	void SetPosition(Transform tr, Vector3 p)
	{
		if (isLocal) tr.localPosition = p;
		else tr.position = p;
	}

	float Jitter() { return (float)(shakeRandom.NextDouble() * 2.0 - 1.0); }

	object ValueAt(float t)
	{
		if (fromValue is float && toValue is float) return (float)fromValue + ((float)toValue - (float)fromValue) * t;
		if (fromValue is Vector3 && toValue is Vector3) return Lerp((Vector3)fromValue, (Vector3)toValue, t);
		if (fromValue is Vector2 && toValue is Vector2)
		{
			Vector2 a = (Vector2)fromValue, b = (Vector2)toValue;
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
		if (fromValue is Color && toValue is Color)
		{
			Color a = (Color)fromValue, b = (Color)toValue;
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		return null;
	}

	float ValueDistance()
	{
		if (fromValue is float && toValue is float) return Mathf.Abs((float)toValue - (float)fromValue);
		if (fromValue is Vector3 && toValue is Vector3) return Vector3.Distance((Vector3)fromValue, (Vector3)toValue);
		if (fromValue is Vector2 && toValue is Vector2) return Vector2.Distance((Vector2)fromValue, (Vector2)toValue);
		if (fromValue is Color && toValue is Color)
		{
			Color a = (Color)fromValue, b = (Color)toValue;
			return Mathf.Sqrt((a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b) + (a.a - b.a) * (a.a - b.a));
		}
		Debug.LogError("iTween.ValueTo: from and to must be both float, Vector2, Vector3 or Color");
		Dispose();
		return 0f;
	}

	void CallBack(string name) { CallBack(name, args[name + "params"]); }

	void CallBack(string name, object arg)
	{
		string methodName = args[name] as string;
		if (string.IsNullOrEmpty(methodName)) return;
		GameObject target = args[name + "target"] as GameObject;
		if ((object)target == null) target = gameObject;
		if (target != null) target.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
	}

	float Float(string key, float fallback)
	{
		object v = args[key];
		return v is float ? (float)v : fallback;
	}

	Vector3 Vec(string key, Vector3 fallback)
	{
		object v = args[key];
		Vector3 r = v is Vector3 ? (Vector3)v : v is Vector2 ? (Vector3)(Vector2)v : fallback;
		return new Vector3(Float("x", r.x), Float("y", r.y), Float("z", r.z));
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

	float Ease(float t)
	{
		const float HalfPi = Mathf.PI / 2f;
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * HalfPi);
			case EaseType.easeOutSine: return Mathf.Sin(t * HalfPi);
			case EaseType.easeInOutSine: return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			// The spring curve in this stub is 1 minus a cosine damped by (1 - t) squared; at t =
			// 0.5, cos(1.25π) ≈ -0.707 and (1 - t) squared is 0.25, so the result is about 1.18.
			// iTween computes spring with a different, sine-based formula.
			case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * (1f - t) * (1f - t);
			default: return t;
		}
	}
}
