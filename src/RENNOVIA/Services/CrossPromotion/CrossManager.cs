using System.Collections.Generic;
using System.Linq;
using MTK.Services.CrossPromotion;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
    /// <summary>The promo icons of the current language: one per promoted app of the cross-promo state, up to a count.</summary>
    public class CrossManager : GlobalSingletonBehaviour<CrossManager>
    {
        private const string logTag = "CrossManager";
        private const string iconPrefab = "CrossPromo/PromoIcon";
        private readonly Dictionary<MageAppUILang, int> _promoCounts = new Dictionary<MageAppUILang, int>();
        private readonly List<string> _icons = new List<string>();
        private Dictionary<MageAppUILang, List<string>> _state;
        private bool _loading;

        /// <summary>The count for MageAppUILang.none is the default of every language without its own.</summary>
        public void SetNumberOfPromosForLanguage(MageAppUILang lang, int count)
        {
            _promoCounts.SafeSet(lang, count);
        }

        /// <summary>Makes the icons from the state, or first fetches the state; the icons appear once it is loaded.</summary>
        public void LoadPromoForCurrentLanguage()
        {
            if (_state != null)
            {
                MakeIcons();
                return;
            }
            if (_loading)
            {
                return;
            }
            _loading = true;
            CrossPromoState.Load(state =>
            {
                _loading = false;
                _state = state;
                if (state != null)
                {
                    MakeIcons();
                }
            });
        }

        public int CountIconsForCurrentLanguage()
        {
            return _icons.Count;
        }

        /// <summary>A new copy of icon index, in the scene.</summary>
        public PromoIconCopy GetIconCopyByIndex(int index)
        {
            var copy = Instantiate(Resources.Load<GameObject>(iconPrefab)).GetComponent<PromoIconCopy>();
            copy.appId = _icons[index];
            return copy;
        }

        public void ChangedLanguage()
        {
            LoadPromoForCurrentLanguage();
        }

        /// <summary>The apps promoted in the current language, without this app's own products.</summary>
        private void MakeIcons()
        {
            var lang = GlobalSingletonBehaviour<AppState>.instance.currentLang;
            _icons.Clear();
            _icons.AddRange(_state.SafeGet(lang, new List<string>())
                .Where(id => !AppSettings.instance.appInfo.IsCurrentAppProduct(id))
                .Take(_promoCounts.SafeGetByDefKey(lang, MageAppUILang.none)));
            CrossLogger.LogInfoMsg(logTag, lang.ConvertToString(), ": ", _icons.Count.ToString(), " promo icons");
        }
    }
}
