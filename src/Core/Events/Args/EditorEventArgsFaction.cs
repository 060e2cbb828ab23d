/*
 * Event data that carries the Faction an editor event concerns.
 */
using System;
using JALNERO.Data;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsFaction : EventArgs
    {
        public Faction factionData { get; set; }
    }
}
