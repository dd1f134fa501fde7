/*
 * PlayMaker action that, on entering its state, destroys the first child of every listed object
 * that has children, then finishes at once.
 */
using HutongGames.PlayMaker;
namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_MainMenu")]
    public class ClearMainMenuCharacters : FsmStateAction
    {
        public FsmGameObject[] persControls;

        public override void OnEnter()
        {
            DestroyChild(persControls);
            Finish();
        }

        private void DestroyChild(FsmGameObject[] parents)
        {
            foreach (FsmGameObject itm in parents)
            {
                // Only child 0 is destroyed; any further children stay, and the removal takes
                // effect at frame end.
                if (itm.Value.transform.childCount > 0)
                {
                    UnityEngine.Object.Destroy(itm.Value.transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
