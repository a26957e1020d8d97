using UnityEngine;
/// <summary>
/// Settings popup of the map and of the match: the music and sound buttons turn their volume off or
/// back on through AudioManager, and their SpriteSwapper shows which.
/// </summary>
public class SettingPopupScr : PopupScr
{
	public SpriteSwapper musicSwapper;

	public SpriteSwapper soundSwapper;

	void Start()
	{
		// A button whose saved volume is 0 opens on its disabled sprite.
		if (AudioManager.instance.musicVolume == 0f)
		{
			musicSwapper.SwapSprite();
		}
		if (AudioManager.instance.soundVolume == 0f)
		{
			soundSwapper.SwapSprite();
		}
	}

	public void OnMusicClick()
	{
		AudioManager.instance.SaveVolume(AudioManager.instance.musicVolume == 0f ? 1f : 0f, AudioManager.instance.soundVolume);
		musicSwapper.SwapSprite();
	}

	public void OnSoundClick()
	{
		AudioManager.instance.SaveVolume(AudioManager.instance.musicVolume, AudioManager.instance.soundVolume == 0f ? 1f : 0f);
		soundSwapper.SwapSprite();
	}
}
