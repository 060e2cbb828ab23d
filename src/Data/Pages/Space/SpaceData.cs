using System.Collections.Generic;

namespace JALNERO.Data.Pages.Space
{
    /// <summary>
    /// A kind of space a star system can be set in.
    /// </summary>
    public class SpaceData : GameDataGlobal
    {
        public static Dictionary<string, SpaceData> list = new Dictionary<string, SpaceData>();
    }
}
