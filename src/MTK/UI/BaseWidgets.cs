using System.Collections;
using UnityEngine;

namespace MTK
{
    /// <summary>A dialog that blocks the game until it is answered.</summary>
    public class BaseParentalGateController : MonoBehaviour
    {
        protected bool _isDestroying;
    }

    /// <summary>A button that runs DoAction when a tap through TouchKit hits its collider.</summary>
    [RequireComponent(typeof(Collider))]
    public abstract class BaseSelectedButtonWidget : MonoBehaviour
    {
        public Camera workCamera;

        private Collider _collider;
        private TKTapRecognizer _recognizerTap;

        protected abstract void DoAction();

        private void Awake()
        {
            _collider = GetComponent<Collider>();
            StartCoroutine(AsyncInitRecognizer());
        }

        // Added a frame later, so the recognizer comes after any switch-off by the dialog that holds the button.
        private IEnumerator AsyncInitRecognizer()
        {
            yield return null;
            _recognizerTap = new TKTapRecognizer(0.7f, 6f);
            _recognizerTap.gestureRecognizedEvent += OnTap;
            TouchKit.addGestureRecognizer(_recognizerTap);
        }

        private void OnTap(TKTapRecognizer r)
        {
            if (_collider == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (workCamera == null && Camera.allCamerasCount >= 1)
            {
                workCamera = Camera.allCameras[0];
            }
            RaycastHit hit;
            if (workCamera != null && _collider.Raycast(workCamera.ScreenPointToRay(r.touchLocation()), out hit, 10000f))
            {
                DoAction();
            }
        }

        private void OnDestroy()
        {
            if (_recognizerTap != null)
            {
                TouchKit.removeGestureRecognizer(_recognizerTap);
                _recognizerTap = null;
            }
        }
    }
}
