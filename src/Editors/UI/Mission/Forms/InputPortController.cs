/*
 * Forwards left-button drop and drag events on a node's input port to EditorEvents, tagged with
 * the port name and node refName; other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using JALNERO.Editors.Events;
using JALNERO.Data.DFScript;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class InputPortController : BasePortController, IDropHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public object getValue()
        {
            // An input port holds no value of its own, so getValue always returns null.
            return null;
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // Passes on eventData.pointerDrag, the object that was being dragged when the drop
                // happened.
                Service<EditorEvents>.GetInstance().FireDropOnInput(portName, nodeRefName, eventData.pointerDrag);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // A drag starting on an input is reported as an existing-connection drag, whereas
                // output ports report a new-connection drag.
                Service<EditorEvents>.GetInstance().FireExistingConnectionBeginDrag(portName, nodeRefName);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireConnectionDrag();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireConnectionEndDrag(portName, nodeRefName);
            }
        }
    }
}
