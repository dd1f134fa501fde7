/*
 * Fills the carousel's shared pool in a coroutine started on Awake: first an inactive copy of each
 * character prefab's first child, then every icon copy for the current language. Character copies
 * are parked under a new container placed at 5000 on each axis and stripped of PlayMakerFSM and
 * BoxCollider components below their root. One character is added per 0.1 seconds, so
 * CarouselLogic keeps instantiating prefabs until the pool reaches ten.
 */
using System.Collections;
using RENNOVIA.Services.CrossPromotion;
using SuperNumbers.Containers;
using UnityEngine;
namespace JalroVia.Carousel
{
    public class LoadCharactersAsync : MonoBehaviour
    {
        private CarouselLogic _carousel;

        private void Awake()
        {
            _carousel = CarouselLogic.instance;
            StartCoroutine(AsyncLoad());
        }

        private IEnumerator AsyncLoad()
        {
            _carousel.charactersObjectPool.Clear();
            _carousel.numberPoolObjContainer = new GameObject("NumberObjPoolContainer");
            _carousel.numberPoolObjContainer.transform.position = Vector3.one * 5000;
            foreach (GameObject number in ContainerSingletone.instance.characters)
            {
                GameObject character = number.transform.GetChild(0).gameObject;
                character = Instantiate(character);
                character.transform.SetParent(_carousel.numberPoolObjContainer.transform);
                character.SetActive(false);
                // Keeps the text before the first underscore, so "7_X(Clone)" becomes "7",
                // matching the list's number names.
                character.name = character.name.Split('_')[0];
                _carousel.charactersObjectPool.Add(character);
                CleanupPrefab(character.transform);
                yield return new WaitForSeconds(0.1f);
            }
            for (int i = 0; i < CrossManager.instance.CountIconsForCurrentLanguage(); i++)
            {
                GameObject icon = CrossManager.instance.GetIconCopyByIndex(i).gameObject;
                // Names like "1_Icon_Pool" let CreatePromo find icons by entry name plus "_Pool".
                icon.name = (i + 1) + "_Icon_Pool";
                _carousel.charactersObjectPool.Add(icon);
            }
        }

        private void CleanupPrefab(Transform characterTransform)
        {
            foreach (Transform child in characterTransform)
            {
                DeleteComponents(child);
                CleanupPrefab(child);
            }
        }

        private void DeleteComponents(Transform childTransform)
        {
            foreach (var cmp in childTransform.GetComponents<Component>())
            {
                if (cmp is PlayMakerFSM || cmp is BoxCollider)
                {
                    Destroy(cmp);
                }
            }
        }
    }
}
