/*
 * Keeps one line object per linked pair of star systems. Each line is keyed by the order the pair
 * was first given in, and find checks both orders so that (a, b) and (b, a) share one line. Lines
 * are copies of the template, and clear destroys all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNERO.Core.Starmap;

namespace JALNERO.UI.CampaignManager.Starmap
{
    /// <summary>
    /// The link lines of a starmap, one per linked pair whichever way round it is named.
    /// </summary>
    public class StarmapLinks
    {
        GameObject lineTemplate;
        Dictionary<(StarSystem, StarSystem), GameObject> lines = new Dictionary<(StarSystem, StarSystem), GameObject>();

        public StarmapLinks(GameObject lineTemplate)
        {
            this.lineTemplate = lineTemplate;
        }

        /// <summary>
        /// Creates the line if missing and puts it midway between the two systems.
        /// </summary>
        public void update(StarSystem a, StarSystem b)
        {
            GameObject line = this.find(a, b);
            if (line == null)
            {
                line = UIController.createFromTemplate(this.lineTemplate);
                this.lines.Add((a, b), line);
            }
            // Example: coords (0, 0) and (4, 2) place the line at (2, 1, 0). z is always 0, and
            // the line's length and rotation are not set here.
            line.transform.localPosition = (new Vector3(a.coords.x, a.coords.y, 0f) + new Vector3(b.coords.x, b.coords.y, 0f)) / 2f;
        }

        public void remove(StarSystem a, StarSystem b)
        {
            GameObject line = this.find(a, b);
            if (line != null)
            {
                Object.Destroy(line);
                // The key is stored in whichever order update first used, so the order that is
                // actually present is removed.
                this.lines.Remove(this.lines.ContainsKey((a, b)) ? (a, b) : (b, a));
            }
        }

        public void clear()
        {
            foreach (GameObject line in this.lines.Values)
            {
                Object.Destroy(line);
            }
            this.lines.Clear();
        }

        GameObject find(StarSystem a, StarSystem b)
        {
            GameObject line;
            // The reversed pair is tried second, so a line is found however the pair is named.
            if (this.lines.TryGetValue((a, b), out line) || this.lines.TryGetValue((b, a), out line))
            {
                return line;
            }
            return null;
        }
    }
}
