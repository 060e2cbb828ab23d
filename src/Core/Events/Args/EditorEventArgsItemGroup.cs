/*
 * Event data that carries an ItemGroupData, exposed as missionItemGroupData.
 */
using System;
using JALNERO.Data;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsItemGroup : EventArgs
    {
        public ItemGroupData missionItemGroupData { get; set; }
    }
}
