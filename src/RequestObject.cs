/*
 * Request bodies for login, FB login, registration, survey answers, user updates, tour answers and
 * contest form fields. Each holds public fields that Serialize turns into JSON through
 * JsonUtility, so field names become the JSON keys. Login requests read storeProvenance and
 * apiVersion from NorvoTorService.instance when built, so that service must exist first. The other
 * requests take every value from their arguments.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

#region LOGIN 
//-----------LOGIN-----------

public class LoginRequest : JsonSerializeI<LoginRequest> {

	public string username;
	public string password;
    public string storeProvenance;
    public string apiVersion;

    /// <summary>
    /// Throws NullReferenceException if NorvoTorService.instance is not yet set, since both service
    /// values are read here.
    /// </summary>
    public LoginRequest(string username, string password) {
		this.username = username;
		this.password = password;
        this.storeProvenance = NorvoTorService.instance.STORE_PROVENANCE;
        this.apiVersion = NorvoTorService.instance.API_VERSION;
    }

    [Serializable]
    public class PlatformID {
        public int id;

        public PlatformID ( int id ) {
            this.id = id;
        }
    }


    /// <summary>
    /// JsonUtility writes only the public fields; nested type declarations do not appear in the
    /// JSON.
    /// </summary>
    public string Serialize ( ) {
        return JsonUtility.ToJson(this);
    }
	
}

public class LoginFBRequest : JsonSerializeI<LoginRequest> {
    public string username;
    public string birthDate;
    public string email;
    public string firstName;
    public string lastName;
    public string token;
    public string newToken;
    public string storeProvenance;
    public string apiVersion;
    public bool deviceFirstAccess;

    public LoginFBRequest()
    {
        this.storeProvenance = NorvoTorService.instance.STORE_PROVENANCE;
        this.apiVersion = NorvoTorService.instance.API_VERSION;
    }


    /// <summary>
    /// Unlike the parameterless constructor, this one leaves storeProvenance, apiVersion and
    /// birthDate unset, so they serialize with their defaults unless assigned afterwards.
    /// </summary>
    public LoginFBRequest(string username, string email, string firstName, string lastName, string token, string newToken, bool deviceFirstAccess)
    {
        this.username = username;
        this.email = email;
        this.firstName = firstName;
        this.lastName = lastName;
        this.token = token;
        this.newToken = newToken;
        this.deviceFirstAccess = deviceFirstAccess;
    }
    
    [Serializable]
    public class PlatformID
    {
        public int id;

        public PlatformID(int id)
        {
            this.id = id;
        }
    }


    public string Serialize()
    {
        return JsonUtility.ToJson(this);
    }
}

public class RegisterRequest : JsonSerializeI<RegisterRequest>
{

    public string username;
    public string password;
    public string email;
    public string name;
    public string surname;
    public string gender;
    public string birthDate;
    public string city;
    public string lang;
    public string redeemCode;

    public string apiVersion;


    /// <summary>
    /// apiVersion comes from the caller here rather than from NorvoTorService, so the caller
    /// decides which version is sent.
    /// </summary>
    public RegisterRequest(string username, string password, string email, string name, string surname,
        string gender, string birthDate, string city, string lang, string redeemCode, string apiVersion)
    {


        this.username = username;
        this.password = password;
        this.email = email;
        this.name = name;
        this.surname = surname;
        this.gender = gender;
        this.birthDate = birthDate;
        this.city = city;
        this.lang = lang;
        this.redeemCode = redeemCode;

        this.apiVersion = apiVersion;
    }


    [Serializable]
    public class PlatformID
    {
        public int id;

        public PlatformID(int id)
        {
            this.id = id;
        }

    }

    public string Serialize()
    {
        return JsonUtility.ToJson(this);
    }
}
#endregion

#region SURVEY 
//-----------------SURVEY----------------------------

[Serializable]
public class UserSurveyRequest: JsonSerializeI<UserSurveyRequest> {
    
    public int userId;
    /// <summary>
    /// The constructor leaves this null, so the caller fills it with surveyId/surveyAnswerId pairs
    /// before serializing.
    /// </summary>
    public ArraySurveyInitial[] userSurveyAnswerValues;

    [Serializable]
    public struct ArraySurveyInitial
    {
        public int surveyId;
        public int surveyAnswerId;
    }

    public UserSurveyRequest() {
       
	}

	public string Serialize ( ) {
		return JsonUtility.ToJson(this);
	}
}

/// <summary>
/// Reply envelope with the same success, errorMessage and errorMessageCode fields as the model
/// responses; its data holds Survey records.
/// </summary>
[Serializable]
public class UserSurveyResponse {
    public bool success;
    public Survey[] data;
    public string errorMessage;
    public int errorMessageCode;

    public UserSurveyResponse() {

    }
}

#endregion



#region USER 
//----------------USER-----------------------

[Serializable]
public class UserRequest:JsonSerializeI<UserRequest> {
   
    public int id;
	public string username;
	public string email;
	public string name;
	public string surname;
	public string gender; 
	public string birthDate;
    public string city;

    /// <summary>
    /// Carries the user id alongside profile fields; unlike RegisterRequest, it has no password,
    /// redeem code or language.
    /// </summary>
    public UserRequest( int id, string username, string email, string name, string surname, 
		string gender, string birthDate, string city) {
        this.id = id;
        this.username = username;
        this.email = email;
        this.name = name;
        this.surname = surname;
        this.gender = gender;
        this.birthDate = birthDate;
        this.city = city;
    } 

    public string Serialize ( ) {
		return JsonUtility.ToJson(this);
	}
}

#endregion



#region ANSWER 
//----------------ANSWER---------------------
[Serializable]
public class AnswerRequest : JsonSerializeI<AnswerRequest>
{
    public int userId;
	public int tourId;
	public int tourItemId;
    public int[] tourItemAnswerId;
    public AnswerParams[] userTourItemParams;
	public int platformId;
    public bool skipMiniGame;

    /// <summary>
    /// Single-answer form: the answer id and one key/value param are wrapped into one-element
    /// arrays, and skipMiniGame stays false. For example, answer 7 with key k and value v
    /// serializes as tourItemAnswerId [7] plus one AnswerParams entry.
    /// </summary>
    public AnswerRequest(int userId, int tourId, int tourItemId, int tourItemAnswerId, string paramKey, string paramValue)
    {
        this.userId = userId;
		this.tourId = tourId;
        this.tourItemId = tourItemId;
        this.tourItemAnswerId = new int[] {tourItemAnswerId};
        this.userTourItemParams = new AnswerParams[] {new AnswerParams(paramKey, paramValue)};
    }

    /// <summary>
    /// Multi-answer form: the arrays are stored by reference, not copied, so later changes to them
    /// show up when Serialize runs. Neither constructor sets platformId, so it stays 0 unless
    /// assigned.
    /// </summary>
    public AnswerRequest(int userId, int tourId, int tourItemId, int[] tourItemAnswerId, AnswerParams[] userTourItemParams, bool skipMiniGame)
    {
        this.userId = userId;
		this.tourId = tourId;
        this.tourItemId = tourItemId;
        this.tourItemAnswerId = tourItemAnswerId; 
        this.userTourItemParams = userTourItemParams;
        this.skipMiniGame = skipMiniGame;
    }

    /// <summary>
    /// Needs [Serializable] so JsonUtility writes its fields inside userTourItemParams; the
    /// parameterless constructor lets it be built empty.
    /// </summary>
    [Serializable]
    public class AnswerParams
    {
        public string paramKey;
        public string paramValue;

        public AnswerParams()
        {
            
        }

        public AnswerParams(string paramKey, string paramValue)
        {
            this.paramKey = paramKey;
            this.paramValue = paramValue;
        }
    }

	public string Serialize ( ) {
		return JsonUtility.ToJson(this);
	}
}

#endregion



#region ContestFormField 
//----------------Form Field Contest---------------------

[Serializable]
public class UserContestFormFieldRequest : JsonSerializeI<UserContestFormFieldRequest>
{
    public int userId;
	public int contestId;
	public string[] keysForm;
    public string[] valuesForm;
	
    /// <summary>
    /// Both form arrays are kept by reference and sent in their array order.
    /// </summary>
    public UserContestFormFieldRequest(int userId, int contestId, string[] keysForm,string[] valuesForm)
    {
        this.userId = userId;
        this.contestId = contestId;
        this.keysForm = keysForm;
        this.valuesForm= valuesForm;
	}
	
	public string Serialize ( ) {
		return JsonUtility.ToJson(this);
	}
}

#endregion
