/*
 * Fills the spawn slots in order with consecutive carousel entries so that the chosen entry lands
 * in the third slot. The list is rebuilt on entry and kept in a static field that
 * ReinitSpawnpoints later reads. The chosen entry is lastCharacter when set, which is then cleared
 * so it applies once; otherwise it is neededNum, with 0 meaning 1.
 */
using JalroVia.Carousel;
using HutongGames.PlayMaker;
using RENNOVIA.Services.CrossPromotion;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Monster_GameObject")]
    public class SpawnpointInitialization : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public GameObject[] spawnPoints;
        public FsmInt neededNum;
        public FsmString lastCharacter;
        public static List<string> charCollection = new List<string>();
        private int _neededIndex;

        public override void OnEnter()
        {
            charCollection = PromoInitialize.GetCorrectPromoList(CrossManager.instance.CountIconsForCurrentLanguage());
            if (string.IsNullOrEmpty(lastCharacter.Value))
            {
                int tempIndex = neededNum.Value != 0 ? neededNum.Value : 1;
                // Example: neededNum 1 with "1" to "10" gives -2, which wraps to 8, so the slots
                // get "9", "10", "1" and so on.
                _neededIndex = charCollection.FindIndex(x => x == tempIndex.ToString()) - 2;
            }
            else
            {
                _neededIndex = charCollection.FindIndex(x => x == lastCharacter.Value) - 2;
                lastCharacter.Value = string.Empty;
            }
            foreach (GameObject itm in spawnPoints)
            {
                // Each wrap corrects by one lap only.
                if (_neededIndex <= -1)
                {
                    _neededIndex = charCollection.Count - Mathf.Abs(_neededIndex);
                }
                else if (_neededIndex >= charCollection.Count)
                {
                    _neededIndex -= charCollection.Count;
                }
                GameObject go = CarouselLogic.instance.InstantiateCharacter(charCollection[_neededIndex]);
                CarouselLogic.instance.SetTransformParams(go, itm.transform);

                _neededIndex++;
            }
            Finish();
        }
    }
}
