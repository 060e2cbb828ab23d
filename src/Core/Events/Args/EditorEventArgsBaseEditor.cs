/*
 * Event data that carries the BaseEditor an editor event concerns.
 */
using System;
using JALNERO.Editors.UI.CommonFormElements.DFScript;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsBaseEditor : EventArgs
    {
        public BaseEditor editor { get; set; }
    }
}
