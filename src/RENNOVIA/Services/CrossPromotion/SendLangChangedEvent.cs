using HutongGames.PlayMaker;

namespace RENNOVIA.Services.CrossPromotion
{
    /// <summary>Tells the listeners of langChangedMsg that the UI language has changed.</summary>
    [ActionCategory("CrossPromotion")]
    public class SendLangChangedEvent : FsmStateAction
    {
        public const string langChangedMsg = "mg_langChanged";

        public override void OnEnter()
        {
            Messenger.Broadcast(langChangedMsg);
            Finish();
        }
    }
}
