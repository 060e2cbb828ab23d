using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace JALNERO.Sys
{
    /// <summary>
    /// The folders the file boxes offer, by display name.
    /// </summary>
    public class Paths
    {
        /// <summary>
        /// custom: include the player's own folder, "Custom campaigns".
        /// </summary>
        public Dictionary<string, string> getCampaignPaths(bool custom)
        {
            Dictionary<string, string> paths = new Dictionary<string, string>();
            if (custom)
            {
                paths["Custom campaigns"] = Path.Combine(Application.persistentDataPath, "Campaigns");
            }
            return paths;
        }

        /// <summary>
        /// custom: include the player's own folder, "Custom missions".
        /// </summary>
        public Dictionary<string, string> getMissionPaths(bool custom)
        {
            Dictionary<string, string> paths = new Dictionary<string, string>();
            if (custom)
            {
                paths["Custom missions"] = Path.Combine(Application.persistentDataPath, "Missions");
            }
            return paths;
        }
    }
}
