/*
 * Serializable envelope, despite its name: success flag, ContestVoucher items, error message and
 * code.
 */
using System;

[Serializable]
public class UserContestVoucher
{
    public bool success;
    public ContestVoucher[] data;
    public string errorMessage;
    public int errorMessageCode;

    public UserContestVoucher()
    {

    }
}
