/*
 * Trigger zone that destroys obstacles entering it: a correct one also ends the game, any other
 * takes its parent with it, until Disable turns the zone off.
 */
using UnityEngine;

public class DestroyObstacolesScript : MonoBehaviour
{
	public GameControllerAvoidObstacolesScript gameControllerAvoidObstacoles;

	private bool isEnable = true;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (isEnable)
		{
			ObstacolesControllerScript component = other.GetComponent<ObstacolesControllerScript>();
			if (component != null)
			{
				if (component.isCorrect)
				{
					NGUITools.Destroy(other.gameObject);
					gameControllerAvoidObstacoles.GameOver();
				}
				else
				{
					// Destroying the parent removes the whole group containing this obstacle, not
					// just this collider.
					NGUITools.Destroy(other.transform.parent.gameObject);
				}
			}
			else
			{
				Debug.Log("Name Other Collider: " + other.gameObject.name);
			}
		}
	}

	public void Disable()
	{
		// Nothing here sets the flag back to true, so the zone stays off.
		isEnable = false;
	}
}
