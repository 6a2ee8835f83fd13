// Replacement for iTween (a tweening library), written from the game's calls: Hash, MoveBy,
// RotateBy (amounts in whole turns) and LookUpdate. MoveBy and RotateBy add an iTween component that
// moves the object on the engine's frames, with the named easing, delay, time and loop type.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private bool rotate;
	private Vector3 amount;
	private float duration, delay, elapsed, applied;
	private string easeType, loopType;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd trailing argument is dropped here without notice, unlike iTween, which logs an
		// error and returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, false, args); }

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, true, args); }

	private static void Launch(GameObject target, bool rotate, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.rotate = rotate;
		tween.amount = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
		tween.duration = Number(args, "time", 1);
		tween.delay = Number(args, "delay", 0);
		// A missing ease falls back to linear here, while iTween's default is easeOutExpo.
		tween.easeType = args["easeType"] as string ?? "linear";
		tween.loopType = args["loopType"] as string ?? "none";
	}

	private static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	/// <summary>Turns the object a step toward "looktarget" on each call, easing over "time"
	/// seconds, only about "axis" when one is given.</summary>
	public static void LookUpdate(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 look = args["looktarget"] is Transform lookTransform ? lookTransform.position : (Vector3)args["looktarget"];
		Quaternion goal = Quaternion.LookRotation(look - t.position);
		float fraction = Time.deltaTime / Number(args, "time", 1);
		Quaternion step = Quaternion.Slerp(t.rotation, goal, fraction);
		Vector3 current = t.eulerAngles, turned = step.eulerAngles;
		switch (args["axis"] as string)
		{
			case "x": t.eulerAngles = new Vector3(turned.x, current.y, current.z); break;
			case "y":
				float yaw = Quaternion.Slerp(Quaternion.Euler(0, current.y, 0), Quaternion.Euler(0, goal.eulerAngles.y, 0), fraction).eulerAngles.y;
				t.eulerAngles = new Vector3(current.x, yaw, current.z);
				break;
			case "z": t.eulerAngles = new Vector3(current.x, current.y, turned.z); break;
			default: t.rotation = step; break;
		}
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		float t = elapsed - delay;
		if (t < 0) return;
		int cycle = (int)(t / duration);
		float fraction = t / duration - cycle, value;
		bool finished = loopType == "none" && cycle >= 1;
		if (finished) value = 1;
		else if (loopType == "pingPong" && cycle % 2 == 1) value = Ease(1 - fraction);
		else value = Ease(fraction);
		Vector3 delta = amount * (value - applied);
		applied = value;
		if (rotate) transform.Rotate(delta * 360); else transform.Translate(delta);
		if (finished) Destroy(this);
	}

	private float Ease(float p)
	{
		switch (easeType)
		{
			case "easeInOutExpo":
				if (p <= 0) return 0;
				if (p >= 1) return 1;
				return p < 0.5f ? 0.5f * Mathf.Pow(2, 20 * p - 10) : 1 - 0.5f * Mathf.Pow(2, 10 - 20 * p);
			case "easeInOutBack":
				const float s = 1.70158f * 1.525f;
				p *= 2;
				if (p < 1) return 0.5f * p * p * ((s + 1) * p - s);
				p -= 2;
				return 0.5f * (p * p * ((s + 1) * p + s) + 2);
			// Every ease name other than the two above plays as linear in this stub, whereas
			// iTween computes each named curve.
			default:
				return p;
		}
	}
}
