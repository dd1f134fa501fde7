/*
 * A PlayMaker action that, on entering its state, compares the main camera's width-to-height
 * aspect with neededAspect. It writes one of two fixed sets of positions, scales and head offsets
 * into the FSM's variables, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_Firstlevel")]
    public class SetDrawableCharacterParams : FsmStateAction
    {
        public FsmFloat neededAspect;
        public FsmVector3 storeScale;
        public FsmVector3 storePosition;
        public FsmVector3 toScale;
        public FsmVector3 toMove;
        public FsmFloat headOffset;
        public FsmFloat resetHeadOffset;

        private const int zPos = 5000;

        public override void OnEnter()
        {
            // Only a strictly wider screen takes this branch. With neededAspect 1.5, an aspect of
            // 1.78 gives toScale 1.35 and toMove y -12, while exactly 1.5 gives y -150. The store
            // values are the same in both branches, and resetHeadOffset is always minus
            // headOffset.
            if (Camera.main.aspect > neededAspect.Value)
            {
                storePosition.Value = new Vector3(0, -130, zPos);
                storeScale.Value = new Vector3(0.9f, 0.9f, 1);
                toScale.Value = new Vector3(1.35f, 1.35f, 1);
                toMove.Value = new Vector3(0, -12, zPos);
                headOffset.Value = 30;
                resetHeadOffset.Value = -30;
            }
            else
            {
                storePosition.Value = new Vector3(0, -130, zPos);
                storeScale.Value = new Vector3(0.9f, 0.9f, 1);
                toScale.Value = new Vector3(0.9f, 0.9f, 1);
                toMove.Value = new Vector3(0, -150, zPos);
                headOffset.Value = 100;
                resetHeadOffset.Value = -100;
            }
            Finish();
        }

    }
}
