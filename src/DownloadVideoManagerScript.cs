using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// DownloadVideoManagerScript have the entire logic of the management of the video, from the download to its removal.
/// </summary>
public class DownloadVideoManagerScript : MonoBehaviour {

	/// <summary>
	/// The first instance wins; later copies still run their own Awake setup but are not reachable
	/// through instance.
	/// </summary>
	public static DownloadVideoManagerScript instance;
	
	[Header("Debug")]
	/// <summary>
	/// If the logs are required.
	/// </summary>
	public bool isDebug; 
	
	/// <summary>
	/// The final path video.
	/// </summary>
	[HideInInspector]
	public string FINAL_PATH_VIDEO;
	
	/// <summary>
	/// Directory name to store the video.
	/// </summary>
	private string DIRECTORY_NAME = "Video";
	
	/// <summary>
	/// The base path video.
	/// </summary>
	private string PATH_BASE_PLAY_VIDEO;
	
	/// <summary>
	/// If the flow of downloading the video is going to be interrupted.
	/// </summary>
	private bool isError;
	
	/// <summary>
	/// The video manager script.
	/// </summary>
	VideoManager videoManager;
	
	/// <summary>
	/// Raises the Awake event.
	/// </summary>
	void Awake() {
		if(instance == null)
			instance = this;
		
		InitialSettingsForVideo();
	}
	
	/// <summary>
	/// Sets the initial settings for the video.
	/// </summary>
	private void InitialSettingsForVideo() {
		PATH_BASE_PLAY_VIDEO = Application.persistentDataPath + "/";
		FINAL_PATH_VIDEO = PATH_BASE_PLAY_VIDEO + DIRECTORY_NAME + "/";
		
		// Any videos left from earlier runs are removed at startup before the folder is created
		// again.
		DeleteVideos();
		
		Directory.CreateDirectory(PATH_BASE_PLAY_VIDEO + DIRECTORY_NAME);
	}
	
	/// <summary>
	/// Downloads the video to URL.
	/// </summary>
	/// <param name="url">URL of the video.</param>
	/// <param name="nameVideo">Name of the video.</param>
	/// <param name="durationVideo">Duration of the video.</param>
	/// <param name="sponsorContentid">Identifier of the sponsor content.</param>
	/// <param name="videoManager">Video manager.</param>
	public void DownloadVideoToURL(string url, string nameVideo, int durationVideo, int sponsorContentid, VideoManager videoManager) {		
		//Handle Error:
		isError = false;
		// Kept so the coroutine and error paths report to the manager of the latest request.
		this.videoManager = videoManager;
		
		if(!ServiceInput.IsInternetReachability()) {
			this.videoManager.videoError.Invoke();
			return;
		}
		
		StartCoroutine(GetVideo(url, nameVideo, durationVideo, sponsorContentid));
	}
	
	/// <summary>
	/// Gets the video.
	/// </summary>
	/// <returns>The video.</returns>
	/// <param name="url">URL.</param>
	/// <param name="nameVideo">Name video.</param>
	/// <param name="durationVideo">Duration video.</param>
	/// <param name="sponsorContentid">Sponsor contentid.</param>
	IEnumerator GetVideo(string url, string nameVideo, int durationVideo, int sponsorContentid){
		UnityWebRequest www = UnityWebRequest.Get(url);
		www.downloadHandler = new DownloadHandlerBuffer();
		// Send starts the request without waiting, so the isError check here only catches failures
		// raised at once.
		www.Send(); 

		if(www.isError){
			videoManager.videoError.Invoke();
			if(isDebug)
				Debug.Log("Error: " + www.error);			
			www.Dispose();
		}else{
			do{
				var progress = www.downloadProgress;
				
				PanelMessagePromoScript.Instance.SliderProgressUpdate(progress);
				
				// Also true when DeleteDownload set isError from outside, which ends the loop at
				// the next check.
				isError = CheckError(www);
				
				// The error itself is reported once, after the loop.
				if(isError) {
					PanelMessagePromoScript.Instance.SliderProgressUpdate(-1f);
				}
				
				if(isDebug) {
					Debug.Log("*************************** Data download: " + www.downloadedBytes);
					Debug.Log("*************************** progress: " + progress);
				}
				
				// Progress is polled once per second, so the slider can lag the download by up to
				// a second.
				yield return new WaitForSeconds(1f);				
			} while(!www.isDone && !isError);
			
			//End Download:
			if(!isError && !CheckError(www)) {
				PanelMessagePromoScript.Instance.SliderProgressUpdate(1f);
				
				byte[] resultVideo = www.downloadHandler.data;
				www.Dispose();
				// The whole video is held in memory in the buffer before it is written to disk.
				SaveVideos (nameVideo, resultVideo);

				// The file URL form is what the player is given; the plain path is used for saving
				// and deleting.
				var pathVideo = "file://" + FINAL_PATH_VIDEO + nameVideo;
				
				if(isDebug) {
					Debug.Log("*************************** finalPath: " + FINAL_PATH_VIDEO);
					Debug.Log("*************************** pathVideo: " + pathVideo);				
				}

				videoManager.PlayVideo(pathVideo, durationVideo, sponsorContentid);
			}else{
				videoManager.videoError.Invoke();
				PanelMessagePromoScript.Instance.SliderProgressUpdate(-1f);
				www.Dispose();
				// Removes any partial file with this name so a later VideoExists check does not
				// find it.
				DeleteFileDenied(FINAL_PATH_VIDEO + nameVideo);
			}
		}
	}
	
	/// <summary>
	/// Saves the videos locally.
	/// </summary>
	/// <param name="nameVideo">Name of the video.</param>
	/// <param name="result">Video save.</param>
	private void SaveVideos(string nameVideo, byte[] result){
		File.WriteAllBytes (FINAL_PATH_VIDEO + nameVideo, result);
	}
	
	/// <summary>
	/// Generates the name of the video from a URL.
	/// </summary>
	/// <returns>The URL.</returns>
	/// <param name="url">URL.</param>
	public string GenerateNameVideo(string url) {
		// Takes everything after the last slash; a URL ending in "/" gives an empty name, and a
		// query string stays in the name.
		var indexStart = url.LastIndexOf("/")+1;

		return url.Substring(indexStart, url.Length - indexStart);
	}
	
	/// <summary>
	/// Determines if the current video already exists.
	/// </summary>
	/// <returns><c>true</c> if the video exists; otherwise, <c>false</c>.</returns>
	/// <param name="pathVideo">Path video.</param>
	public bool VideoExists(string pathVideo) {
		return File.Exists(pathVideo);
	}
	
	/// <summary>
	/// Deletes the video file denied.
	/// </summary>
	/// <param name="pathVideo">Path video.</param>
	public void DeleteFileDenied(string pathVideo){
		if (VideoExists (pathVideo)) {
			File.Delete(pathVideo);
		}
	}
	
	/// <summary>
	/// Deletes the videos.
	/// </summary>
	public void DeleteVideos() {
		if(Directory.Exists(FINAL_PATH_VIDEO))
			Directory.Delete(FINAL_PATH_VIDEO, true);
			
		if(isDebug)
			Debug.Log("****************** Videos delete: " + FINAL_PATH_VIDEO);
	}
	
	/// <summary>
	/// Interrupts the process of downloading the video.
	/// </summary>
	public void DeleteDownload() {
		isError = true;
	}
	
	/// <summary>
	/// Checks the flow of the video.
	/// </summary>
	/// <param name="www">Unitywebrequest.</param>
	private bool CheckError(UnityWebRequest www) {
		bool result = false;
		
		if(!ServiceInput.IsInternetReachability()) {
			result = true;
		}

		if (www.isError) {
			result = true;
			Debug.Log("Error: " + www.error);
		}
		
		// Any status above 200 counts as a failure, including other 2xx and redirect codes.
		if(www.responseCode > 200) {
			result = true;
			Debug.Log("Error: " + www.responseCode);
		}
		
		return result;
	}
}
