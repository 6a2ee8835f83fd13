/*
 * Sets its audio source volume from the saved music or sound-effect level scaled by Mix whenever
 * it is enabled or unpaused, and mutes it on Pause; TitleScreenController reaches SetSoundVolume
 * by BroadcastMessage after changing the saved levels.
 */
using UnityEngine;

public class SoundVolume : MonoBehaviour {
	public AudioSource AudioComp;
		
	public float Mix = 1.0f;
	
	public AudioType Mode = AudioType.Music;
	
	// Use this for initialization
	void OnEnable () {
		SetSoundVolume();	
	}
	
	void Pause()
	{
		switch(Mode)
		{
		case AudioType.Music:
			AudioComp.volume = 0;
			break;
		case AudioType.SFX:
			AudioComp.volume = 0;
			break;
		}
	}
	
	void UnPause()
	{
		SetSoundVolume();
	}
	
	void SetSoundVolume()
	{
		// Missing keys are seeded at full volume, so on a first run Mix 0.5 gives volume 0.5.
		if(!PlayerPrefs.HasKey("MusicVolume"))
		{
			PlayerPrefs.SetFloat("MusicVolume", 1.0f);
		}
		if(!PlayerPrefs.HasKey("SoundVolume"))
		{
			PlayerPrefs.SetFloat("SoundVolume", 1.0f);
		}
		
		switch(Mode)
		{
			case AudioType.Music:
				AudioComp.volume = PlayerPrefs.GetFloat("MusicVolume") * Mix;
				break;
			case AudioType.SFX:
				AudioComp.volume = PlayerPrefs.GetFloat("SoundVolume") * Mix;
				break;
		}
	}
}
