using UnityEngine;

public class SoundChechmarkScript : AbstractAudioCheckmark
{
	public override void EnableSprites()
	{
		string store_is_sound = PlayerPrefs.GetString("sound");		
		// Only a stored "0" turns the sprites off; a missing key or any other stored value shows
		// sound as on.
		SetSprites(store_is_sound.Equals("0") ? false : true);	
	}
	
	public override void ToggleSprites(bool value)
	{
		MusicManagerScript.instance.EnableSound(value);
	}	
}
