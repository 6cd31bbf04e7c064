/*
 * Restarts the object's cached particle system, with its children, only when it is stopped.
 */
using UnityEngine;

public class ParticleAnimatorScript : MonoBehaviour
{
	[HideInInspector]
	public	bool			animateParticleSystem;
	private	ParticleSystem	particle;

	void Awake()
    {
		particle = GetComponent<ParticleSystem>();
	}

	public void StartAnimationParticle()
    {
		if (particle.isStopped)
        {
			// Restarts and advances it one simulated second, so playback begins mid-effect.
			particle.Simulate(1f, true, true);
			particle.Play(true);
		}
	}
}
