/*
 * A PlayMaker action that lays out a hide-and-seek round. It lifts both parents to a common height
 * and picks a random triple of shadow numbers for neededNumber. It clones the matching shadows
 * into left, centre and right slots, recorded as CharacterModel entries, and exposes them through
 * firstNumber, secondNumber and thirdNumber. For each shadow, it then clones the drawing whose
 * name matches, places it in the same slot under charactersParent, and starts its FSM with "go".
 * GenerateListCharacters must run first because the outputs and CreateCharacter read
 * characterList.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using SuperNumbers.Containers;
using UnityEngine;

namespace MiniGames.HideAndSeek
{
    [ActionCategory("SuperNumbers_MiniGames")]
    public class AdaptiveInitializator : FsmStateAction
    {
        public FsmInt neededNumber;
        public FsmVector3 neededScale;
        public FsmGameObject charactersParent;
        public FsmGameObject shadowParent;
        public FsmGameObject shadowsPredefine;
        public FsmGameObject firstNumber;
        public FsmGameObject secondNumber;
        public FsmGameObject thirdNumber;
        private List<CharacterModel> characterList;

        public override void OnEnter()
        {
            // Shadows and drawings get the same y, so each drawing lines up with its shadow. A
            // camera above y 50 moves both to 128.
            float yPos =(Camera.main.transform.position.y > 50) ? 128f : 0f;
            var tempVector = charactersParent.Value.transform.localPosition;
            tempVector.y = yPos;
            charactersParent.Value.transform.localPosition = tempVector;
            var shadowVector = shadowParent.Value.transform.localPosition;
            shadowVector.y = yPos;
            shadowParent.Value.transform.localPosition = shadowVector;
            GenerateListCharacters();
            // These outputs receive the shadow clones, not the drawings. firstNumber is the right
            // shadow from pattern z, secondNumber the centre one from y, and thirdNumber the left
            // one from x.
            firstNumber.Value = characterList[0].characterObj;
            secondNumber.Value = characterList[1].characterObj;
            thirdNumber.Value = characterList[2].characterObj;
            CreateCharacter(firstNumber.Value.name, charactersParent.Value.transform, characterList[0].localPosition);
            CreateCharacter(secondNumber.Value.name, charactersParent.Value.transform, characterList[1].localPosition);
            CreateCharacter(thirdNumber.Value.name, charactersParent.Value.transform, characterList[2].localPosition);
            Finish();
        }



        /// <summary>
        /// Builds characterList as right, centre, left. With orthographicSize 400 and aspect 1.5,
        /// cameraVert is 250 and cameraHoriz is 600. The slots become (375, -156.25, 4000), (0,
        /// -156.25, 2000) and (-375, -156.25, 0).
        /// </summary>
        private void GenerateListCharacters()
        {
            characterList = new List<CharacterModel>();
            float cameraVert = Camera.main.orthographicSize;
            cameraVert -= 150f;
            float cameraHoriz = Camera.main.orthographicSize*Camera.main.aspect;
            var neededPattern = GetNeededPattern(neededNumber.Value);

            SaveCharacterParams(GetNeededShadowPredefine(neededPattern.z), 
                new Vector3(cameraHoriz / 1.6f, -cameraVert / 1.6f, 4000f));
            SaveCharacterParams(GetNeededShadowPredefine(neededPattern.y),
                new Vector3(0, -cameraVert / 1.6f, 2000f));
            SaveCharacterParams(GetNeededShadowPredefine(neededPattern.x),
                new Vector3(-cameraHoriz / 1.6f, -cameraVert / 1.6f, 0f));
        }

        /// <summary>
        /// The float is rounded to int, and number n selects child n-1, so the predefine's children
        /// must run 1, 2, 3 and so on. Parenting happens before the position is set, so the
        /// position is local to shadowParent. Without that parent the clone stays at the root.
        /// </summary>
        private GameObject GetNeededShadowPredefine(float initialNumber)
        {
            int realIntValue = Convert.ToInt32(initialNumber);
            var characterShadow = shadowsPredefine.Value.transform.GetChild(realIntValue - 1).gameObject;
            characterShadow = UnityEngine.Object.Instantiate(characterShadow);
            characterShadow.name = characterShadow.name.Replace("(Clone)", string.Empty);
            if (shadowParent.Value)
            {
                characterShadow.transform.SetParent(shadowParent.Value.transform);
            }
            else
            {
                Debug.LogError(Name + " Something went wrong!");
            }
            return characterShadow;
        }
        
        private Vector3 GetNeededPattern(int initialNumber)
        {
            List<Vector3> vectors = new List<Vector3>();
            // Each vector holds three shadow numbers: x goes left, y goes centre and z goes right.
            switch (initialNumber)
            {
                case 1:
                    vectors.Add(new Vector3(1f, 1f, 1f));
                    break;
                case 2:
                    vectors.Add(new Vector3(1f, 1f, 2f));
                    vectors.Add(new Vector3(1f, 2f, 2f));
                    vectors.Add(new Vector3(2f, 2f, 2f));
                    break;
                case 3:
                    vectors.Add(new Vector3(1f, 2f, 3f));
                    vectors.Add(new Vector3(3f, 2f, 1f));
                    vectors.Add(new Vector3(3f, 3f, 3f));
                    break;
                case 4:
                    vectors.Add(new Vector3(2f, 3f, 4f));
                    vectors.Add(new Vector3(4f, 3f, 2f));
                    break;
                case 5:
                    vectors.Add(new Vector3(1f, 3f, 5f));
                    vectors.Add(new Vector3(3f, 4f, 5f));
                    vectors.Add(new Vector3(5f, 5f, 5f));
                    break;
                case 6:
                    vectors.Add(new Vector3(2f, 4f, 6f));
                    vectors.Add(new Vector3(4f, 5f, 6f));
                    break;
                case 7:
                    vectors.Add(new Vector3(5f, 6f, 7f));
                    vectors.Add(new Vector3(3f, 5f, 7f));
                    vectors.Add(new Vector3(1f, 4f, 7f));
                    break;
                case 8:
                    vectors.Add(new Vector3(6f, 7f, 8f));
                    vectors.Add(new Vector3(4f, 6f, 8f));
                    vectors.Add(new Vector3(2f, 4f, 8f));
                    break;
                case 9:
                    vectors.Add(new Vector3(3f, 6f, 9f));
                    vectors.Add(new Vector3(7f, 8f, 9f));
                    vectors.Add(new Vector3(5f, 7f, 9f));
                    break;
                case 10:
                    vectors.Add(new Vector3(8f, 9f, 10f));
                    vectors.Add(new Vector3(4f, 7f, 10f));
                    vectors.Add(new Vector3(6f, 8f, 10f));
                    break;
            }
            // Any triple of the case may be chosen. A number outside 1 to 10 leaves the list empty,
            // and indexing it throws.
            return vectors[UnityEngine.Random.Range(0, vectors.Count)];
        }

        /// <summary>
        /// The initializer sets characterObj first because CharacterModel's setters move the object
        /// only when it is present. The shadow is therefore placed and scaled here.
        /// </summary>
        private void SaveCharacterParams(GameObject character, Vector3 position)
        {
            characterList.Add(new CharacterModel
            {
                characterObj = character,
                localPosition = position,
                localScale = neededScale.Value
            });
        }

        /// <summary>
        /// The drawing's name comes from the shadow's by swapping _PERS_CONTROL for _Pers_Drawing.
        /// If no match is found, Find gives null and the next line throws. The clone is the
        /// wrapper's first child, and its own first child carries the FSM that is enabled and sent
        /// "go".
        /// </summary>
        private void CreateCharacter(string name, Transform parent, Vector3 position)
        {
            string neededName = name.Replace("_PERS_CONTROL", "_Pers_Drawing");
            var neededCharacterWrapper = ContainerSingletone.instance.characters.Find(x => x.name == neededName);
            var characterObj = neededCharacterWrapper.transform.GetChild(0).gameObject;
            characterObj = UnityEngine.Object.Instantiate(characterObj);
            characterObj.transform.SetParent(parent);
            characterObj.transform.localScale = neededScale.Value;
            characterObj.transform.localPosition = position;
            characterObj.name = characterObj.name.Replace("(Clone)", string.Empty);
            var controlFSM = characterObj.transform.GetChild(0).GetComponent<PlayMakerFSM>();
            if (controlFSM)
            {
                controlFSM.enabled = true;
            }
            // The position passed in already carries CharacterModel's +56 shift when the shadow's
            // name contains "4". A drawing named with "4" moves another 10.
            if (characterObj.name.Contains("4"))
            {
                characterObj.transform.localPosition += new Vector3(10f, 0f, 0f);
            }

            characterObj.FindChild("LoaderTexScenarForBox").SetActive(true);
            SendEvent("go", characterObj.transform.GetChild(0).gameObject);
        }

        /// <summary>
        /// The target object must have a PlayMakerFSM, otherwise fsm is null and the call throws.
        /// </summary>
        private void SendEvent(string eventName, GameObject gameObject)
        {
            PlayMakerFSM fsm = gameObject.GetComponent<PlayMakerFSM>();
            fsm.SendEvent(eventName);
        }
    }
}
