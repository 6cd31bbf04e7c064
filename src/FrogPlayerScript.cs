/*
 * Moves the player one cell per input with an iTween hop and decides on landing whether it won,
 * stands on a platform or died. Movement ignores input while dead or mid-hop and clears
 * onPlatform. iTween then calls OnAnimationComplete by name, and that method raycasts to classify
 * what is under the player. While on a platform, Update carries the player along; otherwise it
 * keeps the player inside the panel's bounds.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerDeadEvent : UnityEngine.Events.UnityEvent
{

}

[Serializable]
public class PlayerWinEvent : UnityEngine.Events.UnityEvent
{

}

public class FrogPlayerScript : MonoBehaviour {

	public PlayerDeadEvent playerDeadEvent;
	public PlayerWinEvent playerWinEvent;

	[HideInInspector]
	public float rowSize;

	[HideInInspector]
	public float columnSize;

	[HideInInspector]
	public float yMaxPosition, yMinPosition, xMaxPosition, xMinPosition;

	public UIPanel frogPanelMask;

	private Vector3 movement;

	public float frogMovementTime = 0.35f;

	private Vector3 deltaPlatformPosition;
	private Transform platformHit;
	private bool onPlatform;
	private FrogSprite frogSprite;
	private bool isMoving;
	private bool dead;

	void Start () {
		// Any invocation of the death event sets dead, and Movement then refuses input until
		// RestartFrogGame clears it.
		playerDeadEvent.AddListener(delegate()
		   {
			   dead = true;
		   });
	}

	public void RestartFrogGame() {
		dead = false;
		isMoving = false;
	}

	// InvokeEvent Animazine completa del tweener
	public void OnAnimationComplete() 
	{
		isMoving = false;
        RaycastHit hit = new RaycastHit();
        // The ray looks along positive z for up to 10 units. If it hits nothing, no event fires
        // and the player simply stays idle. Win is tested before platform, so a win layer wins
        // even when it has no collision.
        if (Physics.Raycast (transform.position, Vector3.forward, out hit, 10)) {
			bool winPlatform = IsWinPlatform (hit.transform.gameObject);
			bool platform = IsPlatform (hit.transform.gameObject);
			if (winPlatform) {
				playerWinEvent.Invoke ();
			} else if (platform) {				
				this.platformHit = hit.transform;
				onPlatform = true;
			} else {
				playerDeadEvent.Invoke ();
			}
		}
	}

    // InvokeEvent Animazine completa del tweener per piattaforma
    private void OnAnimationToPlatformComplete()
	{
		onPlatform = true;
	}

	/** Muove il player in base alla piattaforma
	 */
	void Update() {
		if (onPlatform && !isMoving) {
			FrogSpriteScript fSprite = GetFrogSpriteScript(platformHit.gameObject);
			// outOfBound marks a platform that has just been moved to the other end of its row.
			// The player is then placed at the saved offset from that platform instead of
			// drifting, so it follows the jump.
			if (!fSprite.outOfBound) {
				// Mantiene il gallino sopra la piattafroma orizzontalmente
				DoMove (GetFrogLayer (platformHit.gameObject), fSprite.frogSprite);
			// Mantiene il gallino sopra la piattafroma per un riposizionamento in tempo reale
			deltaPlatformPosition = platformHit.localPosition - transform.localPosition;
			} else {
				// riposizione il gallino a bordo piattaforma
				transform.localPosition = platformHit.localPosition - deltaPlatformPosition;
			}
		} else {
			this.frogPanelMask.ConstrainTargetToBounds (transform, true);
		}
	}

	// Mantiene il gallino sopra la piattafroma (muove nella direzione del layer)
	private void DoMove(FrogLayer frogLayer, FrogSprite frogSpriteOb) {
		float xPos = transform.localPosition.x;
		// The player covers columnSize every update seconds. With columnSize 100, update 0.5 and a
		// 0.02 s frame, cycleUpdate is 25 and each frame moves the player 4 units.
		float cycleUpdate = frogLayer.update / Time.deltaTime;
		// Valore che indica di quanto spostare l'item per la linea di erbe
		float moveValue = columnSize / cycleUpdate;
		// Left lowers x; any other move value raises it.
		float mul = frogSpriteOb.IsMoveLeft () ? 1 : -1;
		transform.localPosition = new Vector3 (xPos - (mul * moveValue), transform.localPosition.y, transform.localPosition.z);
	}

	void OnTriggerEnter(Collider other) {
		// Se non appartiene ad una piattafroma (dead) invocare l'evento
		if(!this.onPlatform) {
			Debug.Log("Enter dead" + other.gameObject.name);
			iTween.Stop (gameObject);
			playerDeadEvent.Invoke ();
		}
	}

    private bool IsPlatform(GameObject other)
    {
        return !GetFrogSpriteScript(other).frogLayer.IsCollision();
    }

    private bool IsWinPlatform(GameObject other)
    {
		return GetFrogSpriteScript(other).frogLayer.IsWin();
	}

    public FrogSpriteScript GetFrogSpriteScript(GameObject other) {
		return other.GetComponent<FrogSpriteScript> ();
	}

    public FrogLayer GetFrogLayer(GameObject other) {
		return GetFrogSpriteScript (other).frogLayer;
	}

	public void MovePlayerUp() {
		Movement ("up");
	}

	public void MovePlayerDown() {
		Movement ("down");
	}

	public void MovePlayerLeft() {
		Movement ("left");
	}

	public void MovePlayerRight() {
		Movement ("right");
	}

	private void Movement(string direction) {
		if (!dead && !isMoving) {
			Vector3 rotation = Vector3.zero;
			switch(direction) {
			case "up":
				rotation = new Vector3(0,0,0);
				movement = new Vector3(0, rowSize, 0);
				break;
			case "down":
				rotation = new Vector3(0,0,180);
				movement = new Vector3(0, -rowSize, 0);
				break;
			case "right":
				rotation = new Vector3(0,0,-90);
				movement = new Vector3(columnSize, 0, 0);
				break;
			case "left":
				rotation = new Vector3(0,0,90);
				movement = new Vector3(-columnSize, 0, 0);
				break;
			}
			// Cleared before the hop, so Update stops following the old platform and applies the
			// bounds constraint until landing.
			onPlatform = false;
			isMoving = true;
			iTween.MoveTo (gameObject, iTween.Hash ("isLocal", true, "position", transform.localPosition + movement,
				"time", frogMovementTime, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnAnimationComplete"));
			iTween.RotateTo (gameObject, iTween.Hash ("isLocal", true, "rotation", rotation, "time", frogMovementTime / 2,
				"easetype", iTween.EaseType.linear));
		}
	}
}
