/*
 * Turns drags on a node's output port into new-connection editor events and keeps this port's list
 * of outputs, each naming a target node and input. setValue must run before the add and remove
 * methods, since they all work on the list it creates. Each add or remove method fires the
 * value-changed event afterwards, even when nothing was added or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using JALNERO.Editors.Events;
using JALNERO.Data.DFScript;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class OutputPortController : BasePortController, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        List<DFScriptController.Output> data;

        public void setValue(object obj)
        {
            // obj may not be strictly typed as List<Output>, so we will convert it then do the assigning here.
            // This is a total hack, but essentially we're doing this:
            // data = obj as List<Output>
            Type type = obj.GetType();
            // obj must be of a generic type with at least one type argument; for a List<Output>
            // that argument is Output, so a List<Output> is built from obj through its collection
            // constructor.
            Type genericListType = typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]);
            IList list = (IList)Activator.CreateInstance(genericListType, new object[] { obj });
            // Elements are copied into a fresh list, so later changes to obj do not reach data; an
            // element that is not an Output throws InvalidCastException on the cast.
            data = new List<DFScriptController.Output>();
            for (int i = 0; i < list.Count; i++)
            {
                data.Add((DFScriptController.Output)list[i]);
            }
        }

        public List<DFScriptController.Output> getValue()
        {
            return data;
        }

        public void addItem(DFScriptController.Output newOutput)
        {
            // An output already in the list is not added twice.
            if (!data.Contains(newOutput))
            {
                data.Add(newOutput);
            }
            fireValueChangedEvent();
        }

        public void removeItem(string targetRefName, string targetPortName)
        {
            DFScriptController.Output toRemove = null;
            // If several outputs match, only the last one found is removed; with no match,
            // List.Remove(null) finds nothing and data is unchanged.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].targetRefName == targetRefName && data[i].targetInputName == targetPortName)
                {
                    toRemove = data[i];
                }
            }

            data.Remove(toRemove);
            fireValueChangedEvent();
        }

        public void removeItem(string targetRefName)
        {
            List<DFScriptController.Output> toRemoveList = new List<DFScriptController.Output>();
            // Matches are gathered first and removed in a second loop, because removing while
            // indexing forward would skip the element after each removal.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].targetRefName == targetRefName)
                {
                    toRemoveList.Add(data[i]);
                }
            }
            for (int i = 0; i < toRemoveList.Count; i++)
            {
                data.Remove(toRemoveList[i]);
            }

            fireValueChangedEvent();
        }

        public void removeAll()
        {
            List<DFScriptController.Output> toRemoveList = new List<DFScriptController.Output>();
            for (int i = 0; i < data.Count; i++)
            {
                toRemoveList.Add(data[i]);
            }
            for (int i = 0; i < toRemoveList.Count; i++)
            {
                data.Remove(toRemoveList[i]);
            }

            fireValueChangedEvent();
        }

        public void removeItem(DFScriptController.Output output)
        {
            if (data.Contains(output))
            {
                data.Remove(output);
            }
            fireValueChangedEvent();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireNewConnectionBeginDrag(portName, nodeRefName);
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
