/*
 * Saves one survey answer: SetParameters stores the two ids, and SetPlayerPrefs then merges them
 * into the player preferences.
 */
using UnityEngine;

public class AddPlayerPref : MonoBehaviour 
{
    private int questionId;
    private int answerId;


    [Header("Debug")]
    public bool isDebug = true;

	void Start () 
    {}
	
	void Update () 
    {}

    public void SetPlayerPrefs()
    {
            // Question 3 with answer 7 gives the key initialSurvey_3 and the value "7".
            PlayerPrefUtil.Merge(string.Format("initialSurvey_{0}", questionId), string.Format("{0}", answerId));
    }

    public void SetParameters(int questionId, int answerId)
    {
        this.questionId = questionId;
        this.answerId = answerId;
    }
}
