/*
 * Drives a tappable sign. Two frames after Awake, it registers a full-screen tap recognizer and an
 * any-touch recognizer with TouchKit, and each recognized tap is raycast against this object's
 * collider. A hit broadcasts OpenApp on "mg_fvtAction"; a miss broadcasts CloseUIView, or quits
 * when no listener is registered. An optional coroutine wobbles the scale at random intervals
 * until a touch arrives, and OnDestroy removes both recognizers and restores the multitouch
 * setting.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Табличка для перехода в основной проект
/// -Реготирует на один тап
/// -Если действие на область с основным проектом - открывает основной проект
/// -Если действие за областью основного проекта - закрывает табличку
/// </summary>
[RequireComponent (typeof (Collider))]
[DisallowMultipleComponent]
public class FVTSwitchAppButton : MonoBehaviour
{
    void Awake ()
    {
        _initialScale = transform.localScale;
        _collider = GetComponent<Collider> ();
        // Falls back to the first camera in Camera.allCameras when none is assigned in the
        // Inspector.
        if (workCamera == null && Camera.allCamerasCount >= 1)
            workCamera = Camera.allCameras [0];

        StartCoroutine (AsyncInitRecognizer ());

        if (enabledEffect)
            StartCoroutine (AsyncReactionEffect ());
    }

    public float inactivityTime = 2f;
    [Header ("Wobble effect кнопки:")] public TouchEffectParameters touchEffect = new TouchEffectParameters ();

    #region private

    private Vector3 _initialScale = Vector3.one;
    public bool enabledEffect = true;
    public Camera workCamera;
    private float _startTime;

    private TKTapRecognizer _recognizerTap;
    private TKAnyTouchRecognizer _recognizer;
    private bool __multiTouchState;
    private bool _isDestroying;
    private bool _isLeaveTouch;
    private Vector2 _mousePos2D;
    private Vector3 _mousePos3D;
    private Collider _collider;
    private Ray _ray;

    #endregion

    IEnumerator AsyncInitRecognizer ()
    {
        // Recognizers are built once; the method returns at once if _recognizerTap already exists.
        if (_recognizerTap != null)
        {
            yield break;
        }
        yield return null;
        yield return null;

        // The previous multitouch setting is saved so OnDestroy can put it back.
        __multiTouchState = Input.multiTouchEnabled;
        Input.multiTouchEnabled = true;

        // The boundary uses the screen size at creation time, so both recognizers cover the whole
        // screen as it was then.
        TKRect boundary = new TKRect (0, 0, Screen.width, Screen.height);

        _recognizer = new TKAnyTouchRecognizer (boundary);
        // Any touch sets _isLeaveTouch, which ends the current wobble, and clears __asyncReaction,
        // which ends the wobble loop after its current pass.
        _recognizer.onEnteredEvent += r => {
            _isLeaveTouch = true;
            __asyncReaction = false;
        };

        _recognizerTap = new TKTapRecognizer (0.7f, 6f);
        _recognizerTap.boundaryFrame = boundary;
        _recognizerTap.gestureRecognizedEvent += r => {

            if (_isDestroying)
            {
                return;
            }

            _mousePos2D = r.touchLocation ();
            _mousePos3D = new Vector3 (_mousePos2D.x, _mousePos2D.y, 0);

            // The tap point becomes a ray through workCamera; only this object's collider is
            // tested, up to 10000 units away.
            _ray = workCamera.ScreenPointToRay (_mousePos3D);

            RaycastHit hit;
            if (_collider.Raycast (_ray, out hit, 10000f))
            {

                if (r.state == TKGestureRecognizerState.Recognized)
                {
                    _isLeaveTouch = true;
                    MgAudioHelper.Click ();

                    // The broadcast is sent only when a listener is registered under this key.
                    if (Messenger.eventTable.ContainsKey ("mg_fvtAction"))
                        Messenger.Broadcast<FVTAction> ("mg_fvtAction", FVTAction.OpenApp);
                }

            }
            else {

                if (r.state == TKGestureRecognizerState.Recognized)
                {
                    // Marks the sign as finishing, so any later tap returns at once.
                    _isDestroying = true;
                    _isLeaveTouch = true;

                    if (Messenger.eventTable.ContainsKey ("mg_fvtAction"))
                        Messenger.Broadcast<FVTAction> ("mg_fvtAction", FVTAction.CloseUIView);
                    else
                        Application.Quit ();
                }

            }
        };

        TouchKit.addGestureRecognizer (_recognizerTap);
        TouchKit.addGestureRecognizer (_recognizer);

        _recognizer.enabled = true;
        _recognizerTap.enabled = true;
    }

    bool __asyncReaction;

    IEnumerator AsyncReactionEffect ()
    {
        if (__asyncReaction)
        {
            yield break;
        }
        __asyncReaction = true;

        var isReaction = false;

        while (__asyncReaction)
        {
            // Parameters randomization
            float tw = Random.Range (inactivityTime, inactivityTime + 2.1f);
            // The pause is random between inactivityTime and inactivityTime + 2.1 seconds; with
            // the default of 2, that is 2 to 4.1 seconds.
            yield return new WaitForSeconds (tw);

            _startTime = Time.time;
            isReaction = true;

            // Animate
            while (isReaction && !_isLeaveTouch)
            {
                var tempScale = Vector3.Scale (_initialScale, touchEffect.extraScale);
                // t is the share of touchEffect.duration elapsed since the wobble began.
                // WobbleReaction writes a scale into tempScale and returns false to stop, and the
                // scale from that last call is not applied.
                float t = (Time.time - _startTime) / touchEffect.duration;

                isReaction = touchEffect.WobbleReaction (t, ref tempScale);

                if (isReaction)
                    transform.localScale = tempScale;

                yield return null;
            }

            // Reset
            isReaction = false;
            // After a touch, the scale becomes touchEffect.selectedScale; otherwise it returns to
            // the scale saved in Awake.
            if (_isLeaveTouch)
                transform.localScale = touchEffect.selectedScale;
            else
                transform.localScale = _initialScale;
        }
    }

    private void OnDestroy ()
    {
        Input.multiTouchEnabled = __multiTouchState;

        if (_recognizer != null)
            TouchKit.removeGestureRecognizer (_recognizer);

        if (_recognizerTap != null)
            TouchKit.removeGestureRecognizer (_recognizerTap);

        _recognizer = null;
        _recognizerTap = null;
    }
}
