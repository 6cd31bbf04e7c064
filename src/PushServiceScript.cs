/*
 * Keeps one live push service. It registers the device with Google Cloud Messaging, sends the
 * resulting registration id to the game server once a valid user is cached, and polls for new
 * messages every CHEK_NOTIFICATION_TIME_SEC seconds. Registration and message loading answer
 * through static events wired in Awake, so their results arrive in OnRegistrationResult and
 * OnMessageLoaded rather than as return values. Update sends the server registration only after
 * both the id and a user are present.
 */
using UnityEngine;

using SA.Common.Pattern;
using UnityEngine.Events;

public class PushServiceScript : MonoBehaviour
{
    //Platform
    public const int ANDROID = 0;
    public const int IOS = 1;

    public const int CHEK_NOTIFICATION_TIME_SEC = 5;

    public static PushServiceScript instance = null;
    public PushNotificationServiceScript pushNotificationService;

    private string registrationId = string.Empty;

    private bool sendRegister = false;

    private void AwakeCommon()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            //Destroy other instances
            DestroyImmediate(this.gameObject);
        }
    }

    public void ResetRegisterSent()
    {
        sendRegister = false;
    }

    /// <summary>
    /// A duplicate destroyed by AwakeCommon returns here, so only the kept instance subscribes and
    /// initialises the messaging service.
    /// </summary>
    void Awake()
    {
        AwakeCommon();
        if (instance != this)
        {
            return;
        }

        //subscribe to events
        GoogleCloudMessageService.ActionCMDRegistrationResult += OnRegistrationResult;
        GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;

        Singleton<GoogleCloudMessageService>.Instance.Init();
    }

    /// <summary>
    /// The events are static, so unsubscribing keeps them from calling into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        GoogleCloudMessageService.ActionCMDRegistrationResult -= OnRegistrationResult;
        GoogleCloudMessageService.ActionCouldMessageLoaded -= OnMessageLoaded;
    }


    void Start()
    {
        // Registration is asynchronous. Polling starts after 2 seconds and repeats by method name,
        // so renaming checkNotificationArrived stops it without any error.
        Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();

        //periodic check
        InvokeRepeating("checkNotificationArrived", 2f, CHEK_NOTIFICATION_TIME_SEC);
    }

    void Update()
    {
        //we received registration id and she must be send to server registration
        //we check also that userEntity is valid
        if (!sendRegister && NorvoTorCache.instance.userEntityValid && !registrationId.Equals(string.Empty))
        {
            // Set before sending so the request goes out once; ResetRegisterSent clears it to
            // allow another send.
            sendRegister = true;
            this.doRegisterService(Singleton<GoogleCloudMessageService>.Instance.registrationId, ANDROID, null);
        }
    }

    private void checkNotificationArrived()
    {
        Singleton<GoogleCloudMessageService>.Instance.LoadLastMessage();

        //!!! WAIT FOR OnMessageLoaded()!!!
    }

    private void OnMessageLoaded(string lastMessage)
    {
        // An empty last message means nothing new arrived. The message info is removed only after
        // a successful download, so a failed download is retried on the next poll.
        if (lastMessage.Equals(string.Empty))
            return;
        pushNotificationService.GetAllPushNotification(delegate (bool success)
        {
            if (success)
            {
                Singleton<GoogleCloudMessageService>.Instance.RemoveLastMessageInfo();
            }
        });
    }

    //called when we got the response of Google Play registration request
    private void OnRegistrationResult(GP_GCM_RegistrationResult result)
    {
        if (result.IsSucceeded)
        {
            registrationId = Singleton<GoogleCloudMessageService>.Instance.registrationId;
            //NO OTHER OPERATION, waiting for userEntity available
        }
        else
        {
            Debug.Log("Register Failed");
        }
    }



    /// <summary>
    /// Waits half a second and invokes the implementation by name; that implementation passes no
    /// callback.
    /// </summary>
    public void DownloadAllNotification()
    {
        //perform a delayed notification download
        Invoke("DownloadAllNotificationImpl", 0.5f);

    }
    private void DownloadAllNotificationImpl()
    {
        pushNotificationService.GetAllPushNotification(null);
    }


    private void doRegisterService(string deviceToken, int platformCode, UnityAction<bool> callback)
    {
        // Reads the cached user, so this must run only once userEntityValid is true, as Update
        // ensures.
        int userId = NorvoTorCache.instance.User.id;
        NorvoTorService.instance.DoPushRegister(userId, deviceToken, platformCode, delegate (WWWResponse response)
        {
            if (response.IsResponseValid())
            {
                GenericResponse gr = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
                Debug.Log("OnRegistrationResult: " + gr.success);
                if (callback != null)
                {
                    callback(true);
                }

            }
            else
            {
                if (callback != null)
                {
                    callback(true);
                }
                Debug.Log("OnRegistrationResult invalid response");
            }

        });
    }


}
