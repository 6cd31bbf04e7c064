using UnityEngine;

public class TargetFrameRateScript : MonoBehaviour {
    
	public int framerateIOS = 60;
	public int framerateAndroid = -1;
	
	// Use this for initialization
	void Awake () 
	{		
		#if UNITY_IPHONE
		Application.targetFrameRate = framerateIOS;
        #endif
        
		#if UNITY_ANDROID
		Application.targetFrameRate = framerateAndroid;
        #endif
		
		#if UNITY_EDITOR
		Application.targetFrameRate = framerateAndroid;
        #endif
        
	}
}
