/*
 * Drives a promo panel with a message label and a download progress slider that callers show, fill
 * and recolor. The first instance to wake becomes the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMessagePromoScript : MonoBehaviour 
{

	public UILabel lblMessagePromo;
	public UISlider sliderDownload;

	public GameObject overlay;

	static PanelMessagePromoScript _panelMessagePromoScript = null;
	public static PanelMessagePromoScript Instance
	{
		get {return _panelMessagePromoScript;}
	}

	void Awake()
	{
		if(_panelMessagePromoScript == null)
		{
			_panelMessagePromoScript = this;
		}
	}

	void OnEnable()
	{
		// Each time the panel is enabled, progress restarts from zero.
		sliderDownload.value = 0;
	}

	public void SetMessagePromo(string messagePromo)
	{
		lblMessagePromo.text = messagePromo;
	}

	public void Show(bool value)
	{
		this.gameObject.SetActive(value);
	}

	public void SliderProgressUpdate(float  value)
	{
		// A value of -1 turns the bar red and keeps its last value.
		if(value == -1)
		{
			sliderDownload.foregroundWidget.color = Color.red; 
		}else
		{
			sliderDownload.value = value;
			// At exactly 1 the bar turns green; any other value is white.
			sliderDownload.foregroundWidget.color = value == 1 ? Color.green : Color.white; 
		}
	}

	public void EnableSlider(bool value)
	{
		sliderDownload.gameObject.SetActive(value);
		overlay.SetActive(value);
	}


}
