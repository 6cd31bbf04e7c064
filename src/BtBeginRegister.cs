/*
 * Loads the initial survey from the server and opens the first survey panel. When the device is
 * online it hides the back button, shows the loading indicator and calls
 * NorvoTorService.DoGetInitialSurvey. The callback restores both, then checks the HTTP response
 * and the decoded success flag. On success it caches the response, hands one data item to each
 * survey panel and pushes the first panel onto the stack. On failure it shows an error popup; with
 * no connection it shows the network-error popup and sends no request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BtBeginRegister : MonoBehaviour
{
    [Header("Panel Stack")]
    public PanelStack panelStack;

    [Header("Panel first Survey")]                    
    public PanelAnchor firstPanelSurvey;

    [Header("Button Back")]
    public UIButton buttonBackBeginRegister;

    [Header("Panel Survey")]
    public PanelInitialSurveyScript[] listPanelSurveyScript;

    private void Start()
    {
    }

    private void Update()
    {
        
    }

    public void GetInitialSurveys()
    {
        if (ServiceInput.IsInternetReachability())
        {
            // The back button stays hidden until the callback runs, so the user cannot leave this
            // screen while the request is pending.
            buttonBackBeginRegister.gameObject.SetActive(false);

            //## Set Loader ##
            PanelLoadingScript.Instance.ShowIndicator(true);

            NorvoTorService.instance.DoGetInitialSurvey(response =>
            {
                // The callback restores the button and loader first, so they come back on every
                // server reply, whether it succeeds or fails.
                buttonBackBeginRegister.gameObject.SetActive(true);

                //## Reset Loader ##
                PanelLoadingScript.Instance.ShowIndicator(false);

                if (response.IsResponseValid())
                {                                                                  
                    UserSurveyResponse initialSurveyResponse = WWWResponse.DeserializeResponse<UserSurveyResponse>(response.text);
                    
                    if (initialSurveyResponse.success)
                    {
                        //## Fill in Object Local with information.   
                        NorvoTorCache.instance.initialSurveyResponse = initialSurveyResponse;
                        // The panels are filled before the first one is pushed, so it already
                        // holds its data when it opens.
                        SendInitialSurveyToThePanel (initialSurveyResponse);

                        //## Open first Panel Survey ##
                        panelStack.AddToStack(firstPanelSurvey.gameObject);
                    }
                    else
                    {                        
                        // An unsuccessful reply with an error code of zero or below shows no
                        // popup, and the screen simply stays as it is.
                        if (initialSurveyResponse.errorMessageCode > 0)
                        {
                            ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.ApplicationError, initialSurveyResponse.errorMessageCode, false);                            
                        }                                                                 
                    }
                }
                else
                {
                    // When the response is not valid, the HTTP status code stands in as the error
                    // code passed to the popup.
                    ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.ApplicationError, (int)response.httpStatus, false);
                }
            });
        }
        else
        {
            //## Show No Internet Message ##\\
            ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.HttpError, ServicePopUp.NETWORK_ERROR_CODE, false);
        }            
    }

    public void SendInitialSurveyToThePanel(UserSurveyResponse initialSurveyResponse)
    {
        // Data item i goes to panel i, so listPanelSurveyScript needs at least data.Length entries
        // or the indexing throws. Extra panels receive nothing.
        for (int i = 0; i < initialSurveyResponse.data.Length; i++)
        {
           listPanelSurveyScript [i].GetInfo (initialSurveyResponse.data[i]);                
        }
    }

}
