/*
 * Event data that carries the StarSystem an editor event concerns.
 */
using System;
using JALNERO.Core.Starmap;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsStarSystem : EventArgs
    {
        public StarSystem starSystem { get; set; }
    }
}
