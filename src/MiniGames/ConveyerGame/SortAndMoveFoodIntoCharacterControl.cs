/*
 * A PlayMaker action that moves food objects into a character's boxes. It collects the owner's
 * children whose names contain "GameObj" and orders them from right to left. Then it parents the
 * i-th food to the first child of the character's i-th "BOX" child, in hierarchy order, and zeroes
 * its local position.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace MiniGames.ConveyerGame
{
    public class SortAndMoveFoodIntoCharacterControl : FsmStateAction
    {
        public FsmOwnerDefault parentForFood;
        public FsmGameObject character;
        private List<GameObject> sortedFoodList;
        private const string boxPart = "BOX";
        private const string gameObjPart = "GameObj";

        public override void OnEnter()
        {
            sortedFoodList = GetSortedFoodList();
            SetParentForAllObjects();
            Finish();
        }

        private List<GameObject> GetSortedFoodList()
        {
            var neededList = new List<GameObject>();
            var myParentGo = Fsm.GetOwnerDefaultTarget(parentForFood);
            foreach(Transform child in myParentGo.transform)
            {
                if (child.name.Contains(gameObjPart))
                {
                    neededList.Add(child.gameObject);
                }
            }
            // The largest local x comes first, so the rightmost food goes into the first box.
            neededList = neededList.OrderByDescending(obj => obj.transform.localPosition.x).ToList();
            return neededList;
        }

        private void SetParentForAllObjects()
        {
            // Slots are gathered before any reparenting. More food than boxes makes
            // neededParents[i] throw, and a box with no children throws at GetChild(0).
            var neededParents = new List<GameObject>();
            foreach (Transform child in character.Value.transform)
            {
                if (child.name.Contains(boxPart))
                {
                    neededParents.Add(child.GetChild(0).gameObject);
                }
            }
            for (int i = 0; i < sortedFoodList.Count; i++)
            {
                sortedFoodList[i].transform.SetParent(neededParents[i].transform);
                sortedFoodList[i].transform.localPosition = Vector3.zero;
            }
        }

    }
}
