/*
 * A PlayMaker action that sets the owner's renderer material to a fixed translucent colour, then
 * finishes. Renderer.material gives this renderer its own material instance.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace MiniGames.HideAndSeek
{
    public class FixShadowColor : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public override void OnEnter()
        {
            var rootGo = Fsm.GetOwnerDefaultTarget(owner);
            ChooseColor(rootGo.transform);
            Finish();
        }

        private void ChooseColor(Transform transform)
        {
            transform.gameObject.GetComponent<Renderer>().material.color=new Color(0f,0.41960785f,0.7137255f,0.40392157f);
        }

    }


}
