/*
 * Lets the player share a link or send an app invite through the Facebook SDK and rewards success
 * with either a life or T-dollars. Each public entry point first sets the gainLife flag, which the
 * asynchronous result callbacks read later to choose the reward, so the most recent click decides
 * it. Sharing logs the user in with read permissions when needed before posting, and invites use
 * the Android app url stored by SetUrlInvitation.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FacebookInviteAndShare : MonoBehaviour
{

    public DoGainUserScoreScript doGainUserScoreScript;
    /// <summary>
    /// Shared between the click handlers and the callbacks; true rewards a life, false rewards
    /// T-dollars.
    /// </summary>
    bool gainLife = false;
    private string contentTitle;
    private string contentDescription;
    private string facebookInvitation;

    public void OnFacebookShareClickEarnLife()
    {
        gainLife = true;
        OnFacebookShare();
    }

    public void OnFacebookShareClickEarnTDollars()
    {
        gainLife = false;
        OnFacebookShare();
    }

    public void OnFacebookInviteClickEarnLife()
    {
        SetUrlInvitation();
        gainLife = true;
        OnFacebookInviteClick();
    }

    public void OnFacebookInviteClickEarnTDollars()
    {
        SetUrlInvitation();
        gainLife = false;
        OnFacebookInviteClick();
    }

    private void OnFacebookShare()
    {
        if (!FB.IsLoggedIn)
        {
            List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, (ILoginResult loginResult) =>
            {
                // A cancelled or failed login only logs and shares nothing.
                if (loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error))
                {
                    Debug.Log("ShareLink Error: " + loginResult.Error);
                }
                else
                {
                    Share();
                }
            }); ;
        }
        else
        {
            Share();
        }
    }

    /// <summary>
    /// Loads the localized title and description first, since ShareLink reads those fields.
    /// </summary>
    void Share()
    {
        GetMessageToShare();
        FB.ShareLink(
            new Uri(NorvoTorService.instance.FACEBOOK_SHARE),
            contentTitle,
            contentDescription,
            new Uri(NorvoTorService.instance.URL_IMAGE_SHARE),
            ShareCallback);
    }

    /// <summary>
    /// The reward branch runs only when the result is neither cancelled nor errored and carries no
    /// post id; a returned post id is only logged. For T-dollars, the callback passed to
    /// DoGainTDollars closes the earn popup.
    /// </summary>
    void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            if (gainLife)
            {
                doGainUserScoreScript.DoGainLife();
            }
            else
            {
                doGainUserScoreScript.DoGainTDollars(() =>
                {
                    PopUpManagerScript.instance.popupEarnsTdollars.DoClosePopUp();
                });
            }
            Debug.Log("ShareLink success!");
        }
    }

    /// <summary>
    /// Uses facebookInvitation, which the Earn entry points set before calling this.
    /// </summary>
    public void OnFacebookInviteClick()
    {
        FB.Mobile.AppInvite(new Uri(facebookInvitation), new Uri(NorvoTorService.instance.URL_IMAGE_SHARE), AppInviteCallback);
    }

    /// <summary>
    /// Same reward choice as ShareCallback, but without the post id case: any result that is not
    /// cancelled or errored is rewarded.
    /// </summary>
    private void AppInviteCallback(IAppInviteResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("InviteLink Error: " + result.Error);
        }
        else
        {
            if (gainLife)
            {
                doGainUserScoreScript.DoGainLife();
            }
            else
            {
                doGainUserScoreScript.DoGainTDollars(() =>
                {
                    PopUpManagerScript.instance.popupEarnsTdollars.DoClosePopUp();
                });
            }
            Debug.Log("InviteLink success!");
        }
    }

    private void GetMessageToShare()
    {
        contentTitle = LanguageLoader.instance.GetWordByPageField("facebook", "title_share");
        contentDescription = LanguageLoader.instance.GetWordByPageField("facebook", "description_share");
    }

    private void SetUrlInvitation()
    {
        facebookInvitation = NorvoTorService.instance.URL_APP_ANDROID;
    }
}
