using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a NightTween does: the end value of each property, the ease, the delay before it starts
/// and the callbacks run when it ends. Every setter returns the same object, so calls chain:
/// NightTweenParams.New.Delay(1f).Property(NTPropType.transformLocalScale, Vector3.one).
/// </summary>
public class NightTweenParams
{
	public delegate void TweenCallback();

	/// <summary>
	/// One property and its end value (a Vector3, Vector2, float or Color).
	/// </summary>
	public class PropertyValue
	{
		public NTPropType type;
		public object value;

		public PropertyValue(NTPropType type, object value)
		{
			this.type = type;
			this.value = value;
		}
	}

	public List<PropertyValue> properties = new List<PropertyValue>();
	public NightTween.EaseType easeType = NightTween.EaseType.Linear;
	public float delay = 0;
	public List<TweenCallback> onFinish = new List<TweenCallback>();

	public NightTweenParams()
	{
	}

	public static NightTweenParams New
	{
		get { return new NightTweenParams(); }
	}

	public NightTweenParams Property(NTPropType type, Vector3 value)
	{
		return SetProperty(type, value);
	}

	public NightTweenParams Property(NTPropType type, Vector2 value)
	{
		return SetProperty(type, value);
	}

	public NightTweenParams Property(NTPropType type, float value)
	{
		return SetProperty(type, value);
	}

	public NightTweenParams Property(NTPropType type, Color value)
	{
		return SetProperty(type, value);
	}

	// A property given twice keeps the last value.
	private NightTweenParams SetProperty(NTPropType type, object value)
	{
		for (int i = 0; i < properties.Count; i++)
		{
			if (properties[i].type == type)
			{
				properties[i].value = value;
				return this;
			}
		}
		properties.Add(new PropertyValue(type, value));
		return this;
	}

	public NightTweenParams Ease(NightTween.EaseType ease)
	{
		easeType = ease;
		return this;
	}

	/// <summary>
	/// Seconds to wait before the tween starts moving.
	/// </summary>
	public NightTweenParams Delay(float seconds)
	{
		delay = seconds;
		return this;
	}

	/// <summary>
	/// Adds a callback run when the tween ends; each added callback runs once.
	/// </summary>
	public NightTweenParams OnFinish(TweenCallback callback)
	{
		if (callback != null)
			onFinish.Add(callback);
		return this;
	}
}
