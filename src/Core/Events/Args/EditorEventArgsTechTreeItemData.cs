/*
 * Event data that carries one TechTreeItemData entry.
 */
using System;
using JALNERO.Data;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTechTreeItemData : EventArgs
    {
        public TechTreeItemData techTreeItemData { get; set; }
    }
}
