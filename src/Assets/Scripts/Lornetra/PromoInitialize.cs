/*
 * Builds the ordered list of carousel entry names: "1" to "10", with up to three promo icon names
 * spliced in when a cross-promotion flag in PlayerPrefs equals 1. The splice positions come from a
 * per-language PlayerPrefs string of '/'-separated entry numbers, one per icon in order.
 * GetCorrectPromoList rebuilds the shared static list on every call and returns that same list.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Lornetra
{
    public class PromoInitialize : MonoBehaviour
    {
        private static List<string> _crossCharacters;
        private const char separator = '/';

        private static readonly List<string> crossItems = new List<string>()
        {
            "1_Icon",
            "2_Icon",
            "3_Icon"
        };

        /// <summary>
        /// count caps how many icons are inserted; at most three can apply, since crossItems holds
        /// three names.
        /// </summary>
        public static List<string> GetCorrectPromoList(int count)
        {
            bool isCrossEnabled = PlayerPrefs.GetInt("IsCrossEnabled") == 1;
            string data = isCrossEnabled ? PlayerPrefs.GetString("Cross_" +
                 GlobalSingletonBehaviour<AppState>.instance.currentLangStr) : string.Empty;
            _crossCharacters = InitializeDefaultParams();
            if (isCrossEnabled)
            {
                InitializeList(data, count);
            }
            return _crossCharacters;
        }

        private static List<string> InitializeDefaultParams()
        {
            List<string> result = new List<string>();
            result.Add("1");
            result.Add("2");
            result.Add("3");
            result.Add("4");
            result.Add("5");
            result.Add("6");
            result.Add("7");
            result.Add("8");
            result.Add("9");
            result.Add("10");
            return result;
        }

        private static void InitializeList(string crossOptions, int count)
        {
            // Example: data "2/5" with count 2. 1_Icon goes after "2" at index 2; "5" then sits at
            // index 5, so 2_Icon goes at index 6, giving 1,2,1_Icon,3,4,5,2_Icon,6 and so on. A
            // non-numeric entry makes int.Parse throw.
            string[] items = crossOptions.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < count && i < crossItems.Count; i++)
            {
                if (items.Length > i)
                {
                    string parsedIndex = items[i];
                    // Positions beyond the list length are clamped to its length, placing the icon
                    // after the entry with that number; an icon whose position names no entry is skipped.
                    if (int.Parse(parsedIndex) > _crossCharacters.Count)
                    {
                        parsedIndex = _crossCharacters.Count.ToString();
                    }
                    int index = _crossCharacters.FindIndex(x => x == parsedIndex) + 1;
                    // An index of 0 means FindIndex returned -1.
                    if (index > _crossCharacters.Count || index == 0)
                    {
                        continue;
                    }
                    _crossCharacters.Insert(index, crossItems[i]);
                }
            }
        }
    }
}
