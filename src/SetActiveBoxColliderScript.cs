using UnityEngine;

public class SetActiveBoxColliderScript : MonoBehaviour {

    [Header("Box Collider 2D")]
	public BoxCollider2D boxCollider2D;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Flips the enabled state. The helpers act on the first BoxCollider2D of that GameObject.
	/// </summary>
	public void SetActiveBoxCollider() {
		if (boxCollider2D.enabled) {
			ServiceInput.DisactiveBoxCollider2D (boxCollider2D.gameObject);
		} else {
			ServiceInput.ActiveBoxCollider2D (boxCollider2D.gameObject);
		}
	}
}
