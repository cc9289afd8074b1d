using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A sound SoundManager keeps while it plays: the clip, the AudioSource that plays it on the
/// SoundManager's object and its options. SoundManager calls Update each frame and drops the sound
/// once Update returns false.
/// </summary>
public class Sound
{
	/// <summary>
	/// Unique ids of the sounds not finished yet. SoundManager adds an id when it starts a unique
	/// sound; the sound frees it when it finishes.
	/// </summary>
	public static HashSet<int> uniques = new HashSet<int>();

	public AudioClip clip;
	public AudioSource source;

	/// <summary>
	/// The clip's name, the name the sound is played and stopped by.
	/// </summary>
	public string name;

	/// <summary>
	/// The unique id, or -1.
	/// </summary>
	public int unique = -1;

	/// <summary>
	/// When it starts, a sound that interrupts stops the other playing sounds of its name.
	/// </summary>
	public bool interrupts;

	/// <summary>
	/// Runs once, when the sound finishes.
	/// </summary>
	public Action<Sound> callback;

	private bool _loop;
	private float _volume = 1;
	private bool _playing;
	private bool _started;
	private bool _finished;

	public Sound(AudioClip clip)
	{
		this.clip = clip;
		this.name = clip != null ? clip.name : string.Empty;
	}

	public bool loop
	{
		get { return _loop; }
		set
		{
			_loop = value;
			if (source != null)
				source.loop = value;
		}
	}

	/// <summary>
	/// Applies at once to a playing sound.
	/// </summary>
	public float volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (source != null)
				source.volume = value;
		}
	}

	/// <summary>
	/// Setting true starts the clip on the source (from its beginning when it was not playing);
	/// setting false stops it without finishing the sound.
	/// </summary>
	public bool playing
	{
		get { return _playing; }
		set
		{
			if (_finished)
				return;

			if (value && !_playing)
			{
				_playing = true;
				Play();
			}
			else if (!value && _playing)
			{
				_playing = false;
				if (source != null)
					source.Stop();
			}
		}
	}

	private void Play()
	{
		if (interrupts)
		{
			for (int i = 0; i < SoundManager.sounds.Count; i++)
			{
				Sound other = SoundManager.sounds[i];
				if (other != null && other != this && other.name == name && other.playing)
					other.Finish();
			}
		}

		if (source == null)
			return;

		if (source.clip != clip)
			source.clip = clip;
		source.loop = _loop;
		source.volume = _volume;
		source.Play();
		_started = true;
	}

	/// <summary>
	/// Called each frame by SoundManager. Returns false once the sound has finished: a
	/// non-looping sound whose source has stopped, a sound whose source is gone, or after Finish.
	/// </summary>
	public bool Update()
	{
		if (_finished)
			return false;

		if (source == null)
		{
			// The source was destroyed along with its object.
			Finish();
			return false;
		}

		if (_playing)
		{
			if (source.loop != _loop)
				source.loop = _loop;
			if (source.volume != _volume)
				source.volume = _volume;

			if (_started && !_loop && !source.isPlaying)
			{
				Finish();
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Stops the sound for good: its source is stopped and removed, its unique id is freed and
	/// the callback runs. Only the first call does anything.
	/// </summary>
	public void Finish()
	{
		if (_finished)
			return;

		_finished = true;
		_playing = false;

		if (source != null)
		{
			source.Stop();
			UnityEngine.Object.Destroy(source);
		}

		if (unique != -1)
			uniques.Remove(unique);

		if (callback != null)
		{
			Action<Sound> cb = callback;
			callback = null;
			cb(this);
		}
	}
}
