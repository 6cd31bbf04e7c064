using UnityEngine;

public class LightAnimationScript : MonoBehaviour
{
	[Header("Color")]
	public Color LightOn;

	public Color LightOff;

	[Header("Debug")]
	public bool isDebug = true;

	[Header("Velocity")]
	public float delayStart = 0.5f;

	public float delayRepeat = 0.05f;

	private UISprite[] lights;

	private int index;

	private void Start()
	{
		lights = GetComponentsInChildren<UISprite>();
		// The first tick comes after delayStart, then one every delayRepeat seconds.
		InvokeRepeating("AnimationLight", delayStart, delayRepeat);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Lights one more sprite per tick in child order. The tick after the last one is lit, all go
	/// dark and the run restarts from the first.
	/// </summary>
	private void AnimationLight()
	{
		if (index == lights.Length)
		{
			index = 0;
			for (int i = 0; i < lights.Length; i++)
			{
				lights[i].color = LightOff;
			}
		}
		else
		{
			lights[index].color = LightOn;
			index++;
		}
	}
}
