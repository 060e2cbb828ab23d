/*
 * Event data that holds a port name, a node refName and the droppedItem GameObject.
 */
using System;
using UnityEngine;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsPort : EventArgs
    {
        public string portName { get; set; }
        public string nodeRefName { get; set; }
        public GameObject droppedItem { get; set; }
    }
}
