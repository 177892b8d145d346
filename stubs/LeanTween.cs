// A small working replacement for the LeanTween tween library, with only what src/ calls. Tweens run
// on the Unity stand-in's player loop, in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only eight easing types exist here. Their numeric values differ from LeanTween's, whose enum
/// starts with notUsed before linear.
/// </summary>
public enum LeanTweenType {
	linear,
	easeOutSine,
	easeInSine,
	easeInOutSine,
	easeOutBack,
	easeInBack,
	easeInOutCirc,
	easeOutBounce
}

public class LTDescr {
	internal GameObject target;
	internal float time;
	internal float[] from;
	internal float[] to;
	internal Func<float[]> get;
	internal Action<float[]> set;
	float delay;
	float passed;
	LeanTweenType ease;
	Action<float> onUpdate;
	Action<Color> onUpdateColor;
	Action<object> onComplete;

	public LTDescr setEase(LeanTweenType type){
		ease = type;
		return this;
	}

	public LTDescr setDelay(float delay){
		this.delay = delay;
		return this;
	}

	public LTDescr setFrom(Vector3 from){
		this.from = new float[] { from.x, from.y, from.z };
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate){
		this.onUpdate = onUpdate;
		return this;
	}

	public LTDescr setOnUpdateColor(Action<Color> onUpdateColor){
		this.onUpdateColor = onUpdateColor;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete){
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>
	/// One frame: after the delay the start value is taken (setFrom's, else the current one) and
	/// eased toward the target; the last frame lands on it. False once finished.
	/// </summary>
	internal bool Step(float deltaTime){
		if (delay > 1e-4f){
			delay -= deltaTime;
			return true;
		}
		if (from == null){
			from = get();
		}
		passed += deltaTime;
		float ratio = time > 0f ? Math.Min(passed / time, 1f) : 1f;
		float eased = ratio < 1f ? Ease(ratio) : 1f;
		float[] value = new float[to.Length];
		for (int i = 0; i < value.Length; i++){
			value[i] = from[i] + (to[i] - from[i]) * eased;
		}
		set?.Invoke(value);
		onUpdate?.Invoke(value[0]);
		onUpdateColor?.Invoke(new Color(value[0], value[1], value[2], value[3]));
		if (ratio < 1f){
			return true;
		}
		onComplete?.Invoke(this);
		return false;
	}

	// Penner's curves.
	float Ease(float t){
		const float back = 1.70158f;
		switch (ease){
			case LeanTweenType.easeOutSine:
				return MathF.Sin(t * MathF.PI / 2f);
			case LeanTweenType.easeInSine:
				return 1f - MathF.Cos(t * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return (1f - MathF.Cos(t * MathF.PI)) / 2f;
			case LeanTweenType.easeOutBack:
				return 1f + (back + 1f) * MathF.Pow(t - 1f, 3f) + back * MathF.Pow(t - 1f, 2f);
			case LeanTweenType.easeInBack:
				return (back + 1f) * t * t * t - back * t * t;
			case LeanTweenType.easeInOutCirc:
				return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - MathF.Pow(2f - 2f * t, 2f)) + 1f) / 2f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f){
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f){
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f){
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
		}
	}
}

public static class LeanTween {
	internal static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LTDescr Add(GameObject target, float time, float[] to, Func<float[]> get, Action<float[]> set){
		LTDescr tween = new LTDescr { target = target, time = time, to = to, get = get, set = set };
		tweens.Add(tween);
		return tween;
	}

	internal static void Update(){
		foreach (LTDescr tween in tweens.ToArray()){
			if (tweens.Contains(tween) && !tween.Step(Time.deltaTime)){
				tweens.Remove(tween);
			}
		}
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time){
		LTDescr tween = Add(gameObject, time, new float[] { to }, null, null);
		tween.from = new float[] { from };
		return tween;
	}

	public static LTDescr value(GameObject gameObject, Color from, Color to, float time){
		LTDescr tween = Add(gameObject, time, new float[] { to.r, to.g, to.b, to.a }, null, null);
		tween.from = new float[] { from.r, from.g, from.b, from.a };
		return tween;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time){
		Transform transform = gameObject.transform;
		return Add(gameObject, time, new float[] { to.x, to.y, to.z }, () => new float[] { transform.localScale.x, transform.localScale.y, transform.localScale.z }, (float[] v) => {
			transform.localScale = new Vector3(v[0], v[1], v[2]);
		});
	}

	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) => scale(rectTransform.gameObject, to, time);

	/// <summary>
	/// The alpha of the SpriteRenderer's colour on that object.
	/// </summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time){
		SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
		return Add(gameObject, time, new float[] { to }, () => new float[] { sprite.color.a }, (float[] v) => {
			sprite.color.a = v[0];
		});
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time){
		Transform transform = gameObject.transform;
		return Add(gameObject, time, new float[] { to }, () => new float[] { transform.localPosition.x }, (float[] v) => {
			transform.localPosition.x = v[0];
		});
	}

	public static void cancel(GameObject gameObject){
		tweens.RemoveAll(tween => tween.target == gameObject);
	}
}
