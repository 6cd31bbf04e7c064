/*
 * Controls one memory card. It tracks open, checked, correct and enabled flags, drives Animator
 * triggers and messages the controller above it through SendMessageUpwards. OpenPiece acts only on
 * an enabled, unmatched, unchecked, closed card: it reports the click and starts the open
 * animation. SendNameSpriteEndAnimationOpenPiece marks the card open and asks the parent to
 * re-enable pieces. The controller's RightPlay, WrongPlay and End variants set the result, and
 * DeleteMemoryFirstPieceWhenClose undoes a wrong pick once the card closes.
 */
using UnityEngine;
using System.Collections;

public class PieceControllerMemoScript : MonoBehaviour
{
	#region Variables
	[Header("Debug")]
	public bool isDebug;

	/// <summary>
	/// Assigned by the memo controller before OnStart, which copies it into the open sprite.
	/// </summary>
	[HideInInspector]
	public string spriteName;

	[Header("Piece")]
	public GameObject pieceClose;
	public GameObject pieceOpen;
	public UISprite spritePieceOpen;

	public GameObject titleRightPlay;
	public GameObject titleWrongPlay;

	[HideInInspector]
	public bool isChecked = false;

	private Animator animatorPiece;
	private Animator animatorRightPlay;
	private Animator animatorWrongPlay;

	private bool isCorrect = false;
	private bool isOpen = false;
	private bool isEnable;

	[HideInInspector]
	public struct TriggerNameMemo
	{
		public const string TRIGGER_OPEN_PIECE = "PieceMemoOpen";
		public const string TRIGGER_CLOSE_PIECE = "PieceMemoClose";
		public const string TRIGGER_ANIMATION_OPEN_TITLE = "TitleOpen";
		public const string TRIGGER_ANIMATION_CLOSE_TITLE = "TitleClose";
	}
	#endregion

	#region Prepare Start
	void OnEnable()
	{
		// Animators are fetched again on each enable, including those of both title objects.
		animatorPiece = GetComponent<Animator>();
		animatorRightPlay = titleRightPlay.GetComponent<Animator>();
		animatorWrongPlay = titleWrongPlay.GetComponent<Animator>();
	}
	#endregion

	#region Start
	public void OnStart()
	{
		SetEnablePiece(true);
		isChecked = false;
		isCorrect = false;
		isEnable = true;
		isOpen = false;
		SetGameObjectPieceClose(true);
		spritePieceOpen.spriteName = spriteName;
	}
	#endregion

	#region How to Play

	public void OpenPiece()
	{
		// Requires all four conditions, so matched, disabled, checked or already-open cards ignore
		// the tap.
		if((!isCorrect) && isEnable && (!isChecked) && (!isOpen))
		{
			GetDebug("OpenPiece");
			SendMessageToFather("ClickOnPiece", this);
			DoTriggerAnimator(animatorPiece, TriggerNameMemo.TRIGGER_OPEN_PIECE);
			MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.TAP);
		}
	}

	public void SendNameSpriteEndAnimationOpenPiece()
	{
		GetDebug("EndAnimation");
		// Only the first call after opening notifies the parent.
		if(isOpen == false)
		{
			isOpen = true;
			SendMessageToFather("SetActiveAllPiece", null);
		}
	}

	public void DeleteMemoryFirstPieceWhenClose()
	{
		// Only a card flagged by a wrong result resets its triggers and becomes selectable again.
		if(isChecked == true)
		{
			DoResetTriggerAnimator();
			isChecked = false;
			SetEnablePiece(true);
			SendMessageToFather("SetActiveAllPiece", null);
		}
		isOpen = false;
	}

	public void RightPlay()
	{
		StartAnimationTitle(animatorRightPlay);
		// The second card of a match shows the title and then takes the same final state as the
		// first.
		EndRightPlay();
	}

	public void EndRightPlay()
	{
		isChecked = true;
		isCorrect = true;
		SetGameObjectPieceClose(false);
		SetEnablePiece(false);
	}

	public void WrongPlay()
	{
		StartAnimationTitle(animatorWrongPlay);
		EndWrongPlay();
	}

	public void EndWrongPlay()
	{
		isChecked = true;
		// The close trigger is delayed 0.7 s so both cards of a wrong pair stay visible for a
		// moment.
		StartCoroutine(TriggerAnimation(animatorPiece, TriggerNameMemo.TRIGGER_CLOSE_PIECE));
	}

	private void SetGameObjectPieceClose(bool value)
	{
		this.pieceOpen.SetActive(!value);
		this.pieceClose.SetActive(value);
	}

	IEnumerator TriggerAnimation (Animator animator, string nameTrigger)
	{
		yield return new WaitForSeconds (0.7f);
		DoTriggerAnimator(animator, nameTrigger);
	}

	private void DoTriggerAnimator (Animator animator, string nameTrigger)
	{
		animator.SetTrigger(nameTrigger);
	}

	private void DoResetTriggerAnimator()
	{
		animatorPiece.ResetTrigger(TriggerNameMemo.TRIGGER_CLOSE_PIECE);
		animatorPiece.ResetTrigger(TriggerNameMemo.TRIGGER_OPEN_PIECE);
	}

	private void SetEnablePiece(bool value)
	{
		this.isEnable = value;
	}
	#endregion 

	private void StartAnimationTitle(Animator animator)
	{
		DoTriggerAnimator(animator, TriggerNameMemo.TRIGGER_ANIMATION_OPEN_TITLE);
		StartCoroutine(TurnOffTitle(animator));
	}

	public void OnCheckedPlayed(bool value)
	{
		// Matched or open cards are never toggled; OnCheckedPlayed(true) disables every other
		// card.
		if(!isCorrect && !isOpen)
		{
			SetEnablePiece(!value);
		}
	}

	IEnumerator TurnOffTitle(Animator animatorTitle)
	{
		yield return new WaitForSeconds(0.7f);
		DoTriggerAnimator(animatorTitle, TriggerNameMemo.TRIGGER_ANIMATION_CLOSE_TITLE);
	}

	private void SendMessageToFather(string nameMethod, object obj)
	{
		// With a null argument the message is sent without a parameter, matching
		// SetActiveAllPiece's empty signature.
		if(obj != null)
		{
			SendMessageUpwards(nameMethod, obj);
		}
		else
		{
			SendMessageUpwards(nameMethod);
		}
	}

	private void GetDebug(string nameMethod)
	{
		if(this.isDebug)
		{
			Debug.Log("Metodo: " + nameMethod);
			Debug.Log("Piece: " + this.gameObject.name);
			Debug.Log("isChecked: " + this.isChecked);
			Debug.Log("isOpen: " + this.isOpen);
			Debug.Log("isEnable: " + this.isEnable);
			Debug.Log("isCorrect: " + this.isCorrect);
		}
	}
}
