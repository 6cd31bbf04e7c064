/*
 * Reads a file from inside the Android APK's assets folder with the WWW class in a coroutine, then
 * hands its text and error to the callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class FrogWWWScript : MonoBehaviour {

	public bool isDebug;

	private string fileName;

	public void GetFileContet (string fileName, UnityAction<WWWResponse> callback) {
		this.fileName = fileName;
		// If the object is inactive, no coroutine starts and the callback never runs.
		if (gameObject.activeInHierarchy) {
			StartCoroutine(GetFileImpl(callback));
		}
	}

	private IEnumerator GetFileImpl(UnityAction<WWWResponse> callback)
	{
		string filePath = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
        if (isDebug)
        {
            Debug.Log("***************************** Frog path: " + filePath);
        }

        WWW www = new WWW(filePath);
 
        yield return www;
        WWWResponse response = new WWWResponse(www.text, www.error, string.Empty);
		www.Dispose();					
		callback.Invoke (response);		
	}
}
