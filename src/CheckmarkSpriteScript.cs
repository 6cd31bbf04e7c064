using UnityEngine;

public class CheckmarkSpriteScript : MonoBehaviour
{
	[Header("Sprite")]
	public GameObject spriteOn;
	public GameObject spriteOff;

	/// <summary>
	/// Flips both sprites and returns true when the on sprite ends up switched on; this relies on
	/// exactly one of the two being active beforehand.
	/// </summary>
	public virtual bool Toggle()
	{
		spriteOn.SetActive(!spriteOn.activeSelf);
		spriteOff.SetActive(!spriteOff.activeSelf);
		
		return spriteOn.activeSelf;
	}
}
