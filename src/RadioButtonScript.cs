/*
 * Three-way radio selector: each public click handler shows only its own check mark and stores
 * platform id 1, 2 or 3 both on NorvoTorService and in player prefs.
 */
using UnityEngine;

public class RadioButtonScript : MonoBehaviour 
{
	[Header ("Button")]
	public UIButton radioButton1;
	public UIButton radioButton2;
	public UIButton radioButton3;

	[Header ("CheckRadioButton")]
	public GameObject checkRadioButton1;
	public GameObject checkRadioButton2;
	public GameObject checkRadioButton3;

	void OnEnable()
	{
		
	}
	void OnClickRadioButton(int value)
	{
		switch(value)
		{
			case 1:
			SetBoxRadioButton(true,false,false);
			SetPlatformId(1);
			break;
			case 2:
			SetBoxRadioButton(false, true, false);
			SetPlatformId(2);
			break;
			case 3:
			SetBoxRadioButton(false, false, true);
			SetPlatformId(3);
			break;
			// Any other value falls back to the first button and platform 1.
			default:
			SetBoxRadioButton(true,false,false);
			SetPlatformId(1);
			break;
		}
	}
	public void OnClickRadioButton1()
	{
		OnClickRadioButton(1);
	}
	public void OnClickRadioButton2()
	{
		OnClickRadioButton(2);
	}
	public void OnClickRadioButton3()
	{
		OnClickRadioButton(3);
	}

	public void SetBoxRadioButton(bool setActiveRadioButton1, bool setActiveRadioButton2, bool setActiveRadioButton3)
	{
		checkRadioButton1.SetActive(setActiveRadioButton1);
		checkRadioButton2.SetActive(setActiveRadioButton2);
		checkRadioButton3.SetActive(setActiveRadioButton3);
	}

	public void SetPlatformId(int platformId)
	{
		NorvoTorService.instance.PLATFORM_ID = platformId;
		// Saved as a string under the PLATFORM_ID setting key, so the choice lasts between
		// sessions.
		PlayerPrefUtil.Merge(ServiceInput.PlayerPrefSetting.PLATFORM_ID, platformId.ToString());
	}
}
