using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tween library. Create makes a new GameObject carrying a NightTween that, after the
/// delay, moves each property of the target from its value at that moment to the given one with
/// the ease, then runs the OnFinish callbacks and destroys its own GameObject. Destroying that
/// GameObject stops the tween; so does destroying the target (no callback runs then).
/// </summary>
public class NightTween : MonoBehaviour
{
	/// <summary>
	/// Robert Penner's easing equations. Linear is the default.
	/// </summary>
	public enum EaseType
	{
		Linear,
		QuadEaseOut,
		CubicEaseOut,
		CubicEaseInOut,
		QuintEaseIn,
		QuintEaseOut,
		SineEaseIn,
		SineEaseOut,
		SineEaseInOut,
		BackEaseIn,
		BackEaseOut,
		ElasticEaseIn,
		ElasticEaseOut,
		ElasticEaseInOut
	}

	// One tweened property: its component and its start and end values as up to four floats.
	private class Channel
	{
		public NTPropType type;
		public object endValue;
		public Component component;
		public float[] from;
		public float[] to;
	}

	private GameObject _target;
	private float _duration;
	private float _delay;
	private EaseType _ease;
	private List<NightTweenParams.PropertyValue> _properties = new List<NightTweenParams.PropertyValue>();
	private List<NightTweenParams.TweenCallback> _callbacks = new List<NightTweenParams.TweenCallback>();
	private List<Channel> _channels = new List<Channel>();

	private float _elapsed;
	private bool _started;
	private bool _finished;

	/// <summary>
	/// Starts a tween of target's properties lasting duration seconds (after the delay) and
	/// returns the new GameObject that runs it.
	/// </summary>
	public static GameObject Create(GameObject target, float duration, NightTweenParams p)
	{
		GameObject go = new GameObject("NightTween" + (target != null ? " " + target.name : string.Empty));
		NightTween tween = go.AddComponent<NightTween>();

		tween._target = target;
		tween._duration = duration;
		tween._delay = p.delay;
		tween._ease = p.easeType;
		tween._properties = new List<NightTweenParams.PropertyValue>();
		for (int i = 0; i < p.properties.Count; i++)
			tween._properties.Add(new NightTweenParams.PropertyValue(p.properties[i].type, p.properties[i].value));
		tween._callbacks = new List<NightTweenParams.TweenCallback>(p.onFinish);

		// Without a delay, the start values are the ones the target has now.
		if (tween._delay <= 0 && target != null)
			tween.Begin();

		return go;
	}

	void Update()
	{
		if (_finished)
			return;

		if (_target == null)
		{
			_finished = true;
			Destroy(gameObject);
			return;
		}

		_elapsed += Time.deltaTime;

		if (!_started)
		{
			if (_elapsed < _delay)
				return;

			_elapsed -= _delay;
			Begin();
		}

		if (_duration <= 0 || _elapsed >= _duration)
		{
			Complete();
		}
		else
		{
			float p = Evaluate(_ease, _elapsed / _duration);
			for (int i = 0; i < _channels.Count; i++)
				Apply(_channels[i], p);
		}
	}

	// Reads the start value of each property.
	private void Begin()
	{
		_started = true;
		_elapsed = 0;
		_channels.Clear();

		for (int i = 0; i < _properties.Count; i++)
		{
			Channel c = new Channel();
			c.type = _properties[i].type;
			c.endValue = _properties[i].value;
			c.component = FindComponent(c.type);

			if (c.component == null)
			{
				Debug.LogWarning("NightTween: " + _target.name + " has nothing to tween for " + c.type + ".");
				continue;
			}

			c.from = Read(c);
			c.to = ToFloats(c.endValue);

			if (c.type == NTPropType.transformEulerAngles)
			{
				// Angles turn the short way round.
				for (int k = 0; k < 3; k++)
					c.to[k] = c.from[k] + DeltaAngle(c.from[k], c.to[k]);
			}

			_channels.Add(c);
		}
	}

	private void Complete()
	{
		_finished = true;

		for (int i = 0; i < _channels.Count; i++)
			ApplyEnd(_channels[i]);

		Destroy(gameObject);

		for (int i = 0; i < _callbacks.Count; i++)
		{
			if (_callbacks[i] != null)
				_callbacks[i]();
		}
	}

	private Component FindComponent(NTPropType type)
	{
		switch (type)
		{
			case NTPropType.transformLocalScale:
			case NTPropType.transformLocalPosition:
			case NTPropType.transformEulerAngles:
				return _target.transform;

			case NTPropType.rectTransformAnchoredPosition:
			case NTPropType.rectTransformSizeDelta:
				RectTransform rt = _target.transform as RectTransform;
				if (rt == null)
					rt = _target.GetComponent<RectTransform>();
				return rt;

			case NTPropType.canvasGroupAlpha:
				return _target.GetComponent<CanvasGroup>();

			case NTPropType.spriteRendererColor:
				return _target.GetComponent<SpriteRenderer>();
		}
		return null;
	}

	private static float[] Read(Channel c)
	{
		switch (c.type)
		{
			case NTPropType.transformLocalScale:
				return FromVector3(((Transform)c.component).localScale);

			case NTPropType.transformLocalPosition:
				return FromVector3(((Transform)c.component).localPosition);

			case NTPropType.transformEulerAngles:
				return FromVector3(((Transform)c.component).eulerAngles);

			case NTPropType.rectTransformAnchoredPosition:
				return FromVector2(((RectTransform)c.component).anchoredPosition);

			case NTPropType.rectTransformSizeDelta:
				return FromVector2(((RectTransform)c.component).sizeDelta);

			case NTPropType.canvasGroupAlpha:
				return new float[] { ((CanvasGroup)c.component).alpha };

			case NTPropType.spriteRendererColor:
				Color col = ((SpriteRenderer)c.component).color;
				return new float[] { col.r, col.g, col.b, col.a };
		}
		return new float[0];
	}

	// The end value as floats, in the order Read gives the property's.
	private static float[] ToFloats(object value)
	{
		if (value is Vector3)
			return FromVector3((Vector3)value);
		if (value is Vector2)
			return FromVector2((Vector2)value);
		if (value is Color)
		{
			Color v = (Color)value;
			return new float[] { v.r, v.g, v.b, v.a };
		}
		return new float[] { (float)value };
	}

	private void Apply(Channel c, float p)
	{
		float[] v = new float[c.from.Length];
		for (int i = 0; i < v.Length; i++)
			v[i] = c.from[i] + (c.to[i] - c.from[i]) * p;
		Write(c, v);
	}

	// The end value as it was given (angles too, not the short way's end).
	private void ApplyEnd(Channel c)
	{
		Write(c, ToFloats(c.endValue));
	}

	private static void Write(Channel c, float[] v)
	{
		if (c.component == null)
			return;

		switch (c.type)
		{
			case NTPropType.transformLocalScale:
				((Transform)c.component).localScale = new Vector3(v[0], v[1], v[2]);
				break;

			case NTPropType.transformLocalPosition:
				((Transform)c.component).localPosition = new Vector3(v[0], v[1], v[2]);
				break;

			case NTPropType.transformEulerAngles:
				((Transform)c.component).eulerAngles = new Vector3(v[0], v[1], v[2]);
				break;

			case NTPropType.rectTransformAnchoredPosition:
				((RectTransform)c.component).anchoredPosition = new Vector2(v[0], v[1]);
				break;

			case NTPropType.rectTransformSizeDelta:
				((RectTransform)c.component).sizeDelta = new Vector2(v[0], v[1]);
				break;

			case NTPropType.canvasGroupAlpha:
				((CanvasGroup)c.component).alpha = v[0];
				break;

			case NTPropType.spriteRendererColor:
				((SpriteRenderer)c.component).color = new Color(v[0], v[1], v[2], v[3]);
				break;
		}
	}

	private static float[] FromVector3(Vector3 v)
	{
		return new float[] { v.x, v.y, v.z };
	}

	private static float[] FromVector2(Vector2 v)
	{
		return new float[] { v.x, v.y };
	}

	// The shortest signed turn from one angle to another, in -180..180.
	private static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return d;
	}

	/// <summary>
	/// The eased progress (0 at t = 0, 1 at t = 1; Back and Elastic go past both) at the linear
	/// progress t, after Robert Penner's equations.
	/// </summary>
	private static float Evaluate(EaseType ease, float t)
	{
		if (t <= 0)
			return 0;
		if (t >= 1)
			return 1;

		const float PI = 3.14159265358979f;
		const float BACK = 1.70158f;

		switch (ease)
		{
			case EaseType.QuadEaseOut:
				return -t * (t - 2);

			case EaseType.CubicEaseOut:
				t -= 1;
				return t * t * t + 1;

			case EaseType.CubicEaseInOut:
				t *= 2;
				if (t < 1)
					return 0.5f * t * t * t;
				t -= 2;
				return 0.5f * (t * t * t + 2);

			case EaseType.QuintEaseIn:
				return t * t * t * t * t;

			case EaseType.QuintEaseOut:
				t -= 1;
				return t * t * t * t * t + 1;

			case EaseType.SineEaseIn:
				return 1 - Mathf.Cos(t * (PI / 2));

			case EaseType.SineEaseOut:
				return Mathf.Sin(t * (PI / 2));

			case EaseType.SineEaseInOut:
				return -0.5f * (Mathf.Cos(PI * t) - 1);

			case EaseType.BackEaseIn:
				return t * t * ((BACK + 1) * t - BACK);

			case EaseType.BackEaseOut:
				t -= 1;
				return t * t * ((BACK + 1) * t + BACK) + 1;

			case EaseType.ElasticEaseIn:
			{
				float p = 0.3f;
				float s = p / 4;
				t -= 1;
				return -(Mathf.Pow(2, 10 * t) * Mathf.Sin((t - s) * (2 * PI) / p));
			}

			case EaseType.ElasticEaseOut:
			{
				float p = 0.3f;
				float s = p / 4;
				return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - s) * (2 * PI) / p) + 1;
			}

			case EaseType.ElasticEaseInOut:
			{
				float p = 0.3f * 1.5f;
				float s = p / 4;
				t = t * 2 - 1;
				if (t < 0)
					return -0.5f * (Mathf.Pow(2, 10 * t) * Mathf.Sin((t - s) * (2 * PI) / p));
				return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - s) * (2 * PI) / p) * 0.5f + 1;
			}
		}

		return t;
	}
}
