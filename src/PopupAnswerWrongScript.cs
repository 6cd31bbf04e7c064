/*
 * Wrong-answer popup that shows the tour's lives as a row of icons and offers either a retry or a
 * way to earn lives. UserScoreMessage stores the score and rebuilds both the icons and the
 * buttons. SetLivesToGain must be called before that for the no-lives case to show correctly.
 * Earning lives hands control to PopUpEarnsLifeScript and then to the manager.
 */
using UnityEngine;

public class PopupAnswerWrongScript : MonoBehaviour, PopUpInterface
{
	public const string ON_ANSWER_RETRY_CLICK_MESSAGE = "OnAnswerRetryClickMessage";
	public const string ON_EARS_LIVES_CLICK_MESSAGE = "TogglePopUpEarnsLives";

	public const string SPRITE_NAME_LIFE_ON = "popup_lamp_green";

	[Header("UI")]
	public UIGrid gridLifes;
	public UIButton btRetry;
	public UIButton btEarnLives;
	public PopUpEarnsLifeScript popupEarnLife;
	public UILabel lblNoEarnLives;

	[Header("Life Prefab")]
	public GameObject planeLife;

	private PanelAnchor panelAnchor;

	private UserScore userScore;
	
	private bool repositionNextTime;

	private bool isOpen;
	
	private int livesToGain;

	void Awake()
	{
        panelAnchor = GetComponent<PanelAnchor>();
		// planeLife is a template cloned once per life, so the original stays hidden.
		planeLife.SetActive(false);
    }

	public void TogglePopup()
	{
        if (!isOpen)
        {
            panelAnchor.AnimateAnchorsToggle();
        }
        else
        {
            ResetAnchorToDefaultPopUp();
            PopUpManagerScript.instance.PopUpIsClosed();
        }

		isOpen = !isOpen;
	}

	public void UserScoreMessage(UserScore userScore)
	{
        this.userScore = userScore;

        RefreshUI();
	}

	public void RefreshUI()
	{
		FillLifes();
		ChangeButton();
	}

	private void FillLifes()
	{
		// Old icons are cleared first so that repeated refreshes do not stack them.
		ServiceInput.DestroyChildGrid(gridLifes);

		if (NorvoTorCache.instance.CurrentTourPopulate != null)
		{
			int lifeInitial = 0;
			TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
			
			if (tourPopulate.IsTour)
			{
				lifeInitial = tourPopulate.Tour.lifeInitial;
			}

			// Example: lifeInitial 3 and userScore.life 1 give three icons, with only the first
			// switched to the green sprite. Non-tour content leaves lifeInitial at 0, so no icons
			// appear.
			for (int i = 0; i < lifeInitial; i++)
			{
				GameObject plane = NGUITools.AddChild(gridLifes.gameObject, planeLife);
				plane.SetActive(true);
				
				if(i < userScore.life)
				{
					plane.GetComponentsInChildren<UISprite>(true)[0].spriteName = SPRITE_NAME_LIFE_ON;
				}
			}

			// Grid layout runs once in the next Update.
			this.repositionNextTime = true;
		}
	}
	
	void Update() 
	{
		if (repositionNextTime)
		{
			repositionNextTime = false;
			gridLifes.Reposition();
		}
	}

	public void ChangeButton()
	{
		bool isRetryButton = false;
		
		// Any remaining life shows Retry, and zero lives switches to the earn-lives path.
		if( userScore.life != 0)
		{
			isRetryButton = true;
		}
		
		btRetry.gameObject.SetActive(isRetryButton);
		
		SwitchOnGainLife(!isRetryButton);
	}

	private void SwitchOnGainLife(bool value)
	{
		btEarnLives.gameObject.SetActive(value);
		lblNoEarnLives.gameObject.SetActive(false);
		// With no lives to gain, the earn button is replaced by the lblNoEarnLives label.
		if(livesToGain == 0 && value)
		{
			btEarnLives.gameObject.SetActive(false);
			lblNoEarnLives.gameObject.SetActive(true);
		}
	}

	public void SetLivesToGain(int value)
	{
		this.livesToGain = value;
	}

	public void OnRetryClick()
	{
		NorvoTorCache.instance.SendBrodcastAllMessage(ON_ANSWER_RETRY_CLICK_MESSAGE);
		DoClosePopUp();
	}

	public void OnEarnLivesClick()
	{
		popupEarnLife.DoGetRewardsType(()=>{
			PopUpManagerScript.instance.ShowPopUpEarnsLives();
		});
	}
	
	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void ResetAnchorToDefaultPopUp()
    {
        if (panelAnchor != null)
        {
            panelAnchor.ResetToDefault();
            panelAnchor.StartAnchors();

            gameObject.SetActive(false);
        }
    }
}
