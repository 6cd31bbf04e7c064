/*
 * Drives one drawn cell. Init stores its layer and sprite and enables the one collider that
 * matches the layer's kind. Update, when enabled, slides the object sideways by one column per
 * layer update interval. outOfBound is set from outside and read by the player, so it can follow a
 * platform that has moved to the other end of its row.
 */
using UnityEngine;

public class FrogSpriteScript : MonoBehaviour
{
	public enum ColliderType {
		Platform,
		Water,
		Ostacle,
		Win
	}

	public Collider[] colliders;
	[HideInInspector]
	public FrogLayer frogLayer;
	[HideInInspector]
	public FrogSprite frogSprite;
	[HideInInspector]
	public bool outOfBound;

	private float columnSize;

	[HideInInspector]
	public bool EnableUpdate { get; set; }

	void Update()
	{
		if (EnableUpdate) {
			DoMove ();
		}
	}

    public void Init(FrogLayer frogLayer, FrogSprite frogSprite, float columnSize, bool enableUpdate)
	{
		this.EnableUpdate = enableUpdate;
		this.frogLayer = frogLayer;
		this.frogSprite = frogSprite;		
		this.columnSize = columnSize; 
        SetColliders();
	}

	private Collider GetColliderByType(ColliderType type) {
		// Colliders are indexed by enum order: slot 0 is Platform, 1 Water, 2 Ostacle and 3 Win.
		return colliders [(int)type];
	}

	private void SetColliders() {
		
		// Get all colliders
		if (colliders.Length != 4) {
			// With any other count the method returns here, leaving every collider's enabled state
			// as it was.
			Debug.LogError (gameObject.name + " - Colliders must have 4 items");
			return;
		}

		Collider waterCollider = GetColliderByType( ColliderType.Water);
		Collider ostacleCollider = GetColliderByType (ColliderType.Ostacle);
		Collider platformCollider = GetColliderByType (ColliderType.Platform);
		Collider winPlatformCollider = GetColliderByType (ColliderType.Win);

		// Disable collider
		waterCollider.enabled = false;
		ostacleCollider.enabled = false;
		platformCollider.enabled = false;
		winPlatformCollider.enabled = false;

        // Enable statico e collision (come un lago)
        if (frogLayer.IsLayerStatic() && frogLayer.IsCollision())
        {
            waterCollider.enabled = true;
        }
        // Enable ostacolo (bottiglia)
        else if (!frogLayer.IsLayerStatic() && frogLayer.IsCollision())
        {
            ostacleCollider.enabled = true;
        }
        // Enable platform
        else if (!frogLayer.IsLayerStatic() && !frogLayer.IsCollision())
        {
            platformCollider.enabled = true;
        }
        // Enable collider vittoria
        else if (frogLayer.IsWin())
        {
            winPlatformCollider.enabled = true;
        } 
	}

	private void DoMove() {
        float xPos = transform.localPosition.x;
		float cycleUpdate = frogLayer.update / Time.deltaTime;
		// Valore che indica di quanto spostare l'item per la linea di erbe
		float moveValue = columnSize / cycleUpdate;
		// Left lowers x and any other move value raises it, at columnSize per update seconds, the
		// same rate the player uses to ride along.
		float mul = frogSprite.IsMoveLeft () ? 1 : -1;
		transform.localPosition = new Vector3 (xPos - (mul * moveValue), transform.localPosition.y, transform.localPosition.z);
	}

	public bool IsPlatform()
	{
        return !frogLayer.IsCollision();
	}

    private bool IsPlatform(GameObject other)
    {
        FrogSpriteScript fs = other.GetComponent<FrogSpriteScript>();
        return !fs.frogLayer.IsCollision();
    }
}
