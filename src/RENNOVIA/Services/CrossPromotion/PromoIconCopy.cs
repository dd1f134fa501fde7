/*
 * A placed promo icon that knows its app id. It can be reparented, resized against its base size
 * or destroyed, and it loops its first animation clip through a helper built in Awake.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
    /// <summary>A copy of a promo icon placed in the scene.</summary>
    public class PromoIconCopy : MonoBehaviour
    {
        /// <summary>Plays the icon's idle animation, looped.</summary>
        public class AnimationController
        {
            private readonly Animation _animation;

            public AnimationController(Animation animation)
            {
                _animation = animation;
            }

            public void Run()
            {
                // Without an Animation or any clips, Run does nothing.
                if (_animation != null && _animation.clips.Count > 0)
                {
                    _animation.wrapMode = WrapMode.Loop;
                    _animation.Play(_animation.clips[0].name);
                }
            }
        }

        public AnimationController animationController;
        public string appId;
        /// <summary>The icon's size at scale one.</summary>
        public Vector3 baseSize = Vector3.one;

        private void Awake()
        {
            animationController = new AnimationController(GetComponent<Animation>());
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            transform.SetParent(parent, worldPositionStays);
        }

        /// <summary>Scales the icon to the size.</summary>
        public void SetSize(Vector3 size)
        {
            // Example: baseSize (2, 1, 1) and size (4, 3, 1) give scale (2, 3, 1).
            transform.localScale = new Vector3(size.x / baseSize.x, size.y / baseSize.y, size.z / baseSize.z);
        }

        public void DestroyThisCopy()
        {
            Destroy(gameObject);
        }
    }
}
