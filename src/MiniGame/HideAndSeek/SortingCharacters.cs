/*
 * Sorts the owner's children by local x, largest first, and stores the top three in FSM variables
 * in ascending x: first holds the smallest of the three and third the largest.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace MiniGame.HideAndSeek
{
    public class SortingCharacters : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmGameObject storeFirstNumber;
        public FsmGameObject storeSecondNumber;
        public FsmGameObject storeThirdNumber;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(owner);
            Sort(go);
            Finish();
        }

        public void Sort(GameObject parent)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (Transform child in parent.transform)
            {
                gameObjects.Add(child.gameObject);
            }

            gameObjects = gameObjects.OrderByDescending(obj => obj.transform.localPosition.x).ToList();
            // Fewer than three children makes this indexing throw; children beyond the three
            // largest x are ignored.
            storeFirstNumber.Value = gameObjects[2];
            storeSecondNumber.Value = gameObjects[1];
            storeThirdNumber.Value = gameObjects[0];
        }
    }
}
