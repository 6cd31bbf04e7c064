using UnityEngine;

/// <summary>
/// Settings (jobs 3, 10, 56, 57): sound and music switches, language, review the tutorial and
/// log out; and the error pop-up's way back home (job 65).
/// </summary>
public partial class Scene
{
	public PanelSettingScript Setting;
	public BtLogOutScript LogOut;

	void BuildSettings()
	{
		PanelAnchor anchor = TogglePanel(PanelDashboard, "PanelSetting");
		Setting = Add<PanelSettingScript>(anchor.gameObject);
		Add<PanelAnchorButtonScript>(anchor.gameObject).panelAnchorPopup = anchor;
		Setting.panelCloud = Clouds.gameObject;
		Setting.panelPopUpOverlay = Overlay;
		GameObject panel = anchor.gameObject;
		// Opening it turned the dashboard's buttons off, its own among them: on again once it is in.
		Listen(anchor.animationComplete, Dashboard, "TurnOnButton");
		Word(Label(panel, "Title"), "pageDashboard", "settings");
		AudioSwitch<MusicChechmarkScript>(panel, "ButtonMusic", "music");
		AudioSwitch<SoundChechmarkScript>(panel, "ButtonSound", "sound");

		ReturnToPanelScript returnTo = Add<ReturnToPanelScript>(panel);
		returnTo.panelStack = MainStack;
		returnTo.panel = PanelLogin;
		UIButton logout = Button(panel, "ButtonLogout", null, null, "pageDashboard", "logout");
		LogOut = Add<BtLogOutScript>(logout.gameObject);
		OnClick(logout, LogOut, "Logout");
		LogOut.panelHome = Home;
		LogOut.cloudOrchestrator = Clouds;
		LogOut.returnToPanel = returnTo;
		LogOut.panelSetting = Setting;
		LogOut.panelDashBoard = Dashboard;
		LogOut.facebookLogin = FacebookLogin;

		ReturnToPanelScript toTutorial = Add<ReturnToPanelScript>(Go(panel, "ReturnToTutorial"));
		toTutorial.panelStack = MainStack;
		toTutorial.panel = PanelTutorial;
		// On the profile, which BtReviewTutorialScript closes (with the dashboard) before the tutorial comes.
		UIButton review = Button(Profile.gameObject, "ButtonReviewTutorial", null, null, "pageDashboard", "tutorial");
		BtReviewTutorialScript reviewScript = Add<BtReviewTutorialScript>(review.gameObject);
		OnClick(review, reviewScript, "ReViewTutorial");
		reviewScript.cloudOrchestrator = Clouds;
		reviewScript.panelProfile = Profile;
		reviewScript.panelDashboard = Dashboard;
		reviewScript.returnToPanel = toTutorial;
		reviewScript.panelHome = Home;
		reviewScript.adsEngineHelper = AdsEngine;
		Button(panel, "ButtonBack", Setting, "TogglePopUp", "login", "back");

		// The language buttons call SetPrefLanguage with the inspector's argument, then refresh BtLanguage.
		// LanguageLoader tells the labels under its own root, so it sits under UI Root, waking first.
		Language.transform.SetParent(UIRoot.transform, false);
		Language.transform.SetAsFirstSibling();
		BtLanguage current = Add<BtLanguage>(Go(panel, "LanguageCurrent"));
		current.label = Add<UnityEngine.UI.Text>(current.gameObject);
		foreach (string code in new[] { "EN", "PT" })
		{
			UIButton language = Button(panel, "ButtonLanguage" + code, null, null, "login", "language_" + code.ToLower());
			language.onClick.Add(new EventDelegate(() => Language.SetPrefLanguage(code)));
			OnClick(language, current, "SetCurrentLanguageLabel");
		}

		// Back home from an error also takes the home stack back to its root.
		OnClick(PopupError.btBackHome, Home, "BackToHome");
	}

	/// <summary>A sound or music switch: a button with the on and off sprites its checkmark script shows.</summary>
	static void AudioSwitch<T>(GameObject parent, string name, string field) where T : AbstractAudioCheckmark
	{
		UIButton button = Button(parent, name, null, null, "pageDashboard", field);
		T check = Add<T>(button.gameObject);
		OnClick(button, check, "DoToggle");
		UISprite on = Child<UISprite>(button.gameObject, "On"), off = Child<UISprite>(button.gameObject, "Off");
		on.spriteName = "checkbox_on";
		off.spriteName = "checkbox_off";
		check.spriteOn = on.gameObject;
		check.spriteOff = off.gameObject;
	}
}
