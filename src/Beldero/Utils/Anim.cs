using System;
using UnityEngine;

namespace Beldero.Utils
{
    public static class Anim
    {
        public static void PlayWithSound(GameObject target, string clipName, float speed, bool reverse, WrapMode wrapMode, float volume, AudioClip sound, bool rewind) { throw new NotImplementedException("skeleton"); }
    }
}
