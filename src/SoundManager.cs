/*
 * Keeps a static registry of clips and the live Sound list, and plays sounds by clip name. Clips
 * are counted per owner and looked up by name. PlaySound resolves the name, including random
 * "[a;b]" groups, rejects a unique id already in Sound.uniques, and builds a Sound with its own
 * AudioSource on the shared container object. Update on the instance calls each Sound's Update
 * every frame and drops any entry that is null or returns false. Init creates the container on
 * first use, and the instance is kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(AudioListener))]
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The counts let several owners register one clip, and the clip stays registered until each of
	/// them has unregistered it.
	/// </summary>
	static Dictionary<AudioClip, int> clipsUseCount = new Dictionary<AudioClip, int>();
	/// <summary>
	/// The first clip registered under a name is the one looked up; later clips with that name are
	/// not added here.
	/// </summary>
	static Dictionary<string, AudioClip> clipsNames = new Dictionary<string, AudioClip>();
	
	static List<AudioClip> clips = new List<AudioClip>();
	public static List<Sound> sounds = new List<Sound>();
	private static SoundManager _instance;
	private static GameObject _instanceGameObject;
	
	public AudioClip[] defaultClips = new AudioClip[0];
	
	public static SoundManager instance
	{
		get {return _instance;}
		private set {_instance = value;}
	}
	
	public static GameObject instanceGameObject
	{
		get {return _instanceGameObject;}
		private set {_instanceGameObject = value;}
	}
	
	public static Sound PlaySound(string soundName, bool play = true, float volume = 1, int unique = -1, Action<Sound> callback = null)
	{
		return PlaySound(soundName, play, false, volume, unique, false, callback);
	}
	
	public static Sound PlaySound(string soundName, bool play, bool loop, float volume = 1, int unique = -1, bool interrupts = false, Action<Sound> callback = null)
	{
		Init();
		
		// "Hit[1;2;3]" splits into "Hit" and "1;2;3]" and resolves to "Hit" plus one choice, for
		// example "Hit2". Any text after ']' is appended as well.
		if(soundName.Contains("["))
		{
			string[] parts = soundName.Split('[');
			soundName = string.Empty;
			for(int i = 0; i < parts.Length; i++)
			{
				if(parts[i].Contains("]"))
				{
					string[] groupParts = parts[i].Split(']');
					string[] choices = groupParts[0].Split(';');
					// The integer Random.Range excludes its upper bound, so each choice index is
					// reachable.
					soundName += choices[UnityEngine.Random.Range(0, choices.Length)].Trim(' ');
					if(groupParts.Length == 2)
						soundName += groupParts[1];
				}
				else
				{
					soundName += parts[i];
				}
			}
		}
		
		if(!clipsNames.ContainsKey(soundName))
		{
			Debug.LogWarning("Missing sound \"" + soundName + "\".");
			return null;
		}
		
		AudioClip clip = clipsNames[soundName];
		if(clip == null)
		{
			Debug.LogWarning("Missing sound \"" + soundName + "\".");
			return null;
		}
		
		// The id is reserved here, and another PlaySound with the same id returns null while the
		// id stays in that set.
		if(unique != -1)
		{
			if(Sound.uniques.Contains(unique))
			{
				return null;
			}
			else
			{
				Sound.uniques.Add(unique);
			}
		}
		
		Sound sound = new Sound(clip);
		if(!sounds.Contains(sound))
			sounds.Add(sound);
		
		if(sound.source == null)
		{
			// Each sound gets its own AudioSource on the container object, which Init above
			// guarantees exists.
			AudioSource source = instanceGameObject.AddComponent<AudioSource>();
			source.clip = sound.clip;
			sound.source = source;
		}
		
		sound.unique = unique;
		sound.loop = loop;
		sound.interrupts = interrupts;
		sound.callback = callback;
		sound.playing = play;
		sound.volume = volume;
		
		return sound;
	}
	
	public static void StopSound(string soundName, int uniqueId = -1)
	{
		// The count is read once, so only the sounds present at the start are visited. An id of -1
		// finishes every sound with that name.
		for (int i = SoundManager.sounds.Count, j = 0; j < i; j++)
		{
			if (SoundManager.sounds[j].name == soundName)
			{
				if (uniqueId == -1 || SoundManager.sounds[j].unique == uniqueId)
				{
					SoundManager.sounds[j].Finish();
				}
			}
		}
	}
	
	public static void SetVolume(string soundName, float volume, int uniqueId = -1)
	{
		for (int i = SoundManager.sounds.Count, j = 0; j < i; j++)
		{
			if (SoundManager.sounds[j].name == soundName)
			{
				if (uniqueId == -1 || SoundManager.sounds[j].unique == uniqueId)
				{
					SoundManager.sounds[j].volume = volume;
				}
			}
		}
	}
	
	/// <summary>
	/// Registering again only raises the count; the name lookup is left alone if the name is
	/// already taken.
	/// </summary>
	public static void RegisterClip(AudioClip clip)
	{
		if(clips.Contains(clip))
		{
			clipsUseCount[clip]++;
		}
		else
		{
			clips.Add(clip);
			clipsUseCount.Add(clip, 1);
		}
		
		if(!clipsNames.ContainsKey(clip.name))
			clipsNames.Add(clip.name, clip);
	}
	
	public static void UnregisterClip(AudioClip clip)
	{
		if(clips.Contains(clip))
		{
			clipsUseCount[clip]--;
			// At zero the clip leaves every map, and its name stops resolving in PlaySound.
			if(clipsUseCount[clip] <= 0)
			{
				clips.Remove(clip);
				clipsUseCount.Remove(clip);
				
				if(clipsNames.ContainsKey(clip.name))
					clipsNames.Remove(clip.name);
			}
		}
	}
	
	private void Awake()
	{				
		// Only the first SoundManager becomes the instance, but any later one still registers its
		// defaultClips into the shared static maps.
		if(instance == null)
		{
			instanceGameObject = this.gameObject;
			instance = this;
			
			if (instanceGameObject.GetComponent<AudioListener>() == null)
			{
				instanceGameObject.AddComponent<AudioListener>();
			}
			
			DontDestroyOnLoad(instanceGameObject);
		}

		for(int i = 0; i < defaultClips.Length; i++)
		{
			if(defaultClips[i] != null)
			{
				RegisterClip(defaultClips[i]);
			}
		}
	}
	
	public static void Init()
	{
		if (SoundManager.instance == null)
		{
			instanceGameObject = new GameObject("SoundContainer");
			
			instance = instanceGameObject.AddComponent<SoundManager>();
			
			instanceGameObject.AddComponent<AudioListener>();
			
			DontDestroyOnLoad(instanceGameObject);
		}
	}
	
	private void Update()
	{
		// After RemoveAt, both i and j step back, so the element that shifted into slot j is
		// checked next. Removing at j = 2 re-checks index 2.
		for (int i = sounds.Count, j = 0; j < i; j++)
		{
			if (sounds[j] == null)
			{
				sounds.RemoveAt(j);
				i--;
				j--;
			}
			else
			{
				if(!sounds[j].Update())
				{
					sounds.RemoveAt(j);
					i--;
					j--;
				}
			}
		}
	}
}
