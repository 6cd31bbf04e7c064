/*
 * Fills one ranking row: the highlight box, the mascot sprite, the cup position or the plain
 * position label, the username, completed tours, and points followed by a localized word.
 */
using UnityEngine;
using System;

public class PopulateBoxRankingScript : MonoBehaviour {
	
	public const string IMAGE_MASCOTTE_MAN_NAME     = "classifica_uomo";
	public const string IMAGE_MASCOTTE_WOMAN_NAME   = "classifica_donna";

	[Header("Configuration Label")]
	public UILabel	lblUsername;
	public UILabel	lblNumberTourCompleted;
	public UILabel	lblPoint;
	public UILabel	lblCupPosition;
	public UILabel	lblPosition;

	[Header("Configuration Sprite")]
	public UISprite spIconUser;	

	[Header("Configuration Game Object")]
	public GameObject spCup;
	public GameObject boxMyPosition;

	/// <summary>
	/// The third flag picks the cup layout for podium rows and the plain position label otherwise;
	/// the last flag turns on the highlight box.
	/// </summary>
	public void PopulateBoxRanking(PositionRanking position, string typeRanking, bool isUserPositionIsRanking, bool isUserPosition) {
		boxMyPosition.SetActive(isUserPosition);
		SetSprite(isUserPosition, position.imageid);
		if (isUserPositionIsRanking) {
			ChooseBox(false,true);
			lblCupPosition.text = string.Format("{0}",position.position.ToString());
		} else {
			ChooseBox(true,false);
			lblPosition.text = string.Format("{0}",position.position.ToString());
		}

		// A null username falls back to the cached user's name, which is passed through
		// CutUsernameFB when the FB_USER_LOGGED preference exists.
		if (!PlayerPrefUtil.Exits("FB_USER_LOGGED")) {
			lblUsername.text = (position.username != null) ? position.username : NorvoTorCache.instance.User.username ;
		} else {
			lblUsername.text = (position.username != null) ? position.username : ServiceInput.CutUsernameFB(NorvoTorCache.instance.User.username);
		}
		lblNumberTourCompleted.text = string.Format("{0}",position.tourCompleted);
		// E.g. 120 points gives "120 " followed by the localized word for points.
		lblPoint.text = string.Format("{0}",position.points + " " + LanguageLoader.instance.GetWordByPageField("common","points"));
	}
	
	public void ChooseBox(bool valueMyRanking, bool valueRanking) {
		lblPosition.gameObject.SetActive(valueMyRanking);
		spCup.SetActive(valueRanking);
	}
	
	public void SetSprite(bool isUserPosition, int imageId) {
		// Defaults to the man sprite. Only the user's own row follows the cached gender, where any
		// value other than "M" gives the woman sprite.
		spIconUser.spriteName = IMAGE_MASCOTTE_MAN_NAME;
		if (isUserPosition) {
			if (NorvoTorCache.instance.User.gender.Equals("M"))
				spIconUser.spriteName = IMAGE_MASCOTTE_MAN_NAME;
			else
				spIconUser.spriteName = IMAGE_MASCOTTE_WOMAN_NAME;
		}
	}
}
