/*
 * Links a shadow object to its slot position and scale. Each setter writes through to the object's
 * transform.
 */
using UnityEngine;

namespace MiniGames.HideAndSeek
{
    public class CharacterModel
    {
        public GameObject characterObj;
        public GameObject characterShadow;

        private Vector3 _localPosition;
        /// <summary>
        /// The setter applies a value only when characterObj exists and the value differs,
        /// otherwise it drops it. Names containing "4" shift 56 right, and the getter returns the
        /// shifted value.
        /// </summary>
        public Vector3 localPosition
        {
            get { return _localPosition; }
            set
            {
                if (characterObj && _localPosition != value)
                {
                    if (characterObj.name.Contains("4"))
                    {
                        value +=new Vector3(56f,0f,0f);
                    }
                    characterObj.transform.localPosition = value;
                    _localPosition = value;
                }
            }
        }

        private Vector3 _localScale;
        public Vector3 localScale
        {
            get { return _localScale; }
            set
            {
                if (characterObj && _localScale != value)
                {
                    characterObj.transform.localScale = value;
                    _localScale = value;
                }
            }
        }
    }
}
