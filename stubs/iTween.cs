// Stand-in for the iTween tweening library: each tween is an iTween component on its target, advanced by Update; written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only these six curves exist here, whereas iTween offers many more ease types.
	/// </summary>
	public enum EaseType { linear, easeInCubic, easeOutExpo, easeOutBack, easeInOutBack, easeOutBounce }

	// Key/value pairs into a Hashtable, keys kept as given.
	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		// An odd count silently drops the last key here, whereas iTween's Hash logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Args (keys in any case): "time" (default 1), "delay", "easetype", "islocal", "x"/"y"/"z", "position" (MoveTo),
	// "path" (Vector3[] waypoints, MoveTo), "color" + "namedcolorvalue" (ColorTo, default "_Color"),
	// "oncomplete" (message sent at the end to "oncompletetarget", else the target, with "oncompleteparams").
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ColorTo); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeScale); }

	// Ends every tween on the target where it stands.
	public static void Stop(GameObject target) {
		foreach (iTween tw in target.GetComponentsInChildren<iTween>(true))
			if (tw.gameObject == target) { tw.enabled = false; Destroy(tw); }
	}

	enum Kind { MoveTo, MoveAdd, ScaleTo, ColorTo, PunchScale, ShakePosition, ShakeScale }
	Kind kind;
	float time = 1f, delay, t;
	EaseType ease = EaseType.easeOutExpo;
	bool local, running;
	Vector3 axes, position, from, to;
	bool hasX, hasY, hasZ, hasPosition;
	Vector3[] path;
	Color color;
	string colorName = "_Color";
	Renderer[] renderers;
	Color[] fromColors;
	string onComplete;
	GameObject onCompleteTarget;
	object onCompleteParams;

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		if (target == null) return;
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		foreach (DictionaryEntry e in args) {
			object v = e.Value;
			// Keys not handled below are ignored here, although iTween honours them, for example
			// speed, looptype, onstart, onupdate and ignoretimescale.
			switch (e.Key.ToString().ToLowerInvariant()) {
			case "time": tw.time = Convert.ToSingle(v); break;
			case "delay": tw.delay = Convert.ToSingle(v); break;
			case "easetype": tw.ease = v is EaseType ? (EaseType)v : (EaseType)Enum.Parse(typeof(EaseType), v.ToString(), true); break;
			case "islocal": tw.local = (bool)v; break;
			case "x": tw.axes.x = Convert.ToSingle(v); tw.hasX = true; break;
			case "y": tw.axes.y = Convert.ToSingle(v); tw.hasY = true; break;
			case "z": tw.axes.z = Convert.ToSingle(v); tw.hasZ = true; break;
			case "position": tw.position = (Vector3)v; tw.hasPosition = true; break;
			case "path": tw.path = (Vector3[])v; break;
			case "color": tw.color = (Color)v; break;
			case "namedcolorvalue": tw.colorName = v.ToString(); break;
			case "oncomplete": tw.onComplete = (string)v; break;
			case "oncompletetarget": tw.onCompleteTarget = (GameObject)v; break;
			case "oncompleteparams": tw.onCompleteParams = v; break;
			}
		}
	}

	void Update() {
		float dt = Time.deltaTime;
		if (!running) {
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
			Begin();
		}
		t += dt;
		float p = time > 0f ? Mathf.Clamp01(t / time) : 1f;
		Apply(p);
		if (p < 1f) return;
		enabled = false;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete))
			(onCompleteTarget != null ? onCompleteTarget : gameObject).SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
	}

	Vector3 Pos { get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; } }

	// Start values are taken when the delay is over; a newer tween of the same property ends older ones.
	void Begin() {
		running = true;
		foreach (iTween tw in GetComponentsInChildren<iTween>(true))
			if (tw != this && tw.gameObject == gameObject && tw.running && Group(tw.kind) == Group(kind)) { tw.enabled = false; Destroy(tw); }
		switch (kind) {
		case Kind.MoveTo:
		case Kind.MoveAdd:
		case Kind.ShakePosition:
			from = Pos;
			if (path != null && path.Length > 0 && path[0] != from) {
				List<Vector3> pts = new List<Vector3>(path);
				pts.Insert(0, from);
				path = pts.ToArray();
			}
			to = kind == Kind.MoveAdd ? from + axes : Axes(hasPosition ? position : from);
			break;
		case Kind.ColorTo:
			renderers = GetComponentsInChildren<Renderer>(true);
			fromColors = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
				fromColors[i] = renderers[i].material != null ? renderers[i].material.GetColor(colorName) : color;
			break;
		default:
			from = transform.localScale;
			to = Axes(from);
			break;
		}
	}

	Vector3 Axes(Vector3 v) { return new Vector3(hasX ? axes.x : v.x, hasY ? axes.y : v.y, hasZ ? axes.z : v.z); }
	static int Group(Kind k) { return k == Kind.MoveTo || k == Kind.MoveAdd ? 0 : k == Kind.ScaleTo ? 1 : k == Kind.ColorTo ? 2 : 3 + (int)k; }

	void Apply(float p) {
		float e = Ease(ease, p);
		switch (kind) {
		case Kind.MoveTo:
		case Kind.MoveAdd:
			Pos = kind == Kind.MoveTo && path != null && path.Length > 0 ? AlongPath(e) : from + (to - from) * e;
			break;
		case Kind.ScaleTo:
			transform.localScale = from + (to - from) * e;
			break;
		case Kind.ColorTo:
			for (int i = 0; i < renderers.Length; i++)
				if (renderers[i] != null && renderers[i].material != null)
					renderers[i].material.SetColor(colorName, fromColors[i] + (color - fromColors[i]) * e);
			break;
		case Kind.PunchScale:
			// A decaying swing around the start scale, back on it at the end.
			float swing = p >= 1f ? 0f : (float)Math.Pow(2, -10 * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
			transform.localScale = from + axes * swing;
			break;
		default:
			// Random offsets up to the amount, shrinking to none at the end.
			Vector3 k = axes * (1f - p);
			Vector3 off = new Vector3(UnityEngine.Random.Range(-k.x, k.x), UnityEngine.Random.Range(-k.y, k.y), UnityEngine.Random.Range(-k.z, k.z));
			if (kind == Kind.ShakePosition) Pos = from + off; else transform.localScale = from + off;
			break;
		}
	}

	// The point at fraction f of the path's length.
	Vector3 AlongPath(float f) {
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += (path[i] - path[i - 1]).magnitude;
		float d = Mathf.Clamp01(f) * total;
		for (int i = 1; i < path.Length; i++) {
			float seg = (path[i] - path[i - 1]).magnitude;
			if (d <= seg && seg > 0f) return path[i - 1] + (path[i] - path[i - 1]) * (d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	static float Ease(EaseType type, float p) {
		const float s = 1.70158f;
		switch (type) {
		case EaseType.linear: return p;
		case EaseType.easeInCubic: return p * p * p;
		case EaseType.easeOutBack: p -= 1f; return p * p * ((s + 1f) * p + s) + 1f;
		case EaseType.easeInOutBack:
			float s2 = s * 1.525f;
			p *= 2f;
			if (p < 1f) return 0.5f * (p * p * ((s2 + 1f) * p - s2));
			p -= 2f;
			return 0.5f * (p * p * ((s2 + 1f) * p + s2) + 2f);
		case EaseType.easeOutBounce:
			if (p < 1f / 2.75f) return 7.5625f * p * p;
			if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
			if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
			p -= 2.625f / 2.75f;
			return 7.5625f * p * p + 0.984375f;
		default: return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
		}
	}
}
