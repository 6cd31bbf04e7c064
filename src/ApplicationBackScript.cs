using UnityEngine;

/// <summary>
/// Back key pops the top panel but always leaves the last one; needs a PanelStack on the same
/// object.
/// </summary>
public class ApplicationBackScript : MonoBehaviour {

    private PanelStack panelStack;

    // Use this for initialization
    void Start ()
    {
        panelStack = this.GetComponent<PanelStack>();
        
    }


    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (panelStack.stack.Count > 1)
            {
                panelStack.RemoveFromStack();
            }
        }
    }
}
