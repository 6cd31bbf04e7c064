using UnityEngine;
using UnityEngine.Events;

///-------------------------------------
/// <summary>
/// This class configures the ImageLoading component.
/// </summary>
///-------------------------------------
[System.Serializable]
public class ImageLoadingRetrieveSuccessEvent : UnityEvent<int, Texture2D> {}

[System.Serializable]
public class ImageLoadingRetrieveInvalidEvent : UnityEvent<int, int, ServicePopUp.ErrorMessageType> {}

/// <summary>
/// Loads a remote image by id into the UITexture on this object and reports success or failure
/// through the two events.
/// </summary>
public class ImageLoading : MonoBehaviour {

	/// <summary>
	/// The minimum width of the texture.
	/// </summary>
	private const int MIN_TEXTURE_WIDTH = 8;
	
	/// <summary>
	/// The image texture.
	/// </summary>
	private UITexture imageTexture;
	
	/// <summary>
	/// True if texture is not null.
	/// </summary>
	private bool hasTexture;
	
	/// <summary>
	/// If the loading indicator is shown.
	/// </summary>
	[Header("Events")]
	public bool showLoadingIndicator;

    /// <summary>
    /// The delay effect icon
    /// </summary>
    public bool useTween = true;
	
	/// <summary>
	/// The image loading retrieve successful event.
	/// </summary>
	public ImageLoadingRetrieveSuccessEvent imageLoadingRetrieveSuccessEvent;
	
	/// <summary>
	/// The image loading retrieve invalid event.
	/// </summary>
	public ImageLoadingRetrieveInvalidEvent imageLoadingRetrieveInvalidEvent;
	
	/// <summary>
	/// The color tint.
	/// </summary>
	[Header("UI")]
	public Color tint = Color.white;
	
	/// <summary>
	/// Gets the texture loaded.
	/// </summary>
	/// <value>The texture loaded.</value>
	[HideInInspector]
	public Texture2D textureLoaded { get; set; }
	
	/// <summary>
	/// The image identifier.
	/// </summary>
	private int _imageId;
	
	/// <summary>
	/// Gets the texture.
	/// </summary>
	/// <returns>Texture.</returns>
	public Texture2D GetTexture() {
		return textureLoaded;
	}
	
	/// <summary>
	/// Loads the image with identifier.
	/// </summary>
	/// <param name="imageId">Image identifier.</param>
	/// <param name="delay">Delay.</param>
	public void LoadImageWithId(int imageId, float delay) {		
		_imageId = imageId;

		// The id is stored in a field because Invoke cannot pass arguments; a second call before
		// the delay ends replaces it.
		Invoke("LoadImage", delay);
	}

    private void LoadImage()
    {
        LoadImageWithId(_imageId);
    }

	private void ImageTweenComplete() {
		// Called when the first icon tween finishes; the texture is set and a second tween runs
		// with no completion callback.
		SetTexture();
		ServiceInput.ITweenAnimationIcon(gameObject, 1f, string.Empty, gameObject);
	}

	/// <summary>
	/// Loads the image with identifier.
	/// </summary>
	/// <param name="imageId">Image identifier.</param>
	public void LoadImageWithId(int imageId) {
		// Looked up on each load, so the object may gain or lose its UITexture between loads.
		imageTexture = GetComponent<UITexture>();
		hasTexture = imageTexture != null;

		//Handle Error:
		var errorMessageCode = -1;
		var errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		
		if(!ServiceInput.IsInternetReachability()) {
			// Code 1000 with HttpError is reported when there is no connection, and no request is
			// sent.
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			imageLoadingRetrieveInvalidEvent.Invoke (imageId, errorMessageCode, errorMessageCodeType);
		} else {
			if(showLoadingIndicator)
				PanelLoadingScript.Instance.ShowIndicator(true);
			
			NorvoTorService.instance.GetImage(imageId, 
				(WWWResponse response) => 
				{
					// Hidden on every response even when showLoadingIndicator was false.
					PanelLoadingScript.Instance.ShowIndicator(false);
					
					var isValidResponse = false;
					
					// Textures of 8 pixels wide or less are treated as invalid replies and
					// reported as errors.
					if (response.IsResponseValid() && response.Texture.width > MIN_TEXTURE_WIDTH) {
						textureLoaded = response.Texture;
						
						// Without a UITexture the texture is still stored and the success event
						// still fires.
						if(hasTexture) {
	                        if (!useTween) {
	                            SetTexture(textureLoaded, tint);
	                        }else {
								ServiceInput.ITweenAnimationIcon(this.gameObject, 0f, "ImageTweenComplete", this.gameObject);
	                        }
						}
						
						isValidResponse = true;
					}
					
					if(isValidResponse) {
						imageLoadingRetrieveSuccessEvent.Invoke (imageId, textureLoaded);
					}
					else {
						// A narrow texture with a valid response still reports that response
						// status as the error code.
						errorMessageCode = (int) response.httpStatus;
						imageLoadingRetrieveInvalidEvent.Invoke (imageId, errorMessageCode, errorMessageCodeType);
					}
				});
		}
			
			// Runs whether or not a connection is present; the sibling suffix is added only once,
			// so repeated loads do not stack it.
			var indexSuffix = " index_" + transform.GetSiblingIndex().ToString();
			
			if(!gameObject.name.Contains(indexSuffix)) {
				gameObject.name += indexSuffix;
				
				for(var i = 0; i < transform.childCount; i++) {
					transform.GetChild(i).gameObject.name += indexSuffix;
				}
			}
	}

	/// <summary>
	/// Sets the texture.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="tint">Tint.</param>
	public void SetTexture(Texture texture, Color tint) {
		imageTexture.mainTexture = texture;
		imageTexture.color = tint;
		// Unloading and collecting after each swap frees the texture just replaced, at the cost of
		// a frame spike.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Sets the texture.
	/// </summary>
	public void SetTexture() {
		imageTexture.mainTexture = textureLoaded;
		imageTexture.color = tint;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Resets the texture.
	/// </summary>
	public void ResetTexture() {
		// Only clears the flag; the texture already shown stays on screen until it is replaced.
		hasTexture = false;
	}
	
	/// <summary>
	/// Sets the default texture.
	/// </summary>
	/// <param name="textureDefault">Texture default.</param>
	public void SetDefaultTexture(Texture textureDefault) {
		imageTexture = GetComponent<UITexture>();
		SetTexture(textureDefault, Color.white);
	}
}
