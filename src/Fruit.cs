using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class FruitCutEvent : UnityEvent
{

}

[Serializable]
public class BombCutEvent : UnityEvent
{

}

/// <summary>
/// A fruit or bomb. Cutting it splits it into two halves filled in opposite ways, which fly apart.
/// </summary>
public class Fruit : MonoBehaviour
{
	/**
	 * Corrisponde al background gliterato
	 */
	public GameObject spBack;
	/// <summary>
	/// False marks a bomb.
	/// </summary>
	[HideInInspector] public bool isFruit = true;
	/// <summary>
	/// Marks a half made by a cut, which can't be cut again and hides the back.
	/// </summary>
	public bool isTween;
	public FruitCutEvent fruitCutEvent;
	public BombCutEvent bombCutEvent;

	private bool isCutted;
	private UISprite sprite;
	private UIPanel parentPanel;
	private UIBasicSprite.FillDirection[] dirs = new UIBasicSprite.FillDirection[]
	{
		UIBasicSprite.FillDirection.Horizontal, UIBasicSprite.FillDirection.Vertical,
		UIBasicSprite.FillDirection.Radial90, UIBasicSprite.FillDirection.Radial180
	};
	private ParticleSystem.MinMaxGradient[] colors = new ParticleSystem.MinMaxGradient[]
	{
		new ParticleSystem.MinMaxGradient(Color.green), new ParticleSystem.MinMaxGradient(Color.red)
	};

	void Start ()
	{
		sprite = gameObject.GetComponent<UISprite>();
		parentPanel = gameObject.GetComponentInParent<UIPanel>();
		// Attiva il back se non è di tipo frutta
		spBack.SetActive(!isFruit && !isTween);
	}

	/**
	 * Distruggi il frutto quando passa sotto la frame box presente sotto
	 * spTrain
	 */
	void Update()
	{
		// Destroyed once below 1/1.8 of the panel height, for example below -400 for a panel 720
		// high.
		if (transform.localPosition.y < -(parentPanel.height / 1.8f)) {
			Destroy (gameObject);
		}
	}

	public void Cut() {		
		// Cuts once only. Halves are excluded, so one cut raises one event.
		if (!isCutted && !isTween) {
			isCutted = true;
			// Disattiva il back se presente ( bomba )
			spBack.SetActive(false);

			// The copy is made before the sprite fill changes. It is parented beside the original
			// with world position kept, so it starts in the same place.
			GameObject instance = Instantiate (gameObject, gameObject.transform.parent, true);
			instance.GetComponent<Fruit>().isTween =  true;
			UISprite instanceSpr = instance.GetComponent<UISprite>();
			// Disattiva i collider
			instance.GetComponent<CircleCollider2D>().enabled = false;
			gameObject.GetComponent<CircleCollider2D>().enabled = false;
			// Randomizza la sprite del frutto in base alla direzione fill
			sprite.fillDirection = dirs[UnityEngine.Random.Range(0, 4)];
			// Randomizza la sprite del frutto in base al fill amount
			sprite.fillAmount = UnityEngine.Random.Range(0.4f, 0.65f);
			instanceSpr.fillDirection = sprite.fillDirection;
			// The two halves fill in complement, for example 0.5 and 0.5, or 0.4 and 0.6, so
			// together they show the whole sprite.
			instanceSpr.fillAmount = 1 - sprite.fillAmount;
			instanceSpr.invert = true;


			Rigidbody2D instanceRb = instance.GetComponent<Rigidbody2D>();
			Rigidbody2D fruitRb = gameObject.GetComponent<Rigidbody2D>();
			// The force grows with gravityScale so heavier halves still rise. The int Range gives
			// 25 to 29.
			float instanceForce = instanceRb.gravityScale * 5 * UnityEngine.Random.Range (25, 30);
			float fruitForce = fruitRb.gravityScale * 5 * UnityEngine.Random.Range (25, 30);
			instanceRb.AddForce (new Vector2 (1, 0.8f) * instanceForce);
			fruitRb.AddForce (new Vector2 (-1, 0.8f) * fruitForce);
			if (isFruit) {
				fruitCutEvent.Invoke ();
			} else {
				bombCutEvent.Invoke ();
			}
		}
	}

	/// <summary>
	/// Green for fruit, red for bomb.
	/// </summary>
	public ParticleSystem.MinMaxGradient getFruitColor() {
		return isFruit ? colors[0]: colors[1];
	}
}
