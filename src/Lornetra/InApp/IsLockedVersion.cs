/*
 * Chooses between starting play and opening the purchase prompt. In the full version (the paid app
 * type or the "buyall" unlock) it sends startGame. Otherwise the main menu sends startGame when
 * the central platform's first child has at most one child, and every other case touches the
 * "LockObj" button and sends createInApp.
 */
using HutongGames.PlayMaker;
using UnityEngine;
namespace Lornetra.InApp
{
    [ActionCategory("Lornetra_Misc")]
    public class IsLockedVersion : FsmStateAction
    {
        public FsmEvent createInApp;
        public FsmEvent startGame;
        public bool isMainMenu;
        public FsmGameObject centralPlatform;

        private bool _isFullVers
        {
            get
            {
                return AppSettings.instance.appInfo.activeAppType == MageAppType.paid
                                || InAppProducts.instance.GetUnlock("buyall");
            }
        }
        public override void OnEnter()
        {
            if (_isFullVers)
            {
                Fsm.Event(startGame);
            }
            else
            {
                CreateInApp(centralPlatform.Value);
            }

            Finish();

        }

        private void CreateInApp(GameObject platform)
        {
            if (isMainMenu)
            {
                Transform cube = platform.transform.GetChild(0);
                if (cube.transform.childCount > 1)
                {
                    InvokeDoTouchMethod();
                }
                else
                {
                    Fsm.Event(startGame);
                }
            }
            else
            {
                InvokeDoTouchMethod();
            }
        }

        private void InvokeDoTouchMethod()
        {
            // Without an object named LockObj no event is sent, so the state finishes with no
            // transition.
            GameObject lockObj = GameObject.Find("LockObj");
            if (lockObj)
            {
                lockObj.GetComponent<IAPUILockButton>().Invoke("DoTouch", 0);
                Fsm.Event(createInApp);
            }
        }
    }
}
