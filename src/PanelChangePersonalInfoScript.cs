/*
 * Loads the cached user into an editable profile form, lets the user pick a gender, and sends the
 * changes to the server. The birth date is shown with a localized pattern and parsed back with
 * that same pattern, then sent as yyyy-MM-dd. On success the cache, the stored username and the
 * authorization are updated. Facebook logins keep the cached username and their stored Facebook
 * password.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanelChangePersonalInfoScript : MonoBehaviour
{

	[Header("Configuration Label")]
	public UIInput nameUser;
	public UIInput surname;
	public UIInput iBirthDate;
	public UIInput city;
	public UIInput username;
	public UIInput email;
	public UISprite spSelectedMan;
	public UISprite spSelectedWoman;
	public UIWidget containerBox;
	public TabletCheckScript tabletCheck;

	[Header("Component")]
	public GameObject panelPopUpOverlay;
	public UIButton buttonBackChangePersonalInfo;

	[Header("Event input Invalid")]
	public InvalidInputModifyProfile invalidInputModifyProfile;

	[HideInInspector]
	public static string gender; 

	PanelAnchorButtonScript panelAnchorbutton;
	Color colorDisable;
	Color colorActive;

	void Awake() {
		panelAnchorbutton = GetComponent<PanelAnchorButtonScript>();
		// These colors are read once from the name input, and colorDisable is later applied to the
		// read-only username.
		colorActive = nameUser.activeTextColor;
		colorDisable = nameUser.defaultColor;

		if(tabletCheck.IsTablet()){
			containerBox.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}

	public void PopulatePanelChangePersonalInfo(){
		User user = NorvoTorCache.instance.User;
		gender = user.gender;
		DateTime birthdate = ServiceInput.DeserializeDateTo(user.birthDate);

		ServiceInput.SetValueUIInput (nameUser, user.name);
		ServiceInput.SetValueUIInput (surname, user.surname);
		// ModifyProfile parses with this same localized pattern, so a value shown here validates
		// again unchanged.
		string pattern = LanguageLoader.instance.GetWordByPageField("pageRegistration","birthDatePatternCS");
		string birthDateFormat = ServiceInput.FormatDate (birthdate,pattern );
		ServiceInput.SetValueUIInput (iBirthDate, birthDateFormat);
		ServiceInput.SetValueUIInput (city, user.city);
		ServiceInput.SetValueUIInput (email, user.email);
		DisableModifyUsername(user.username);

		// Any gender other than "M", including an empty one, selects the woman sprite and sets
		// gender to "F".
		if(user.gender.Equals("M")){
			SetGenderMan();
		}else{
			SetGenderWoman();
		}

	}

	public void DisableModifyUsername(string username){
		// Disabling the component makes the username read-only, and UpdateLabel afterwards redraws
		// it with the new value and color.
		this.username.enabled = false;

		// Only the key's existence is checked here, whereas ModifyProfile swaps in the Facebook
		// password only when the key's value is "1".
		if (PlayerPrefUtil.Exits ("FB_USER_LOGGED")) {
			
			ServiceInput.SetValueUIInputAndColor(this.username,ServiceInput.CutUsernameFB(username),colorDisable);
		} else {
			ServiceInput.SetValueUIInputAndColor(this.username,username,colorDisable);
		}

		this.username.UpdateLabel();

	}

	public void SetGenderMan(){
		spSelectedMan.gameObject.SetActive (true);
		spSelectedWoman.gameObject.SetActive (false);

		gender = "M";
	}

	public void SetGenderWoman(){
		spSelectedMan.gameObject.SetActive (false);
		spSelectedWoman.gameObject.SetActive (true);

		gender = "F";
	}

	public void TogglePopUp(){ 
		panelAnchorbutton.AnimateAnchorToggle();
	}

	public void DoClickChangePersonalInfo(){ 
		ModifyProfile();
	}

	void ModifyProfile() {

		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		User user = NorvoTorCache.instance.User;

		// City is not among the required inputs and may be left empty, while email must pass the
		// address check.
		if (ServiceInput.ValidArrayInput(new UIInput[]{ nameUser,surname,iBirthDate,username }) && ServiceInput.isValidEmailAddress(email)) {

			DateTime birthDate;
			bool validBirthDate = ServiceInput.ValidateDate(iBirthDate.value,LanguageLoader.instance.GetWordByPageField("pageRegistration","birthDatePatternCS"),out birthDate);

			//VALIDAZIONE BIRTHDATE
			if(validBirthDate) {

				// Example: if the localized pattern were dd/MM/yyyy, an input of 05/03/1990 parses
				// and is sent as 1990-03-05.
				string sbirthDate = ServiceInput.FormatDate(birthDate, "yyyy-MM-dd");

				string username = this.username.value; 

				//CONTROLLO SE SONO LOGGATO CON FB : IL NOME DI SEGUENTI ELEMENTI VIENE SETTATO QUELLO DELLA CACHE
				#region USERNAME
				if (PlayerPrefUtil.Exits ("FB_USER_LOGGED")) {
					// For Facebook logins, the value in the disabled field is ignored and the
					// cached username is sent.
					username = user.username;
				} 
				#endregion
 
				UserRequest userRequest = new UserRequest(user.id,ServiceInput.TrimString(username),ServiceInput.TrimString(email.value),ServiceInput.TrimString(nameUser.value),ServiceInput.TrimString(surname.value),gender,ServiceInput.TrimString(sbirthDate),ServiceInput.TrimString(city.value));

				if (ServiceInput.IsInternetReachability()) {

					 // Back is hidden so the popup cannot close while the request is pending.
					 buttonBackChangePersonalInfo.gameObject.SetActive(false);

					PanelLoadingScript.Instance.ShowIndicator (true);

					NorvoTorService.instance.DoModifyProfile(userRequest, response => {

						buttonBackChangePersonalInfo.gameObject.SetActive(true);
						
						PanelLoadingScript.Instance.ShowIndicator(false);

						bool showError = true;
						if (response.IsResponseValid()) { 

							GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
							if (genericResponse.success == true) {
								// On success the cache is updated from the same request object
								// that was sent, so the trimmed values are what the app keeps.
								showError = false;

								//MODIFICO I DATI IN CACHE
								ServiceInput.ModifyInfoProfile(userRequest);

								//SALVO LO USERNAME CON CUI SONO REGISTRATO (USERNAME INVENTATO CHE CONTIENE FB_USERNAME)
								PlayerPrefUtil.Merge ("username", userRequest.username);

								/*
									DEVO SETTARE LO USERNAME MODIFICATO
									DEVO SETTARE LA PASSWORD ONLY IF FB_USER_LOGGED : LA NUOVA PASSWORD DELL'UTENTE LOGGATO CON FACEBOOK
								*/

								string password = PlayerPrefs.GetString("password");

								// The stored "password" pref is the default. A Facebook login
								// replaces it with the stored Facebook password before the
								// authorization is saved.
								if(PlayerPrefUtil.Get ("FB_USER_LOGGED", "0").Equals("1")){
									password = PlayerPrefUtil.Get ("FB_USER_PASSWORD");
								}

								// CACHE AUTH USER
								NorvoTorService.instance.SaveAuthorization(userRequest.username,password);


								TogglePopUp();
							} else {
								errorMessageCode = genericResponse.errorMessageCode;
							}

						} else {
							errorMessageCode = (int)response.httpStatus;
						}

						if (showError) {
							ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
						}

					});
				} else {
					errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
					errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
				}

			}else {
				// Only an unparseable date turns the birth date field red. Other invalid input
				// just vibrates and raises the event.
				iBirthDate.defaultColor = Color.red;
				Handheld.Vibrate();
				invalidInputModifyProfile.Invoke();
			}



		} else {
			Handheld.Vibrate();
			invalidInputModifyProfile.Invoke();
		}
	}

	public void PressBtBackAndroid() {
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy){
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			TogglePopUp();
		} 
	}

}// CLASS

//CUSTOM EVENT
[System.Serializable]
public class InvalidInputModifyProfile : UnityEvent {}
