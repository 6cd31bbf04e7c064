/*
 * Drives a mascot object that scales with a reference UI widget, slides toward a target transform
 * and forwards an animation choice to its Animator. Init copies the chosen scale mode, records the
 * starting scale and finds the Animator; the scale mode then picks whether ChangeScale runs at
 * Start, on enable or every frame. Position follows a small state cycle: while IDLE it snaps to
 * the start transform and schedules a switch to SHOW, while SHOW or HIDE it eases toward
 * refTransformPosition, which Show and Hide shift by animationOffset. A prefab from an asset
 * bundle can replace the child model, after which its Animator receives the animation parameter.
 */
using System;
using UnityEngine;

public class MascotteDefaultScript : MonoBehaviour {
    public enum AnimationType
    {
        Win,
        Loose,
        Happy,
        TellArms,
        Indicate,
        Idle
    }

    public enum ScaleUpdateMode
    {
        Update,
        Start,
        OnEnable
    }

    [Header("Scale resize")]
    public UIWidget refWidget;
    public Vector2 refSize;
    public ScaleUpdateMode scaleUpdateMode;

    [Header("Animate position")]
    public bool enableAnimatePosition = true;
    public Transform refTransformPosition;
    public Transform refTransformStartPosition;
    public Vector3 animationOffset;
    public float animationLerpShowFactor;
    public float animationLerpHideFactor;

    [Header("Animation")]
    public AnimationType animationType = AnimationType.Idle;

    [Header("AssetBundle")]
    public bool useAssetBundle = false;

    private Vector3 _startScale;
    /// <summary>
    /// Copied from scaleUpdateMode in Init, so OnEnable only scales on enables that happen after
    /// Init has run.
    /// </summary>
    private ScaleUpdateMode _scaleUpdateMode;
    private AnimationStatus _animationStatus;
    private Vector3 refTransformPositionInit;

    private Animator _animator;

    void Start () {
        Init ();
        if (_scaleUpdateMode == ScaleUpdateMode.Start) {
            ChangeScale ();
        }
    }
    
    public void SetAssetBundle(AssetBundle assetBundle) {
        if (useAssetBundle && assetBundle != null) {
            // Looks up an asset named "MASCOTTE" and casts it to GameObject before swapping it in.
            UnityEngine.Object gmTarget = assetBundle.LoadAsset ("MASCOTTE");
            if (gmTarget != null) {
                ChangeMascotte ((GameObject)gmTarget);
            }
        }
    }

    void OnEnable () {
        if (_scaleUpdateMode == ScaleUpdateMode.OnEnable) {
            ChangeScale ();
        }
    }

    public void Init () {
        _scaleUpdateMode = scaleUpdateMode;
        // Baseline for ChangeScale; the ratio always multiplies this value, not the current scale.
        _startScale = transform.localScale;

        _animator = GetComponentInChildren<Animator> ();

        ChangeAnimation(animationType);
    }

    public void ChangeAnimation(AnimationType animationType) {
        if (_animator != null) {
            this.animationType = animationType;
            if (useAssetBundle) {
                // The parameter is only pushed for asset bundle mascots; otherwise only the field
                // changes.
                _animator.SetInteger ("animationType", (int)this.animationType);
            }
        }
    }

    public void ChangeMascotte(GameObject newMascottePrefab) {
        if (transform.childCount > 0) {
            for (int i = 0; i < transform.childCount; i++) {
                // Every current child is destroyed so the new prefab becomes the only visible
                // model.
                Destroy (transform.GetChild (i).gameObject);
            }
        }

        GameObject go = Instantiate<GameObject> (newMascottePrefab, transform);
        go.transform.localPosition = Vector3.zero;

        // The Animator is taken from the new instance, so later ChangeAnimation calls reach it.
        _animator = go.GetComponent<Animator>();
    }

    // Update is called once per frame
    public void Update () {
        if (_scaleUpdateMode == ScaleUpdateMode.Update) {
            ChangeScale ();
        }

        if (enableAnimatePosition) {
            AnimatePosition ();
        }

        // Runs every frame so a value set on animationType in the inspector reaches the Animator.
        ChangeAnimation(animationType);
    }

    public void Toggle () {
        if (_animationStatus.Equals (AnimationStatus.HIDE)) {
            Show ();
        } else if (_animationStatus.Equals (AnimationStatus.SHOW)) {
            Hide ();
        }
    }

    void ChangeScale () {
        float refWidth = refWidget.localSize.x;
        // With a widget 1080 wide and refSize.x of 540 the ratio is 2, doubling the start scale.
        float ratio = refWidth / refSize.x;

        transform.localScale = new Vector3 (ratio * _startScale.x, ratio * _startScale.y, ratio * _startScale.z);
    }

    void AnimatePosition () {
        if (!_animationStatus.Equals (AnimationStatus.IDLE)) {
            float lerpFactor = 1;
            if (_animationStatus.Equals (AnimationStatus.SHOW))
                lerpFactor = animationLerpShowFactor;
            else if (_animationStatus.Equals(AnimationStatus.HIDE))
                lerpFactor = animationLerpHideFactor;

            // The factor is the fraction of distance left after one second; with 0.1 and a
            // half-second frame, 1 - 0.316 = 0.684 of the gap is covered.
            transform.position = Vector3.Lerp (transform.position, refTransformPosition.position, 1 - Mathf.Pow (lerpFactor, Time.deltaTime));
        } else {
            transform.position = refTransformStartPosition.position;
            // Waits about five frames' time before recording the target position and starting the
            // SHOW phase.
            Invoke ("SetRefTransformPositionInit", Time.deltaTime * 5);
        }
    }

    void SetRefTransformPositionInit(){
        _animationStatus = AnimationStatus.SHOW;
        refTransformPositionInit = refTransformPosition.position;
    }

    void Show() {
        gameObject.SetActive (true);
        refTransformPosition.position = refTransformPositionInit + animationOffset;
        _animationStatus = AnimationStatus.SHOW;
    }

    void Hide() {
        // Hide aims below the recorded position by the offset, then disables the object.
        refTransformPosition.position = refTransformPositionInit - animationOffset;
        _animationStatus = AnimationStatus.HIDE;
        gameObject.SetActive (false);
    }

    public enum AnimationStatus
    {
        IDLE,
        SHOW,
        HIDE
    }
}
