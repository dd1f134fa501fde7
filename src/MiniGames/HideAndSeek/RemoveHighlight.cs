/*
 * On entering its state, destroys the HighlightingDetail component on the owner, leaving the
 * object itself, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace MiniGames.HideAndSeek
{
    public class RemoveHighlight : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(owner);
            DestroyComponent(go);
            Finish();
        }
        private void DestroyComponent(GameObject go)
        {
            HighlightingDetail detail = go.GetComponent<HighlightingDetail>();
            UnityEngine.Object.Destroy(detail);
        }
    }
}
