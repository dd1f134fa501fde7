/*
 * Drives a scrolling carousel from a PlayMaker state: each frame it reads the scrolled object's
 * negated x and scrubs a named animation to match. When that position enters another bucket of
 * Length units, it rotates the characters one slot along the spawn points. A rotation removes the
 * object at the outgoing end, shifts each slot's first child one place toward that end, and seats
 * the neighbouring entry from SpawnpointInitialization's list at the incoming end. While the state
 * runs, a language-change message sends an FSM event and notifies CrossManager.
 */
using JalroVia.Carousel;
using HutongGames.PlayMaker;
using RENNOVIA.Services.CrossPromotion;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Monster_Transform")]
    public class ReinitSpawnpoints : FsmStateAction
    {
        public FsmOwnerDefault GOWithAnim;
        [UIHint(UIHint.Variable)]
        public FsmString animName;
        public FsmGameObject GOWithBobruyskScript;
        public FsmBool dontneedtosdwig = false;
        public GameObject[] spawnPoints;
        public FsmInt Length;
        private float _pos;
        private float _lastPos;
        private float _time;
        private float _length;
        private Animation _anim;
        private AnimationState _state;
        private GameObject _goAnim;
        private GameObject _goScrolled;
        private List<string> charCollection = new List<string>();

        public override void OnEnter()
        {
            charCollection = SpawnpointInitialization.charCollection;
            _goAnim = Fsm.GetOwnerDefaultTarget(GOWithAnim);
            _goScrolled = GOWithBobruyskScript.Value;
            _anim = _goAnim.GetComponent<Animation>();
            _state = _anim[animName.Value];
            _length = _state.length;
            // Starting _lastPos here keeps the first update from seeing a bucket change; otherwise
            // _lastPos keeps the value from the previous run of the state, 0 at first.
            if (dontneedtosdwig.Value)
            {
                _lastPos = -_goScrolled.transform.position.x;
            }
            Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChangedMsg);
        }

        public override void OnExit()
        {
            if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg))
            {
                Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChangedMsg);
            }
        }

        public override void OnUpdate()
        {
            _pos = -_goScrolled.transform.position.x;
            // Only the bucket number matters, so a jump across several buckets in one frame still
            // shifts by a single slot.
            if (GetNum(_pos, Length.Value) != GetNum(_lastPos, Length.Value))
            {
                // A falling position (x growing) shifts characters toward the last slot and adds
                // the previous list entry at slot 0; a rising one shifts toward slot 0 and adds
                // the next entry at the last slot.
                if (_pos < _lastPos)
                {
                    MoveCharacters(true, 0, spawnPoints.Length - 1, 5);
                }
                else
                {
                    MoveCharacters(false, spawnPoints.Length - 1, 0, 0);
                }
                for (int i = 0; i < spawnPoints.Length; i++)
                {
                    spawnPoints[i].transform.localScale = new Vector3(0.6f, 0.6f, 1);
                    spawnPoints[i].transform.localPosition = new Vector3(4f, 455f, 300f);
                }
            }
            RecountTime();
            SetAnimTime();
            _lastPos = _pos;
        }

        /// <summary>
        /// The fixed indices assume six spawn points. After the shift, slot 1 holds what came from
        /// slot 0 and slot 4 holds what came from slot 5. The list neighbour of that object's name
        /// is then created and seated at newIndex.
        /// </summary>
        private void MoveCharacters(bool isFirstPos, int newIndex, int oldIndex, int tempCharacter)
        {
            GameObject go = spawnPoints[tempCharacter].transform.GetChild(0).gameObject;
            DestroyTempCharacter(go);
            ChangeParent(isFirstPos);
            go = !isFirstPos ? spawnPoints[4] : spawnPoints[1];
            string name = GetCorrectName(isFirstPos, go.transform.GetChild(0).name.
                Replace("_PERS_CONTROL", string.Empty));
            go = CarouselLogic.instance.InstantiateCharacter(name);
            CarouselLogic.instance.SetTransformParams(go, spawnPoints[newIndex].transform);
        }

        /// <summary>
        /// "_Pool" is checked before "_Icon" because pooled icons are named like "1_Icon_Pool";
        /// those go back to the pool container inactive, while other icon copies are destroyed
        /// through PromoIconCopy. Characters are parked in the pool once it holds ten or more
        /// objects, unless their name contains "_PERS_CONTROL"; otherwise they are destroyed.
        /// </summary>
        private void DestroyTempCharacter(GameObject character)
        {
            if (!character)
            {
                return;
            }
            if (character.name.Contains("_Pool"))
            {
                PromoIconCopy iconCopy = character.GetComponent<PromoIconCopy>();
                if (iconCopy)
                {
                    iconCopy.SetParent(CarouselLogic.instance.numberPoolObjContainer.transform, false);
                }
                character.SetActive(false);
                return;
            }
            else if (character.name.Contains("_Icon"))
            {
                PromoIconCopy iconCopy = character.GetComponent<PromoIconCopy>();
                if (iconCopy)
                {
                    iconCopy.DestroyThisCopy();
                }
                return;
            }
            else if (CarouselLogic.instance.charactersObjectPool.Count >= 10 && !character.name.Contains("_PERS_CONTROL"))
            {
                character.SetActive(false);
                character.transform.SetParent(CarouselLogic.instance.numberPoolObjContainer.transform);
                Beldero.Utils.Anim.PlayWithSound(character.transform.GetChild(0).gameObject, "PERS_0",
                    1f, false, WrapMode.Default, 1f, null, true);
            }
            else
            {
                UnityEngine.Object.Destroy(character);
            }
        }

        /// <summary>
        /// Example with "1" to "10": going back from "1" wraps to "10", and going forward from "10"
        /// wraps to "1". Going forward, a name not in the list gives index -1 and so the first
        /// entry.
        /// </summary>
        private string GetCorrectName(bool isFirstPos, string prevName)
        {
            string result = string.Empty;
            prevName = prevName.Replace("(Clone)", string.Empty);
            prevName = prevName.Replace("_Pool", string.Empty);
            if (isFirstPos)
            {
                int index = charCollection.FindIndex(x => x == prevName);
                if (index == 0)
                {
                    index = charCollection.Count;
                }
                result = charCollection[index - 1];
            }
            else
            {
                int index = charCollection.FindIndex(x => x == prevName);
                if (index == charCollection.Count - 1)
                {
                    index = -1;
                }
                result = charCollection[index + 1];
            }
            return result;
        }

        private void ChangeParent(bool isFirstPos)
        {
            if (isFirstPos)
            {
                // SetParent appends, so each slot's child 0 is still the object it held before the
                // loop reached it; walking from one end toward the other moves every occupant
                // exactly once.
                for (int i = 0; i < spawnPoints.Length - 1; i++)
                {
                    GameObject child = spawnPoints[i].transform.GetChild(0).gameObject;
                    Transform parent = spawnPoints[i + 1].transform;
                    if (!child || !parent)
                    {
                        continue;
                    }
                    CarouselLogic.instance.SetTransformParams(child, parent, false);
                    // If the target slot still holds its own occupant, the arrival is child 1 and
                    // takes child 0's rotation.
                    Transform goWithName = spawnPoints[i + 1].transform.childCount <= 1 ?
                        spawnPoints[i + 1].transform.GetChild(0) : spawnPoints[i + 1].transform.GetChild(1);
                    goWithName.rotation = spawnPoints[i + 1].transform.GetChild(0).rotation;
                }
            }
            else
            {
                for (int i = spawnPoints.Length - 1; i > 0; i--)
                {
                    GameObject child = spawnPoints[i].transform.GetChild(0).gameObject;
                    Transform parent = spawnPoints[i - 1].transform;
                    if (!child || !parent)
                    {
                        continue;
                    }
                    CarouselLogic.instance.SetTransformParams(child, parent, false);
                    Transform goWithName = spawnPoints[i - 1].transform.childCount <= 1 ?
                        spawnPoints[i - 1].transform.GetChild(0) : spawnPoints[i - 1].transform.GetChild(1);
                    goWithName.rotation = spawnPoints[i - 1].transform.GetChild(0).rotation;
                }
            }
        }

        /// <summary>
        /// Returns floor(f / size) by stepping f up past size, ten sizes at a time while f is far
        /// negative. Example with size 100: 250 gives 2, 50 gives 0, -30 gives -1.
        /// </summary>
        private int GetNum(float f, float size)
        {
            int n = 0;
            while (f < -10 * size)
            {
                f += size * 10;
                n -= 10;
            }
            while (f < size)
            {
                f += size;
                n--;
            }

            n += (int)f / (int)size;
            return n;
        }

        /// <summary>
        /// Maps the position to a fraction of one Length period, then multiplies by the clip
        /// length. Example with Length 100: -30 gives 0.7 and 250 gives 0.5. Length must be
        /// positive, or the first loop never ends for a negative position.
        /// </summary>
        private void RecountTime()
        {
            float temp = _pos;
            while (temp < 0)
            {
                temp += Length.Value;
            }
            _time = temp / Length.Value;
            while (_time > 1)
            {
                _time--;
            }
            while (_time < 0)
            {
                _time++;
            }
            _time *= _length;
        }

        /// <summary>
        /// Enabling the state only around Sample applies the pose at _time without letting the
        /// animation advance by itself, so scrolling alone drives it.
        /// </summary>
        private void SetAnimTime()
        {
            _state.time = _time;
            _state.enabled = true;
            _anim.Sample();
            _state.enabled = false;
        }

        private void OnLangChangedMsg()
        {
            Fsm.Event("Lornetra/OnLangChange");
            CrossManager.instance.ChangedLanguage();
        }
    }
}
