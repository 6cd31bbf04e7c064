/*
 * Handles the Escape key. When no popup is flagged open, it shows a new OK/Cancel quit
 * confirmation; otherwise it toggles the anchored call panel. The popupOpened flag is set from
 * outside through PopupOpened, and isOpen keeps a second Escape from stacking another
 * confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DentedPixel;
using UnityEngine.Events;

public class ApplicationQuitScript : MonoBehaviour
{
    public PopupPanel popupOKCancel;

    public PanelAnchor callPanel;

    private bool popupOpened = false;

    bool isOpen = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!popupOpened)
            {
                // isOpen stays true until Cancel is pressed, so repeated Escape presses are
                // ignored while the confirmation is up.
                if(!isOpen)
                {
                    isOpen = true;
                    string title = LanguageLoader.instance.GetWordByPageField("common", "app_title");
                    string body = LanguageLoader.instance.GetWordByPageField("common", "app_exit");
                    PopupPanel tempPopupPanel = popupOKCancel.OpenPopupWithNewInstance(title, body);

                    // Buttons are matched by GameObject name, so renaming btOk or btCancel in the
                    // popup leaves them without listeners.
                    Button[] buttonsTemp = tempPopupPanel.gameObject.GetComponentsInChildren<Button>();
                    foreach (Button item in buttonsTemp)
                    {
                        if (item.gameObject.name.Equals("btOk"))
                        {
                            item.onClick.AddListener(() =>
                            {
                                Application.Quit();
                            });
                        }

                        if (item.gameObject.name.Equals("btCancel"))
                        {
                            item.onClick.AddListener(() =>
                            {
                                isOpen = false;
                                tempPopupPanel.ClosePopupInstance();
                            });
                        }
                    }
                }
            }
            else
            {
                // Reached when another popup has reported itself open through PopupOpened(true).
                callPanel.AnimateAnchorsToggle();
            }
        }
    }

    public void PopupOpened(bool value)
    {
        popupOpened = value;
    }
}
