/*
 * Plays music and sound effects through two AudioSource components on one object: index 0 carries
 * one-shot and looping effects, index 1 carries the menu or in-game music loop. Awake publishes
 * the instance for the static Instance getter and Start gathers the sources, so play calls before
 * Start find no array. Sound and music flags and volumes persist in PlayerPrefs, and the play
 * methods take their volume from AudioVolume rather than from the volume argument they receive.
 * Setting IsMusic starts or stops the menu loop at once.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    
    static AudioManager audioManager;
    /// <summary>
    /// Order follows GetComponents, so the object needs at least two AudioSource components.
    /// </summary>
    AudioSource[] audioSource;
	public AudioClip inGameLoop;
	public AudioClip menuLoop;
	public AudioClip[] clips;
    
    void Awake()
    {
        audioManager = this;
    }

   void Start()
   {
		audioSource = GetComponents<AudioSource>();
		 StartMenuMusicLoop(IsMusic);
   }

	public void StartMenuMusicLoop(bool isMusic,float vol=1f)
	{
		// The vol argument is overwritten, so every caller gets the stored AudioVolume, 1 if never
		// set.
		vol = AudioVolume;
		audioSource[1].volume = vol;
		if(isMusic == true)
		{			
			audioSource[1].loop = true;
			audioSource[1].clip = menuLoop;
			audioSource[1].Play();
		}
		else
		{
			audioSource[1].Stop();
			// Clearing the clip leaves the music source empty until a loop is started again.
			audioSource[1].clip = null;
		}
	}//

	public void StartInGameLoop(bool isMusic,float vol = 1f)
	{
		vol = AudioVolume;
		audioSource[1].volume = vol;
		if(isMusic == true)
		{
			audioSource[1].loop = true;
			audioSource[1].clip = inGameLoop;
			audioSource[1].Play();
		}
		else
		{
			audioSource[1].Stop();
			audioSource[1].clip = null;
		}
	}//

	public void PauseInGameMusicLoop()
	{
		audioSource[1].Pause();
	}//

	public void UnpauseInGameMusicLoop()
	{
		audioSource[1].UnPause();
	}//

	public void StopAudio()
	{
		audioSource[0].Stop();
		audioSource[0].clip = null;
	}//

	/// <summary>
	/// Plyas the audio clip
	/// </summary>
	/// <param name="audioClipName">Audio clip name.</param>
	public void PlayAudioClip(string audioClipName, float volume = 1)
	{
		volume = AudioVolume;
		audioSource[0].loop = false;
		// Clips are matched by asset name; the first match plays, an unknown name plays nothing,
		// and with sound off nothing plays though loop was already set false.
		if(IsSound)	
		for(int i = 0; i < clips.Length; i++)
		{		
			if(clips[i].name == audioClipName)
			{
				audioSource[0].PlayOneShot(clips[i] , volume);
				break;
			}
		}//for

	}//

	
	/// <summary>
	/// Plays the audio clip in loop.
	/// </summary>
	/// <param name="audioClipName">Audio clip name.</param>
	/// <param name="volume">Volume.</param>
	public void PlayAudioClipInLoop(string audioClipName, float volume = 1)
	{
		volume = AudioVolume;
		// Unlike PlayAudioClip, this replaces the clip on source 0 and repeats it until StopAudio.
		audioSource[0].loop = true;
		if(IsSound)
		for(int i = 0; i < clips.Length; i++)
		{		
			if(clips[i].name == audioClipName)
			{
				audioSource[0].clip = clips[i];
				audioSource[0].volume = volume;				
				audioSource[0].Play();
				break;
			}
		}//for
	}//

	// it save the sound on/off
	public bool IsSound
	{
		set
		{			
			if(value == true)
				PlayerPrefs.SetInt("isSound", 1);
			else
				PlayerPrefs.SetInt("isSound", 0);
		}
		get
		{
			// A missing key is written as 1 first, so sound defaults to on.
			if(PlayerPrefs.HasKey("isSound") == false)
				PlayerPrefs.SetInt("isSound" , 1 );
			
			if(PlayerPrefs.GetInt("isSound") == 0)
				return false;	
			else
				return true;
			
		}
	}//

	// it save the Music on/off
	public bool IsMusic
	{
		set
		{			
			if(value == true)
				PlayerPrefs.SetInt("isMusic", 1);
			else
				PlayerPrefs.SetInt("isMusic", 0);

			// Applies the flag at once by starting or stopping the menu loop, not the in-game
			// loop.
			StartMenuMusicLoop (value  ,1f);
		}
		get
		{
			if(PlayerPrefs.HasKey("isMusic") == false)
				PlayerPrefs.SetInt("isMusic" , 1 );
			
			if(PlayerPrefs.GetInt("isMusic") == 0)
				return false;	
			else
				return true;
			
		}
	}//

	/// <summary>
	/// store sound value
	/// </summary>
	/// <value>The sound volume.</value>
	public float SoundVolume
	{
		set
		{			
			PlayerPrefs.SetFloat("soundVolume",value);
			// PlayAudioClipInLoop later resets source 0 volume to AudioVolume, not to this value.
			audioSource[0].volume = value;
			
		}
		get
		{
			if(PlayerPrefs.HasKey("soundVolume") == false)
				PlayerPrefs.SetFloat("soundVolume",1f);
			
			return PlayerPrefs.GetFloat("soundVolume");
		}
	}//

	/// <summary>
	/// store music audio value
	/// </summary>
	/// <value>The music volume.</value>
	public float MusicVolume
	{
		set
		{			
			PlayerPrefs.SetFloat("musicVolume", value);
			audioSource[1].volume = value;
			
		}
		get
		{
			if(PlayerPrefs.HasKey("musicVolume") == false)
				PlayerPrefs.SetFloat("musicVolume", 1f);
						
			return PlayerPrefs.GetFloat("musicVolume");
		}
	}//

	public AudioSource AudioSource
	{
		get
		{
			return audioSource[0];
		}
	}//

	public AudioSource MusicSource
	{
		get
		{
			return audioSource[1];
		}
	}//

	public float AudioVolume
	{
		set
		{	PlayerPrefs.SetFloat("audio_volume" , value);  }
		// The default of 1 is returned without being stored, unlike the other getters.
		get
		{ return PlayerPrefs.GetFloat("audio_volume" , 1f);  }
	}


    /// <summary>
    /// Null until Awake has run on the scene's AudioManager.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            return audioManager;
        }
    }
}//
