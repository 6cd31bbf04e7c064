/*
 * At start, makes either the tutorial or the login panel the root of the panel stack and
 * deactivates the other one.
 */
using UnityEngine;

public class SetRootGame : MonoBehaviour {
    
	public GameObject rootGameObjectTutorial; 
	public GameObject rootGameObjectLogin;
	public bool isFirstAccess;   
    public PanelStack panelStack;
   
	

	// Use this for initialization
	void Start () {
        // A first access starts at the tutorial; otherwise the login panel is used.
        if (isFirstAccess)
        {
			rootGameObjectLogin.SetActive (false);
			panelStack.setRootGameObject (rootGameObjectTutorial);
        }
        else
        {
			rootGameObjectTutorial.SetActive (false);
			panelStack.setRootGameObject (rootGameObjectLogin);
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
