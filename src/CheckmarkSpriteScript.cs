using UnityEngine;

public class CheckmarkSpriteScript : MonoBehaviour
{
	[Header("Sprite")]
	public GameObject spriteOn;
	public GameObject spriteOff;

	/// <summary>
	/// Flips both sprites and returns true when the on sprite ends up visible; this relies on
	/// exactly one of the two being active beforehand.
	/// </summary>
	public virtual bool Toggle()
	{
		// activeInHierarchy also reads false when a parent is inactive, so toggling under an
		// inactive parent can turn both sprites on.
		spriteOn.SetActive(!spriteOn.activeInHierarchy);
		spriteOff.SetActive(!spriteOff.activeInHierarchy);
		
		return spriteOn.activeInHierarchy;
	}
}
