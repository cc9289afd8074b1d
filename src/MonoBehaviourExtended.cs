/*
 * Gives components a string-driven front end to SoundManager. Each method takes text like "Name,
 * loop, volume(0.5), unique(x)" and removes spaces around commas. It cuts the name before the
 * first comma, then strips the remaining spaces and searches for the markers in
 * specialSoundParams. CreateSound passes name, loop, interrupt, volume and unique id to
 * SoundManager.PlaySound. StopSound and SetVolume parse the same unique id, so they reach the
 * sound started with matching options. Text without a comma is passed on as a bare name.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;

public class MonoBehaviourExtended : MonoBehaviour
{
	/// <summary>
	/// Markers are read by index (0 loop, 1 interrupt, 2 unique, 3 volume), and each starts with a
	/// comma so it only matches an option after the name.
	/// </summary>
	private string[] specialSoundParams = {",loop", ",int", ",unique(", ",volume("};
	
    public Sound CreateSound(string parameters)
    {
		int comma = parameters.IndexOf(',');
		
        if (comma >= 0)
        {
			// Repeated until gone, so "Coin ,  loop" becomes "Coin,loop". The name is cut before
			// the later space removal, so spaces inside it are kept.
			while(parameters.Contains(", "))
				parameters = parameters.Replace(", ", ",");
			
			while(parameters.Contains(" ,"))
				parameters = parameters.Replace(" ,", ",");

			string name = parameters.Substring(0, parameters.IndexOf(','));
			parameters = parameters.Replace(" ", string.Empty);
			
			bool loop = parameters.Contains(specialSoundParams[0]);
			
			bool interrupts = parameters.Contains(specialSoundParams[1]);

			int unique = -1;
			
			// The text inside "unique(...)" is hashed to a non-negative id. An empty "unique()"
			// hashes the sound name instead, and a missing ")" leaves the id at -1.
			int uniqueStart = parameters.IndexOf(specialSoundParams[2]);
			if(uniqueStart > 0)
			{
				uniqueStart += specialSoundParams[2].Length;
				string uniqueString = parameters.Substring(uniqueStart);
				uniqueStart = uniqueString.IndexOf(")");
				if(uniqueStart > 0)
				{
					uniqueString = uniqueString.Substring(0, uniqueStart);
					unique = Mathf.Abs(uniqueString.GetHashCode());
				}
				else if(uniqueStart == 0)
				{
					unique = Mathf.Abs(name.GetHashCode());
				}
			}
			
			float volume = 1;
			// "volume(x)" is parsed with the invariant culture, so "0.5" reads the same in every
			// locale. "a~b" picks a random value between a and b. Unparseable text gives 1, and
			// the result is clamped, so "volume(1.5)" becomes 1.
			int volumeStart = parameters.IndexOf(specialSoundParams[3]);
			if(volumeStart > 0)
			{
				volumeStart += specialSoundParams[3].Length;
				string volumeString = parameters.Substring(volumeStart);
				volumeStart = volumeString.IndexOf(")");
				if(volumeStart > 0)
				{
					volumeString = volumeString.Substring(0, volumeStart);
					if(!volumeString.Contains("~"))
					{
						if(!float.TryParse(volumeString, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
							volume = 1;
					}
					else
					{
						float min = 0;
						float max = 0;

						// For "0.2~0.6" both halves parse and the volume is random in that range.
						// A trailing "0.2~" leaves an empty second half, which fails to parse and
						// falls back to 1.
						if(float.TryParse(volumeString.Split('~')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out min) && float.TryParse(volumeString.Split('~')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
							volume = UnityEngine.Random.Range(min, max);
						else
							volume = 1;
					}
					volume = Mathf.Clamp01(volume);
				}
			}
			
			return SoundManager.PlaySound(name, true, loop, volume, unique, interrupts);
        }
        else
        {
            // A bare name plays once at full volume, with no unique id and no loop.
            return SoundManager.PlaySound(parameters, true);
        }
    }

	/// <summary>
	/// With no unique option the id stays -1, and SoundManager.StopSound then matches every sound
	/// of that name.
	/// </summary>
	public void StopSound(string parameters)
	{
		int comma = parameters.IndexOf(',');
		
		if (comma >= 0)
		{
			while(parameters.Contains(", "))
				parameters = parameters.Replace(", ", ",");
			
			while(parameters.Contains(" ,"))
				parameters = parameters.Replace(" ,", ",");
			
			string name = parameters.Substring(0, parameters.IndexOf(','));
			parameters = parameters.Replace(" ", string.Empty);
			
			int unique = -1;
			
			int uniqueStart = parameters.IndexOf(specialSoundParams[2]);
			if(uniqueStart > 0)
			{
				uniqueStart += specialSoundParams[2].Length;
				string uniqueString = parameters.Substring(uniqueStart);
				uniqueStart = uniqueString.IndexOf(")");
				if(uniqueStart > 0)
				{
					uniqueString = uniqueString.Substring(0, uniqueStart);
					unique = Mathf.Abs(uniqueString.GetHashCode());
				}
				else if(uniqueStart == 0)
				{
					unique = Mathf.Abs(name.GetHashCode());
				}
			}
			
			SoundManager.StopSound(name, unique);
		}
		else
		{
			SoundManager.StopSound(parameters);
		}
	}
	
	/// <summary>
	/// A string without a comma changes nothing here, and a missing volume option sets the volume
	/// to 1.
	/// </summary>
	public void SetVolume(string parameters)
	{
		int comma = parameters.IndexOf(',');
		
		if (comma >= 0)
		{
			while(parameters.Contains(", "))
				parameters = parameters.Replace(", ", ",");
			
			while(parameters.Contains(" ,"))
				parameters = parameters.Replace(" ,", ",");
			
			string name = parameters.Substring(0, parameters.IndexOf(','));
			parameters = parameters.Replace(" ", string.Empty);
			
			int unique = -1;
			
			int uniqueStart = parameters.IndexOf(specialSoundParams[2]);
			if(uniqueStart > 0)
			{
				uniqueStart += specialSoundParams[2].Length;
				string uniqueString = parameters.Substring(uniqueStart);
				uniqueStart = uniqueString.IndexOf(")");
				if(uniqueStart > 0)
				{
					uniqueString = uniqueString.Substring(0, uniqueStart);
					unique = Mathf.Abs(uniqueString.GetHashCode());
				}
				else if(uniqueStart == 0)
				{
					unique = Mathf.Abs(name.GetHashCode());
				}
			}
			
			float volume = 1;
			int volumeStart = parameters.IndexOf(specialSoundParams[3]);
			if(volumeStart > 0)
			{
				volumeStart += specialSoundParams[3].Length;
				string volumeString = parameters.Substring(volumeStart);
				volumeStart = volumeString.IndexOf(")");
				if(volumeStart > 0)
				{
					volumeString = volumeString.Substring(0, volumeStart);
					if(!volumeString.Contains("~"))
					{
						if(!float.TryParse(volumeString, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
							volume = 1;
					}
					else
					{
						float min = 0;
						float max = 0;
						
						if(float.TryParse(volumeString.Split('~')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out min) && float.TryParse(volumeString.Split('~')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
							volume = UnityEngine.Random.Range(min, max);
						else
							volume = 1;
					}
					volume = Mathf.Clamp01(volume);
				}
			}
			
			SoundManager.SetVolume(name, volume, unique);
		}
	}
}
