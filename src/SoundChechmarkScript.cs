/*
 * Sound checkmark: sprites show off only when the "sound" pref is exactly "0", so a missing pref
 * shows on; toggles forward the value to MusicManagerScript.
 */
using UnityEngine;

public class SoundChechmarkScript : AbstractAudioCheckmark
{
	public override void EnableSprites()
	{
		string soundState = PlayerPrefs.GetString("sound");		
		SetSprites(soundState.Equals("0") ? false : true);	
	}
	
	public override void ToggleSprites(bool value)
	{
		MusicManagerScript.instance.EnableSound(value);
	}	
}
