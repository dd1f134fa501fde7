/*
 * On start, asks the CrossManager singleton for 3 promos under MageAppUILang.none, then has it
 * load the promo for the current language.
 */
using System.Collections.Generic;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

namespace Lornetra.CrossPromotion
{
    public class RunPromoLoader : MonoBehaviour
    {
        public List<AssetBundle> assetsBundles = new List<AssetBundle>();
	
        void Start () 
        {
		    GlobalSingletonBehaviour<CrossManager>.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, 3);
            GlobalSingletonBehaviour<CrossManager>.instance.LoadPromoForCurrentLanguage();
        }
    }
}
