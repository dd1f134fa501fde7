/*
 * Slides the object along x at -200 y and 900 z toward a point one seventh of the camera's
 * half-width right of centre. It starts three times as far out and removes this component on
 * arrival.
 */
using UnityEngine;

namespace SuperNumbers.MiniGames.ConveyerGame
{
    public class ConveyerController : MonoBehaviour
    {
        bool _isFinished = false;
        private float offset;
        private Vector3 _neededPos;
        private float _speed = 1500f;

        /// <summary>
        /// GetFinishPos must run first because it sets offset. With size 400 and aspect 1.75,
        /// offset is 100, so the object goes from x 300 to 100.
        /// </summary>
        void Awake()
        {
            _neededPos = GetFinishPos();
            transform.localPosition = new Vector3(offset * 3, -200, 900);
        }

        void Update()
        {
            if (transform.localPosition == _neededPos)
            {
                _isFinished = true;
            }
            if (_isFinished) {
                // Only this component is destroyed, not the GameObject, so the object stays at its
                // target.
                Destroy (this);
            }
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _neededPos, Time.deltaTime * _speed);
        }

        private Vector3 GetFinishPos()
        {
            float cameraVert = Camera.main.orthographicSize;
            float cameraHoriz = Camera.main.aspect * cameraVert;
            offset = cameraHoriz/7;
            Vector3 endPoint = Vector3.zero;
            endPoint.x = offset;
            endPoint.y = -200;
            endPoint.z = 900;

            return endPoint;
        }
    }
}
