/*
 * Crossfades three background music sources (home, game and end) and applies a fading mute on top
 * of them. SetState gives the chosen source a target of `volume` and every other source a target
 * of 0, then starts any stopped source that has a clip. Each frame, Update moves each playing
 * source's level toward its target and stops the source once the level reaches 0. The audible
 * volume is that level times the fading mute multiplier. Awake assigns the clips, zeroes every
 * level and calls SetState(Home), so the home track fades in from silence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BGM : MonoBehaviourExtended
{
	public enum State
	{
		Off,
		Home,
		Game,
		End
	}

	/// <summary>
	/// Targets are written only by SetState, and Update eases the matching current levels toward
	/// them.
	/// </summary>
	private float targetHome, targetGame, targetEnd;
	 private float currentHomeVolume, currentGameVolume,  currentEndVolume;
	public AudioSource homeSource;
	public AudioSource gameSource;
	public AudioSource endSource;
	public AudioClip homeBgm;
	public AudioClip gameBgm;
	public AudioClip endBgm;
	[Range(0, 1)]
	public float volume = 0.7f;
	public float transitionTime = 0.8f;
	
	private float muteMult = 1f;
	
	private float currentMuteMult = 1f;
		
	public static BGM instance;

    public void SetMuteState(bool muted)
	{
		// This holds 0 or 1, and Update fades currentMuteMult toward it, so muting is gradual
		// rather than instant.
		muteMult = muted ? 0 : 1;
		
		PlayerPrefs.SetFloat("muteMult", muteMult);
        GameController.IS_MUTE=muted;
    }
	public bool getMuteState
	{
		// Reads the faded value, so this reports muted as soon as a fade-out starts and unmuted
		// only once a fade-in reaches exactly 1.
		get {return currentMuteMult == 1 ? false : true;}
	}
	
	public void SetState(State state)
	{
		if(state == State.Home)
		{
			targetHome = volume;
			targetGame = 0;
            targetEnd = 0;
		}
		else if(state == State.Game)
		{
			targetHome = 0;
			targetGame = volume;
			targetEnd=  0;
		}
		else if(state == State.End)
		{
			targetHome = 0;
			targetGame = 0;
			targetEnd = volume;
		}
		else
		{
			targetHome = 0;
			targetGame = 0;
			targetEnd  = 0;		
		}
		
		// Update stops a source when its level reaches 0, so each call restarts stopped sources
		// and lets Update fade them in or stop them again.
		if(!homeSource.isPlaying && homeSource.clip != null)
			homeSource.Play();
		
		if(!gameSource.isPlaying && gameSource.clip != null)
			gameSource.Play();
		
		if(!endSource.isPlaying && endSource.clip != null)
			endSource.Play();
	}
	
    protected void Awake()
    {
        instance = this;
		muteMult = 1;
		currentMuteMult = muteMult;

        homeSource.clip = homeBgm;
		gameSource.clip = gameBgm;
		endSource.clip = endBgm;

		homeSource.volume = 0;
		gameSource.volume = 0;
		endSource.volume =  0;

		currentHomeVolume = 0;
		currentGameVolume = 0;
		currentEndVolume = 0;

		SetState(State.Home);
    }
	
	void Update()
	{	
		if(currentMuteMult != muteMult)
		{
			// At 2 per second, a full mute or unmute takes 0.5 s.
			currentMuteMult = Mathf.MoveTowards(currentMuteMult, muteMult, Time.deltaTime * 2.0f);	
		}
		
		if(homeSource.isPlaying)
		{
			float value = currentHomeVolume;

			if(value != targetHome)
			{
				// The step is Time.deltaTime / transitionTime per frame, so with transitionTime
				// 0.8 and volume 0.7 a full fade-in takes 0.7 × 0.8 = 0.56 s.
				value = Mathf.MoveTowards(value, targetHome, Time.deltaTime / transitionTime);
				currentHomeVolume = value;
			}

			// Stopping at 0 takes the source out of this loop until SetState restarts it.
			if(value == 0)
				homeSource.Stop();
			
			homeSource.volume = currentHomeVolume * currentMuteMult;
		}

		if(gameSource.isPlaying)
		{
			float value = currentGameVolume;
			
			if(value != targetGame)
			{
				value = Mathf.MoveTowards(value, targetGame, Time.deltaTime / transitionTime);
            	currentGameVolume = value;
			}
			
			if(value == 0)
				gameSource.Stop();
			
			gameSource.volume = currentGameVolume * currentMuteMult;
		}


		if(endSource.isPlaying)
		{
			float value = currentEndVolume;
			
			if(value != targetEnd)
			{
				value = Mathf.MoveTowards(value, targetEnd, Time.deltaTime / transitionTime);
				currentEndVolume = value;
			}
			
			if(value == 0)
				endSource.Stop();
			
			endSource.volume = currentEndVolume * currentMuteMult;
		}
	}
}
