using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperNumbers.Containers
{
    public class ContainerSingletone : ScriptableObject
    {
        public static ContainerSingletone instance { get { throw new NotImplementedException("skeleton"); } }
        public List<GameObject> characters;
        public GameObject lockContent;
    }
}
