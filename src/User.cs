using System;

/// <summary>
/// The logged-in user. gender is "M" or "F", birthDate is "yyyy-MM-dd".
/// </summary>
[Serializable]
public class User
{
    public int id;
    public string username;
    public string email;
    public string name;
    public string surname;
    public string gender;
    public string birthDate;
    public string city;
    public bool initialSurveyDone;

    public User()
    {

    }
}
