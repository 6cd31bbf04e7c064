/*
 * Music on/off checkmark: only a stored "music" value of "0" shows it as off, and toggling turns
 * music on or off through MusicManagerScript.
 */
using System.Text;
using System;
using UnityEngine;

public class MusicChechmarkScript : AbstractAudioCheckmark {

    override public void EnableSprites() {

        string musicState = PlayerPrefs.GetString("music");

        SetSprites( (musicState.Equals("0")) ? false : true );
    }
    override public void ToggleSprites(bool value) {
        MusicManagerScript.instance.EnableMusic(value);
    }
}
