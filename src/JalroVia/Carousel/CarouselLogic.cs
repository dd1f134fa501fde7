/*
 * Lazily created singleton ScriptableObject that turns carousel entry names into scene objects and
 * seats them in spawn slots. Names containing "_Icon" become cross-promotion icon copies and
 * others become characters. Characters are built from prefabs until the shared pool holds ten
 * objects and are taken from that pool afterwards. LoadCharactersAsync fills the pool and its
 * off-screen container, and ReinitSpawnpoints returns objects to them. A character gets a lock
 * overlay when the app is neither the paid type nor unlocked by "buyall" and its number exceeds
 * the free-content setting.
 */
using System.Collections.Generic;
using RENNOVIA.Services.CrossPromotion;
using SuperNumbers.Containers;
using UnityEngine;
using System.Linq;
namespace JalroVia.Carousel
{
    public class CarouselLogic : ScriptableObject
    {
        private static CarouselLogic _instance;
        public GameObject numberPoolObjContainer;

        public List<GameObject> charactersObjectPool = new List<GameObject>();
        private GameObject _lockContent;
        public static CarouselLogic instance
        {
            get
            {
                if (_instance == null)
                    _instance = CreateInstance<CarouselLogic>();
                return _instance;
            }
        }

        /// <summary>
        /// The paid app type counts as full without asking about the "buyall" purchase.
        /// </summary>
        private static bool _isFullVersion
        {
            get
            {
                bool isFullVersion = false;
                if (AppSettings.instance.appInfo.activeAppType == MageAppType.paid)
                {
                    isFullVersion = true;
                }
                else
                {
                    isFullVersion = InAppProducts.instance.GetUnlock("buyall");
                }
                return isFullVersion;
            }
        }

        /// <summary>
        /// Parents neededGo to the slot. When the slot already had a child, the old first child is
        /// destroyed unless isNeedDeleteDuplicate is false. The slot's parent is expected to have
        /// children 1 and 2, toggled for icon versus character.
        /// </summary>
        public void SetTransformParams(GameObject neededGo, Transform spawnPoint = null,
            bool isNeedDeleteDuplicate = true)
        {
            if (spawnPoint != null)
            {
                neededGo.transform.SetParent(spawnPoint);
                // A count above 1 means the slot already held something, and since SetParent
                // appends, child 0 is that earlier occupant.
                if (spawnPoint.childCount > 1)
                {
                    if (isNeedDeleteDuplicate)
                    {
                        Destroy(spawnPoint.GetChild(0).gameObject);
                    }
                }
                if (neededGo.name.Contains("_Icon"))
                {
                    // The icon copy gets a temporary parent and a size of 1200 on each axis.
                    // neededGo is then reattached to the slot with its local scale preserved, and
                    // the temporary object is destroyed.
                    Transform tempParent = new GameObject("tempParent").transform;
                    PromoIconCopy iconCopy = neededGo.GetComponent<PromoIconCopy>();
                    if (iconCopy)
                    {
                        iconCopy.SetParent(tempParent, false);
                        iconCopy.SetSize(Vector3.one * 1200);
                    }
                    Vector3 scale = neededGo.transform.localScale;
                    neededGo.transform.SetParent(spawnPoint);
                    neededGo.transform.localPosition = Vector3.zero;
                    neededGo.transform.localScale = scale;
                    Destroy(tempParent.gameObject);
                    neededGo.transform.parent.parent.GetChild(1).gameObject.SetActive(true);
                    neededGo.transform.parent.parent.GetChild(2).gameObject.SetActive(false);
                }
                else
                {
                    neededGo.transform.parent.parent.GetChild(1).gameObject.SetActive(false);
                    neededGo.transform.parent.parent.GetChild(2).gameObject.SetActive(true);
                    neededGo.transform.localScale = Vector3.one;
                    neededGo.transform.localPosition = Vector3.zero;
                }
            }
            // This also runs without a spawnPoint, using the current parent's rotation, so
            // neededGo needs a parent in that case.
            neededGo.transform.rotation = neededGo.transform.parent.rotation;
        }

        public GameObject InstantiateCharacter(string characterName)
        {
            return characterName.Contains("_Icon") ?
                CreatePromo(characterName) : CreateCharacter(characterName);
        }

        private GameObject CreateCharacter(string characterName)
        {
            // Below ten pooled objects, the prefab named characterName plus "_Pers_Drawing" is
            // instantiated, its first child is kept and the wrapper is destroyed. From ten on, the
            // pooled object whose name without "_PERS_CONTROL" matches is reactivated.
            GameObject result = charactersObjectPool.Count < 10 ?
                UnityEngine.Object.Instantiate(
                    ContainerSingletone.instance.characters.Find(x => x.name == characterName + "_Pers_Drawing")) :
                    charactersObjectPool.FirstOrDefault(x => x.name.Replace("_PERS_CONTROL", string.Empty) == characterName);

            if (charactersObjectPool.Count < 10)
            {
                GameObject go = result.transform.GetChild(0).gameObject;
                Destroy(result);
                result = go;
            }
            else
            {
                result.SetActive(true);
            }
            // Both paths then enable the named loader child and the root FSM.
            result.FindChild("LoaderTexScenarForBox").SetActive(true);
            result.GetComponent<PlayMakerFSM>().enabled = true;
            if (!_isFullVersion)
            {
                CreateLock(result);
            }
            return result;
        }

        private GameObject CreatePromo(string characterName)
        {
            // Example: "3_Icon" gives 2, the zero-based icon index.
            int number = int.Parse(characterName.Replace("_Icon", string.Empty)) - 1;
            // Pooled icons are named like "3_Icon_Pool" and are simply reactivated.
            GameObject go = instance.charactersObjectPool.FirstOrDefault(
                x => x.name == characterName + "_Pool");

            if (!go)
            {
                // Falls back to the first icon when there is no icon at that number.
                if (number >= CrossManager.instance.CountIconsForCurrentLanguage())
                {
                    return CrossManager.instance.GetIconCopyByIndex(0).gameObject;
                }
                go = CrossManager.instance.GetIconCopyByIndex(number).gameObject;
                // The entry name lets DestroyTempCharacter recognise this copy by "_Icon" later.
                go.name = characterName;
            }
            else
            {
                go.SetActive(true);
            }
            go.GetComponent<PromoIconCopy>().animationController.Run();
            return go;
        }

        private void CreateLock(GameObject go)
        {
            // Caches the lock prefab once the container provides one.
            if (!_lockContent && ContainerSingletone.instance.lockContent)
            {
                _lockContent = ContainerSingletone.instance.lockContent;
            }
            go.name = go.name.Replace("(Clone)", string.Empty);
            // The name must reduce to a number, or int.Parse throws.
            int num = int.Parse(go.name.Replace("_PERS_CONTROL", string.Empty));
            // With no stored value, 4 entries are free: number 5 gets a lock and number 4 does
            // not.
            int freeContent = PlayerPrefs.GetInt("FreeContent", 4);

            // An existing "Lock(Clone)" child keeps a reused pooled character from gaining a
            // second lock.
            GameObject lockObj = go.FindChild("Lock(Clone)");

            if ((!lockObj) && (num > freeContent))
            {
                lockObj = Instantiate(_lockContent);

                lockObj.transform.SetParent(go.transform);

                lockObj.transform.localPosition = new Vector3(-28, -165, -250);
                lockObj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            }
        }
    }
}
