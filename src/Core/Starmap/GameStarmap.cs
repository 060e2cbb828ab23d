/*
 * Turns stored starmap data into linked StarSystem objects in two passes. First every system is
 * built, then each stored link name is resolved and joined on both sides, so a link may name a
 * system listed later in the file.
 */
using System.Collections.Generic;
using JALNERO.Data;
using static JALNERO.Data.StarmapData;

namespace JALNERO.Core.Starmap
{
    /// <summary>
    /// The live star map built from a package's StarmapData.
    /// </summary>
    public class GameStarmap
    {
        public List<StarSystem> starSystems = new List<StarSystem>();
        public StarSystem startingSystem;

        public GameStarmap(StarmapData starmapData)
        {
            foreach (StarSystemData data in starmapData.starSystems)
            {
                starSystems.Add(new StarSystem(data));
            }
            foreach (StarSystemData data in starmapData.starSystems)
            {
                foreach (string link in data.links)
                {
                    // A link naming no system is skipped without error.
                    StarSystem other = findByRefName(link);
                    if (other != null)
                    {
                        // addLink ignores pairs already joined, so when A lists B and B lists A
                        // each system still gets one entry for the other.
                        findByRefName(data.refName).addLink(other);
                    }
                }
            }
            // Null when the stored starting refName matches no system.
            startingSystem = findByRefName(starmapData.startingSystem);
        }

        /// <summary>The system with this refName, or null.</summary>
        public StarSystem findByRefName(string refName)
        {
            // Linear search; with duplicate refNames the first system listed wins.
            return starSystems.Find(s => s.refName == refName);
        }
    }
}
