// Stand-in for the LeanTween tweening library: tweens ticked by a hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
	linear,
	easeOutCubic,
	easeInCubic,
	easeInOutCubic,
	easeInOutCirc
}

public class LTDescr {
	internal GameObject target;
	internal float time;
	internal float delay;
	internal float passed;
	internal bool begun;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action begin;
	internal Action<float> apply;
	internal Action onComplete;
	internal Action<Color> onUpdate;

	public LTDescr setEase (LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	public LTDescr setDelay (float delay) {
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete (Action onComplete) {
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnUpdate (Action<Color> onUpdate) {
		this.onUpdate = onUpdate;
		return this;
	}
}

public class LeanTween : MonoBehaviour {
	private static List<LTDescr> tweens = new List<LTDescr> ();
	private static LeanTween updater;

	public static void cancel (GameObject go) {
		tweens.RemoveAll (t => t.target == go);
	}

	public static LTDescr moveLocalX (GameObject go, float to, float time) {
		Transform tr = go.transform;
		float from = 0;
		return add (go, time, () => from = tr.localPosition.x, r => {
			Vector3 p = tr.localPosition;
			p.x = from + (to - from) * r;
			tr.localPosition = p;
		});
	}

	public static LTDescr moveLocalY (GameObject go, float to, float time) {
		Transform tr = go.transform;
		float from = 0;
		return add (go, time, () => from = tr.localPosition.y, r => {
			Vector3 p = tr.localPosition;
			p.y = from + (to - from) * r;
			tr.localPosition = p;
		});
	}

	public static LTDescr rotateAroundLocal (GameObject go, Vector3 axis, float add, float time) {
		Transform tr = go.transform;
		Vector3 from = tr.localEulerAngles;
		return LeanTween.add (go, time, () => from = tr.localEulerAngles, r => tr.localEulerAngles = from + axis * (add * r));
	}

	public static LTDescr value (GameObject go, Color from, Color to, float time) {
		LTDescr d = null;
		d = add (go, time, null, r => {
			if (d.onUpdate != null) {
				d.onUpdate (Color.Lerp (from, to, r));
			}
		});
		return d;
	}

	private static LTDescr add (GameObject go, float time, Action begin, Action<float> apply) {
		if (!updater) {
			updater = new GameObject ("~LeanTween").AddComponent<LeanTween> ();
		}
		LTDescr d = new LTDescr ();
		d.target = go;
		d.time = time;
		d.begin = begin;
		d.apply = apply;
		tweens.Add (d);
		return d;
	}

	// The start value is taken when the delay has passed.
	void Update () {
		foreach (LTDescr t in tweens.ToArray ()) {
			if (!tweens.Contains (t)) {
				continue;
			}
			if (!t.target) {
				tweens.Remove (t);
				continue;
			}
			t.passed += Time.deltaTime;
			if (t.passed < t.delay) {
				continue;
			}
			if (!t.begun) {
				t.begun = true;
				if (t.begin != null) {
					t.begin ();
				}
			}
			float ratio = t.time > 0 ? Math.Min (1, (t.passed - t.delay) / t.time) : 1;
			t.apply (ease (t.ease, ratio));
			if (ratio >= 1) {
				tweens.Remove (t);
				if (t.onComplete != null) {
					t.onComplete ();
				}
			}
		}
	}

	private static float ease (LeanTweenType type, float t) {
		switch (type) {
		case LeanTweenType.easeOutCubic:
			return 1 - (float)Math.Pow (1 - t, 3);
		case LeanTweenType.easeInCubic:
			return t * t * t;
		case LeanTweenType.easeInOutCubic:
			return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow (-2 * t + 2, 3) / 2;
		case LeanTweenType.easeInOutCirc:
			return t < 0.5f ? (1 - (float)Math.Sqrt (1 - 4 * t * t)) / 2 : ((float)Math.Sqrt (1 - Math.Pow (-2 * t + 2, 2)) + 1) / 2;
		default:
			return t;
		}
	}
}
