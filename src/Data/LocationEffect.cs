using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// An effect a star system can carry; star systems hold the instances of list.
    /// </summary>
    public class LocationEffect : GameDataGlobal
    {
        public static Dictionary<string, LocationEffect> list = new Dictionary<string, LocationEffect>();
    }
}
