/*
 * On entering its state, sends the "TakingComponent" event to the FSM on the first child of each
 * child of the given parent whose name contains the owner's name, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace MiniGames.HideAndSeek
{
    [ActionCategory("SuperNumbers_MiniGames")]
    public class SendHintEvent : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmGameObject parent;
        private string _eventName = "TakingComponent";

        public override void OnEnter()
        {
            string targetName = Fsm.GetOwnerDefaultTarget(owner).name;
            Finding(targetName, parent.Value);
            Finish();
        }

        private void Finding(string name, GameObject parent)
        {
            foreach (Transform item in parent.transform)
            {
                // The match is partial, so an owner named "A1" also selects "A12", and several
                // matches each receive the event.
                if (item.name.Contains(name))
                {
                    SendEvent(item.gameObject);
                }
            }
        }

        private void SendEvent(GameObject go)
        {
            GameObject canvas = go.transform.GetChild(0).gameObject;
            canvas.GetComponent<PlayMakerFSM>().SendEvent(_eventName);
        }
    }
}
