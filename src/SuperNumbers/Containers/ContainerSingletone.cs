/*
 * Gives lazy, cached access to one asset of this type stored under Resources, whose fields hold
 * the game's character and lock prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SuperNumbers.Containers
{
    /// <summary>The game's content prefabs (the ten characters and the lock), loaded once from Resources.</summary>
    public class ContainerSingletone : ScriptableObject
    {
        private const string assetPath = "Characters/ContainerSingletone";
        private static ContainerSingletone _instance;

        public static ContainerSingletone instance
        {
            get
            {
                // Unity's equality also counts a destroyed asset as null, so it is loaded again; a
                // missing asset leaves instance null.
                if (_instance == null)
                {
                    _instance = Resources.Load<ContainerSingletone>(assetPath);
                }
                return _instance;
            }
        }

        public List<GameObject> characters;
        public GameObject lockContent;
    }
}
