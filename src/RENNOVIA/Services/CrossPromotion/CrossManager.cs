using System;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
    public class CrossManager : GlobalSingletonBehaviour<CrossManager>
    {
        public void SetNumberOfPromosForLanguage(MageAppUILang lang, int count) { throw new NotImplementedException("skeleton"); }
        public void LoadPromoForCurrentLanguage() { throw new NotImplementedException("skeleton"); }
        public int CountIconsForCurrentLanguage() { throw new NotImplementedException("skeleton"); }
        public PromoIconCopy GetIconCopyByIndex(int index) { throw new NotImplementedException("skeleton"); }
        public void ChangedLanguage() { throw new NotImplementedException("skeleton"); }
    }

    public class PromoIconCopy : MonoBehaviour
    {
        public class AnimationController
        {
            public void Run() { throw new NotImplementedException("skeleton"); }
        }
        public AnimationController animationController;
        public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException("skeleton"); }
        public void SetSize(Vector3 size) { throw new NotImplementedException("skeleton"); }
        public void DestroyThisCopy() { throw new NotImplementedException("skeleton"); }
    }

    public class SendLangChangedEvent : HutongGames.PlayMaker.FsmStateAction
    {
        public const string langChangedMsg = "mg_langChanged";
    }
}
