// Stand-in for Stan's Assets' Google Cloud Messaging service: registration succeeds with a generated id; the last message is kept until removed.
using System;
using SA.Common.Pattern;

public class GP_GCM_RegistrationResult
{
	public bool IsSucceeded { get; private set; }

	public GP_GCM_RegistrationResult(bool succeeded)
	{
		IsSucceeded = succeeded;
	}
}

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService>
{
	public static Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;
	public static Action<string> ActionCouldMessageLoaded;

	public string registrationId { get; private set; }
	/// <summary>The last push message received ("" when none); set it to make a push arrive.</summary>
	public string lastMessage = "";

	public void Init()
	{
	}

	public void RgisterDevice()
	{
		registrationId = Guid.NewGuid().ToString();
		if (ActionCMDRegistrationResult != null)
			ActionCMDRegistrationResult(new GP_GCM_RegistrationResult(true));
	}

	public void LoadLastMessage()
	{
		if (ActionCouldMessageLoaded != null)
			ActionCouldMessageLoaded(lastMessage);
	}

	public void RemoveLastMessageInfo()
	{
		lastMessage = "";
	}

	/// <summary>Listeners belong to the scene: a new scene subscribes afresh.</summary>
	void OnDestroy()
	{
		ActionCMDRegistrationResult = null;
		ActionCouldMessageLoaded = null;
	}
}
