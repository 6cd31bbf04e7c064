using UnityEngine;

public class DebugEnabler : MonoBehaviour {

    public GameObject[] gos;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Switches on the listed objects in Awake, before any Start runs. A null entry throws.
    /// </summary>
    void Awake()
    {
        foreach(GameObject go in gos)
        {
            go.SetActive(true);
        }
    }
}
