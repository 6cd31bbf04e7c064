/*
 * Turns a vertical one-finger swipe that starts near the money slot or the slot handle into a
 * click on the matching button. Input is ignored while the ads loading panel, the overlay, the
 * voucher request panel or the instant-win info panel is active. On touch start the touch is saved
 * and proximity flags are computed in world space; on touch end the vertical travel decides the
 * direction and which button, if enabled, is clicked.
 */
using UnityEngine;

public class SwipeInstantWinScript : MonoBehaviour {

	private float distanceY;
	private bool clickMoney;
	private bool clickHandle;
	private Touch initialTouch = new Touch ();
	/// <summary>
	/// World-space radius around each slot within which a touch start counts as near it.
	/// </summary>
	public float distance = 0.5f;

	[Header("Debug")]
	public bool isDebug;

	[Header("Swipe possibility")]
	public bool swipeMoney;
	public bool swipeHandle;

	[Header("Slot")]
	public SlotMoneyScript slotMoney;
	public GameObject slotHandle;
	public GameObject overlay;
	public GameObject panelRequestVoucher;
	public GameObject panelInfoInstantWin;

	[Header("Slot Button")]   
	public UIButtonExt btSlotMoney;
	public UIButtonExt btSlotHandle;

	[Header("Event")]
	public SwipeMoneyEvent swipeMoneyEvent;
	public SwipeHandleEvent swipeHandleEvent;

	void Update()
	{
		if (!PanelLoadingAdsScript.Instance.gameObject.activeInHierarchy &&
			overlay.activeInHierarchy == false &&
			panelRequestVoucher.activeInHierarchy == false && 
			panelInfoInstantWin.activeInHierarchy == false && 
			Input.touchCount == 1) 
		{
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {

				initialTouch = touch;
				HasSwipeNear (touch);

			} else if (touch.phase == TouchPhase.Ended) {

				// Screen y grows upward: a start at y 100 and an end at y 200 give -100, whose
				// size exceeds 40 pixels, so it is an upward swipe that clicks money; a positive
				// value is downward and clicks the handle.
				float scrollAmount = initialTouch.position.y - touch.position.y;
				distanceY = Mathf.Abs (scrollAmount);

				if (distanceY > 40) 
				{

					if (scrollAmount < 0)
					{
						if (clickMoney && swipeMoney) 
						{
							btSlotMoney.DoClick ();
						}

					}
					else if (clickHandle && swipeHandle) 
					{
						
							btSlotHandle.DoClick ();

					} 
					

				}


			

			}
		}
	}


	void HasSwipeNear(Touch t)
	{
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint (t.position);

		float distanceTouchMoney = Vector3.Distance (worldPoint, slotMoney.gameObject.transform.position);
		float distanceTouchHandle = Vector3.Distance (worldPoint, slotHandle.transform.position);

		// Both flags can be true at once when the slots lie within distance of each other; the
		// swipe direction then picks the button.
		clickMoney = distanceTouchMoney < distance ? true : false;
		clickHandle = distanceTouchHandle < distance ? true : false;

		if (isDebug) {
			Debug.Log ("distanceTouchMoney: " + distanceTouchMoney);
			Debug.Log ("distanceTouchHandle: " + distanceTouchHandle);
			Debug.Log ("--------------------------------------------");
		}
	}
}

/// <summary>
/// Marked serializable so this parameterless UnityEvent subclass can be edited in the inspector.
/// </summary>
[System.Serializable]
public class SwipeMoneyEvent : UnityEngine.Events.UnityEvent
{
	public SwipeMoneyEvent() { }
}

[System.Serializable]
public class SwipeHandleEvent : UnityEngine.Events.UnityEvent
{
	public SwipeHandleEvent() { }
}
