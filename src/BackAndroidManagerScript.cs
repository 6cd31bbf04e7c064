using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that turns the Escape/back key into a PressBtBackAndroid message sent to the listed
/// objects.
/// </summary>
public class BackAndroidManagerScript : MonoBehaviour {

    public static BackAndroidManagerScript instance = null;

    [Tooltip("Pannelli che non devono essere attivi per far funzionare il back android")]
    [Header("Panels")]
    public GameObject panelLoading;
    public GameObject panelLoadingAds;
    public GameObject panelTutorial;

    [Tooltip("PanelDashboard deve stare sempre sopra gli altri pannelli che contiene")]
    [Header("GameObjects to notify")]
    public GameObject[] objectsToNotifyBtBackAndroid;

    public const string PRESS_BTBACKANDROID = "PressBtBackAndroid";

    private bool isActive = true;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            // A second instance destroys its whole GameObject, not just this component.
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// Back is ignored while the loading, ad-loading or tutorial panel is shown, and for 0.8 s
    /// after each press or ManageIsActive call.
    /// </summary>
    void Update()
    {
        //IN QUESTO PUNTO, SU DASHBOARD GESTISCO LA CHIAMATA ALLA PRESENTAZIONE DEL POPUP PER USCIRE DALL'APP
        if (!panelLoading.activeInHierarchy && !panelLoadingAds.activeInHierarchy && !panelTutorial.activeInHierarchy &&
            isActive && Input.GetKeyDown(KeyCode.Escape))
        {
            //OVERRIDE SU PANELHOME NEL CASO IN CUI SI VOLESSE BLOCCARE IL TASTO BACK ANDROID IN QUELLO SPECIFICO PANNELLO
            ManageIsActive();

            NorvoTorCache.instance.SendBrodcastAllMessage(objectsToNotifyBtBackAndroid, PRESS_BTBACKANDROID);
        }
    }

    /// <summary>
    /// Eseguo la SetActiveBtBackAndroid(false) poi con invoke rimetto a true
    /// altrimenti, il back di android fa andare a tappeto l'applicazione
    /// </summary>
    public void ManageIsActive()
    {
            SetActiveBtBackAndroid(false);
            SetActiveTrueBtBackAndroidWithDelay();
    }

    /// <summary>
    /// METODO CONTROLLATO
    /// </summary>
    private void SetActiveBtBackAndroid(bool value)
    {
        isActive = value;
    }

    /// <summary>
    /// Metodo senza parametro richiamabile da Invoke
    /// </summary>
    private void SetActiveTrueBtBackAndroid()
    {
        SetActiveBtBackAndroid(true);
    }

    /// <summary>
    /// Imposta il tasto back in modo tale che possa essere eseguito dopo
    /// tot secondi (per permettere alle chimate Show di poter iniziare)
    /// </summary>
    private void SetActiveTrueBtBackAndroidWithDelay()
    {
        // Each call schedules its own Invoke, so the earliest one re-enables the key. Calls at t=0
        // and t=0.5 re-enable it at 0.8, not 1.3.
        this.Invoke("SetActiveTrueBtBackAndroid", 0.8f);
    }

    //ATTIVA/DISATTIVA TUTTI I TASTI DEI PANNELLI
    private GameObject goNotified;
    private Queue<GameObject> goToTurnOn = new Queue<GameObject>();
    /// <summary>
    /// Disables every UIButton under go for 1 s. Each call queues its object, and each
    /// TurnOnButtons re-enables the oldest one queued.
    /// </summary>
    public void TurnOnOffButtons(GameObject go)
    {
        goNotified = go;
        TurnOffButtons();
        goToTurnOn.Enqueue(go);
        Invoke("TurnOnButtons", 1f);
    }

    private void TurnOffButtons()
    {
        if (goNotified != null)
        {
            // GetComponentsInChildren skips inactive children by default, so buttons under
            // inactive objects are left as they are.
            UIButton[] btns = goNotified.GetComponentsInChildren<UIButton>();

            foreach (UIButton btn in btns)
            {
                btn.enabled = false;
            }
        }
    }

    private void TurnOnButtons()
    {
        goNotified = goToTurnOn.Dequeue();
        if (goNotified != null)
        {
            // Inactive ones too: a panel that closed within the second is inactive by now.
            UIButton[] btns = goNotified.GetComponentsInChildren<UIButton>(true);

            foreach (UIButton btn in btns)
            {
                btn.enabled = true;
            }
        }

        goNotified = null;
    }
}
