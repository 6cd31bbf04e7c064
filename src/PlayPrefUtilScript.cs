/*
 * Writes the key/value pair set in the Inspector through PlayerPrefUtil.Merge whenever
 * SetPlayerPref is called, for example from a button event.
 */
using UnityEngine;

public class PlayPrefUtilScript : MonoBehaviour {

	[Header("PlayerPref K/V")]
	public string key;
	public string value;

	public void SetPlayerPref()
	{
		PlayerPrefUtil.Merge (key, value);
	}
}
