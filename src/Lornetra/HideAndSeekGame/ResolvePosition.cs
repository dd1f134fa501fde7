/*
 * On entering its state, sets each child of the owner to local z 0, 2000, 4000 and so on in
 * hierarchy order, keeping x and y, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace Lornetra.HideAndSeekGame
{
    [ActionCategory("Lornetra_Misc")]
    public class ResolvePosition : FsmStateAction
    {
        public FsmOwnerDefault owner;

        public override void OnEnter()
        {
            ReinitPositions();
            Finish();
        }

        private void ReinitPositions()
        {
            GameObject parent = Fsm.GetOwnerDefaultTarget(owner);
            int count = 0;
            foreach (Transform item in parent.transform)
            {
                Vector3 pos = item.localPosition;
                pos.z = count;
                count += 2000;
                item.localPosition = pos;
            }
        }
    }
}
