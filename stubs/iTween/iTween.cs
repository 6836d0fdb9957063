// Stand-in for iTween 2.0 (MoveTo, ScaleFrom, PunchScale, PunchPosition, Stop, Hash, EaseType): one component
// per tween moves the transform over the simulated Time.deltaTime and sends "oncomplete" when it ends.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
		easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
		easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
		easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	string type;
	Hashtable args;
	bool isLocal;
	float time, elapsed;
	EaseType ease;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[((string)args[i]).ToLower()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "move", args);
		t.isLocal = args["islocal"] is bool b && b;
		t.from = t.isLocal ? target.transform.localPosition : target.transform.position;
		// Only a Vector3 under "position" works here; iTween also takes a Transform there, or
		// separate x, y and z values, which this stub never reads.
		t.to = (Vector3)args["position"];
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "scale", args);
		t.to = target.transform.localScale;
		t.from = (Vector3)args["scale"];
		target.transform.localScale = t.from;
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		iTween t = Launch(target, "punchscale", Hash("time", time));
		t.from = target.transform.localScale;
		t.to = amount;
	}

	public static void PunchPosition(GameObject target, Vector3 amount, float time)
	{
		iTween t = Launch(target, "punchposition", Hash("time", time));
		t.from = target.transform.localPosition;
		t.to = amount;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t != null) t.Dispose();
		}
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t != null && t.type.StartsWith(type.ToLower())) t.Dispose();
		}
	}

	// A new tween replaces one of the same kind still running on the object, as iTween's conflict check does.
	static iTween Launch(GameObject target, string type, Hashtable args)
	{
		Stop(target, type);
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		// Of the args this stub reads only time, easetype, islocal, position, scale and the
		// oncomplete keys; delay, speed, looptype, onstart and onupdate are ignored, unlike
		// iTween, which honours them.
		t.time = args["time"] != null ? System.Convert.ToSingle(args["time"]) : 1f;
		object e = args["easetype"];
		// An easetype given as an iTween.EaseType value rather than a string falls back to
		// easeOutExpo in this stub, whereas iTween accepts either form.
		t.ease = e is string s ? (EaseType)System.Enum.Parse(typeof(EaseType), s) : EaseType.easeOutExpo;
		return t;
	}

	void Dispose()
	{
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(p);
		if (p < 1f) return;
		Dispose();
		string oncomplete = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(oncomplete)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args.ContainsKey("oncompleteparams")) receiver.SendMessage(oncomplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
	}

	void Apply(float p)
	{
		Transform tr = transform;
		switch (type)
		{
			case "move":
				Vector3 pos = from + (to - from) * Ease(ease, p);
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case "scale":
				tr.localScale = from + (to - from) * Ease(ease, p);
				break;
			case "punchscale":
				tr.localScale = from + Punch(to, p);
				break;
			case "punchposition":
				tr.localPosition = from + Punch(to, p);
				break;
		}
	}

	static Vector3 Punch(Vector3 amount, float p)
	{
		return new Vector3(Punch(amount.x, p), Punch(amount.y, p), Punch(amount.z, p));
	}

	static float Punch(float amplitude, float p)
	{
		if (p == 0f || p == 1f) return 0f;
		return amplitude * Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
	}

	// Each family's ease-in curve; ease-out and ease-in-out are built from it.
	static float Ease(EaseType e, float p)
	{
		if (e == EaseType.linear || e == EaseType.punch) return p;
		if (e == EaseType.spring) return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
		string n = e.ToString();
		bool inOut = n.StartsWith("easeInOut"), outOnly = n.StartsWith("easeOut");
		string family = n.Substring(inOut ? 9 : outOnly ? 7 : 6);
		if (inOut) return p < 0.5f ? EaseIn(family, 2f * p) * 0.5f : 1f - EaseIn(family, 2f - 2f * p) * 0.5f;
		return outOnly ? 1f - EaseIn(family, 1f - p) : EaseIn(family, p);
	}

	static float EaseIn(string family, float p)
	{
		switch (family)
		{
			case "Quad": return p * p;
			case "Cubic": return p * p * p;
			case "Quart": return p * p * p * p;
			case "Quint": return p * p * p * p * p;
			case "Sine": return 1f - Mathf.Cos(p * Mathf.PI / 2f);
			case "Expo": return p == 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
			case "Circ": return 1f - Mathf.Sqrt(1f - p * p);
			case "Back": return p * p * (2.70158f * p - 1.70158f);
			case "Bounce": return 1f - BounceOut(1f - p);
			case "Elastic": return p == 0f || p == 1f ? p : -Mathf.Pow(2f, 10f * (p - 1f)) * Mathf.Sin((p - 1.075f) * 2f * Mathf.PI / 0.3f);
		}
		return p;
	}

	static float BounceOut(float p)
	{
		if (p < 1f / 2.75f) return 7.5625f * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}
}
