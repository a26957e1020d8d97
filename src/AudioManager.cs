/*
 * Keeps one persistent audio player that survives scene loads, holding a dedicated music source
 * plus a pool of sound-effect sources. Volumes are read from PlayerPrefs once at startup, written
 * back by SaveVolume, and applied by PlayAnAudioSource each time a source starts. Callers reach it
 * through the static instance and pick effects by SoundName_ENM, which maps to a clip that the
 * pool plays on its first idle source.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance = null;

    public AudioSource ausMusic;
	public AudioClip aucMap;
	public AudioClip aucGame;
	public AudioClip aucSplash;

	public AudioClip aucBeeFlyToDest;
	public AudioClip aucHitBoss;
	public AudioClip aucButton;
	public AudioClip aucButtonLight;
	public AudioClip aucBubbleButton;
	public AudioClip aucClose;
	public List<AudioSource> lstSound;


	public AudioClip aucGameTouchBee;
	public AudioClip aucGameMatchBee;
	public AudioClip[] aucCombo;

	public float musicVolume;
	public float soundVolume;

    /// <summary>
    /// Only the first instance survives: it is kept across scene loads and loads the saved volumes,
    /// while any later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {

            DontDestroyOnLoad(gameObject);
            instance = this;

			LoadSoundVolume ();

        }
        else
        {
            Destroy(gameObject);
        }
    }

	void LoadSoundVolume ()
	{
		// Missing keys fall back to full volume, 1.
		musicVolume = PlayerPrefs.GetFloat ("____musicVolume_", 1f);
		soundVolume = PlayerPrefs.GetFloat ("____soundVolume_", 1f);
	}

	public void SaveVolume (float musicVolume, float soundVolume)
	{
		this.musicVolume = musicVolume;
		this.soundVolume = soundVolume;
		PlayerPrefs.SetFloat ("____musicVolume_", musicVolume);
		PlayerPrefs.SetFloat ("____soundVolume_", soundVolume);
        // Music volume applies at once; pooled sound sources pick up soundVolume only when they
        // next play.
        ausMusic.volume = musicVolume;
	}

	public void PlayMapMusic () 
	{
		PlayMusic (aucMap);
	}

	public void PlayGameMusic () {
		PlayMusic (aucGame);
	}

	public void PlaySplashMusic () {
		PlayMusic (aucSplash);
	}

	public void PlayMusic (AudioClip au) {
		ausMusic.Stop ();
		ausMusic.clip = au;
		PlayAnAudioSource (ausMusic, true);
	}

	/// <summary>
	/// none plays nothing.
	/// </summary>
	public void PlaySound (SoundName_ENM sn) {
		// none and any value not listed here play nothing.
		switch (sn) {
		case SoundName_ENM.none: 
			break;
		case SoundName_ENM.gameTouchBee: 
			PlaySound (aucGameTouchBee);
			break;
		case SoundName_ENM.gameMatchBee: 
			PlaySound (aucGameMatchBee);
			break;
		case SoundName_ENM.beeFlyToDest: 
			PlaySound (aucBeeFlyToDest);
			break;
		case SoundName_ENM.hitBoss: 
			PlaySound (aucHitBoss);
			break;
		case SoundName_ENM.button: 
			PlaySound (aucButton);
			break;
		case SoundName_ENM.buttonLight: 
			PlaySound (aucButtonLight);
			break;
		case SoundName_ENM.bubbleButton: 
			PlaySound (aucBubbleButton);
			break;
		case SoundName_ENM.close: 
			PlaySound (aucClose);
			break;
		}
	}

	/// <summary>
	/// combo is 1-based: combo 3 plays aucCombo[2], so it must run from 1 to aucCombo.Length.
	/// </summary>
	public void PlaySoundCombo (int combo) {
		PlaySound (aucCombo [combo-1]);
	}

	void PlaySound (AudioClip ac) {
		AudioSource ause = null;
		for (int i = 0; i < lstSound.Count; i++) {
			if (lstSound [i].isPlaying == false) {
				ause = lstSound [i];
				break;
			}
		}

		// With every pooled source busy, the first one is cut off and reused, so lstSound must
		// hold at least one source.
		if (ause == null) {
			ause = lstSound [0];
		}

		ause.clip = ac;
		PlayAnAudioSource (ause, false);
	}

	public void PlayAnAudioSource (AudioSource au, bool isMusic)
	{
		if (au == null)
			return;
		if (isMusic) {
			au.volume = musicVolume;
		} else {
			au.volume = soundVolume;
		}
		au.Play ();
	}
}
