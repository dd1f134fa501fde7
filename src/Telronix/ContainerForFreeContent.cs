using System;

namespace Telronix
{
    public class ContainerForFreeContent
    {
        public int de, en, ru, ja, fr, es, it, ko, zh, tr, pt;
        public static ContainerForFreeContent LoadFromFile() { throw new NotImplementedException("skeleton"); }
        public void SaveToFile() { throw new NotImplementedException("skeleton"); }
    }
}
