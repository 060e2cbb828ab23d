using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Events.Args;
using JALNERO.Data.DFScript;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.UI;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    /// <summary>
    /// Multi-select list of script objectives; rebuilt when objective data changes.
    /// </summary>
    public class ObjectiveMultiSelectorController : MultiSelectorController
    {
        private void Awake()
        {
            // Subscribed so edits to objectives refresh the list; removed in OnDestroy.
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += updateListHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= updateListHandler;
        }
       
        public override Type GetListItemControllerType()
        {
            return typeof(ObjectiveMultiSelectorListItem);
        }
        
        public override void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr)
        {
            base.init(labelText, dfScript, selectedItemsStr);

            // convert the selectedItemsStr to objectives and then call an update list
            for (int j = 0; j < selectedItemsStr.Count; j++)
            {
                for (int i = 0; i < dfScript.objectives.Count; i++)
                {
                    if (dfScript.objectives[i].refName == selectedItemsStr[j]) 
                    {
                        selectedItems.Add(dfScript.objectives[i]);
                    }
                }
            }
            // Runs again because the base init updated while nothing was selected.
            updateListHandler(null, null);
        }

        public override void updateDropDownList()
        {
            // filter the dropdown list by removing any item that is already in our selected items list
            List<DFScriptController.ObjectiveData> objectiveDataList            = dfScriptController.objectives;
            List<string> filteredDropDownItems = new List<string>();
            filteredDropDownItems.Add("<Select>");
            dropDownItems.Clear();

            for (int i = 0; i < objectiveDataList.Count; i++)
            {
                // Already selected objectives are left out of the dropdown.
                if (!selectedItems.Contains(objectiveDataList[i]))
                {
                    dropDownItems.Add(objectiveDataList[i]);
                    filteredDropDownItems.Add(objectiveDataList[i].displayName);
                }
            }
            
            multiSelectorReferences.dropDown.options.Clear();
            multiSelectorReferences.dropDown.AddOptions(filteredDropDownItems);
            multiSelectorReferences.dropDown.value = 0;
        }

        public override void updateSelectedsList()
        {
            // remove any items in selectedElements that are no more in the running data
            List<object> itemsToRemove = new List<object>();
            for(int i = 0; i < selectedItems.Count; i++)
            {
                // Selections whose objective was deleted are dropped.
                if (!dfScriptController.objectives.Contains<object>(selectedItems[i]))
                {
                    itemsToRemove.Add(selectedItems[i]);
                }
            }
            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                selectedItems.Remove(itemsToRemove[i]);
            }

            // Update the visuals to match
            // First remove any visual items that are not in our refrenced list
            List<object> selectedElementsUI = new List<object>();
            for (int i = 0; i < selectedItemsUI.Count; i++)
            {
                selectedElementsUI.Add(selectedItemsUI[i].dataItem);
            }
            
            // gather alrey existing visual items
            List<object> missingSelectedItems = new List<object>();
            // iterate over the selected dropdown items and only add items that don't already exist
            for (int i = 0; i < selectedItems.Count; i++)
            {
                if (!selectedElementsUI.Contains(selectedItems[i]))
                {
                    missingSelectedItems.Add(selectedItems[i]);
                }
            }
            
            // now remove all UI items 
            for(int i = 0; i < itemsToRemove.Count; i++)
            {
                // These items are already out of selectedItems; this destroys their rows.
                removeSelectedItemFromList(itemsToRemove[i]);
            }
            
            // iterate over the selected dropdown and reference what items need to be added
            for (int i = 0; i < missingSelectedItems.Count; i++)
            {
                addSelectedItemToList(missingSelectedItems[i]);
            }

        }
    }
}
