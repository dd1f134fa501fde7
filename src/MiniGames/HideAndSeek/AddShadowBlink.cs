/*
 * A PlayMaker action that gives its owner a HighlightingDetail component. It checks first, so
 * entering the state again does not add a second pulsing component.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace MiniGames.HideAndSeek
{
    public class AddShadowBlink : FsmStateAction
    {
        public FsmOwnerDefault owner;

        public override void OnEnter()
        {
            var rootGo = Fsm.GetOwnerDefaultTarget(owner);
            AddBlink(rootGo.transform);
            Finish();
        }

        private void AddBlink(Transform transform)
        {
            var componentCheck = transform.GetComponent<HighlightingDetail>();
            if (!componentCheck)
            {
                transform.gameObject.AddComponent<HighlightingDetail>();
            }
        }
    }
}
