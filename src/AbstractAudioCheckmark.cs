/*
 * Base for audio on/off checkmarks. OnEnable asks the subclass to load its saved state into the
 * sprites, and Toggle stores the base toggle's result in currentState and passes it to
 * ToggleSprites.
 */
using UnityEngine;

public abstract class AbstractAudioCheckmark : CheckmarkSpriteScript {



	[Header("Initial State")]
	public bool initialState = false;

	public bool currentState = false;
	public abstract void EnableSprites();

	public abstract void ToggleSprites(bool value);
	void OnEnable(){
		EnableSprites();
	}

	public void DoToggle(){
		Toggle();
	}

	public override bool Toggle(){
		currentState = base.Toggle();
		ToggleSprites(currentState);
		return currentState;
	}


	/// <summary>
	/// Sets currentState and shows exactly one of spriteOn and spriteOff.
	/// </summary>
	public void SetSprites(bool state){
		currentState = state;
		spriteOn.SetActive(state);
		spriteOff.SetActive(!state);
	}
}
