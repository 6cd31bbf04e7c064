/*
 * Makes a light's range pulse between rangeMin and rangeMax, scaled by the x scale of the root
 * transform.
 */
using UnityEngine;

public class MascotteLightScript : MonoBehaviour {

	public Light _light;
	
	public float rangeMin = 160;
	public float rangeMax = 200;
	public float velocity = 100;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
				
		float ping = PingPong (Time.time * velocity, 1);
		ping = ping * (rangeMax - rangeMin);
		float result = rangeMin + ping;
		
		_light.range = result * transform.root.localScale.x;
		
	}
	
	public float PingPong (float time, float length) {
		// Returns |sin(πt)|·length, a smooth 0-to-length-to-0 wave with a period of 1 in t.
		return Mathf.Abs(Mathf.Sin(time * Mathf.PI)) * length;
	}
}
