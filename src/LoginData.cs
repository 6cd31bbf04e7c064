using System;

/// <summary>
/// Item of LoginResponse.data.
/// </summary>
[Serializable]
public class LoginData
{
    public User user;
    public PlatformCategory[] platformCategoryList;

    public LoginData()
    {

    }
}
