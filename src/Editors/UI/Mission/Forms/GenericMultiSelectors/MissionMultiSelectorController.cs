using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Events.Args;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    /// <summary>
    /// Multi-select list of the campaign's missions, matched by refName.
    /// </summary>
    public class MissionMultiSelectorController : MultiSelectorController
    {
        
        private void Awake()
        {
        }
        private void OnDestroy()
        {
        }
       
        public override Type GetListItemControllerType()
        {
            return typeof(MissionMultiSelectorListItem);
        }
        
        public override void init(string labelText, DFScriptController campaignData, List<string> selectedItemsStr)
        {
            base.init(labelText, campaignData, selectedItemsStr);
            
            // convert the selectedItemsStr to objectives and then call an update list
            for (int j = 0; j < selectedItemsStr.Count; j++)
            {
                // if has missions add to lise
                CampaignPackage campaignPackage = campaignData.getCampaignPackage();
                if (campaignPackage != null)
                {
                    foreach(MissionData missionData in campaignPackage.missionData.Values)
                    {
                       if (missionData.refName == selectedItemsStr[j]) 
                       {
                           selectedItems.Add(missionData);
                       }
                    }                   
                }
            }
            // Runs again after the selection is filled, because the base init ran the update while
            // the list was still empty.
            updateListHandler(null, null);
        }

        public override void updateDropDownList()
        {
            // filter the dropdown list by removing any item that is already in our selected items list
            List<MissionData> missiondData = dfScriptController.getCampaignPackage().missionData.Values.ToList();
            List<string> filteredDropDownItems = new List<string>();
            filteredDropDownItems.Add("<Select>");
            dropDownItems.Clear();

            for (int i = 0; i < missiondData.Count; i++)
            {
                if (!selectedItems.Contains(missiondData[i]))
                {
                    dropDownItems.Add(missiondData[i]);
                    filteredDropDownItems.Add(missiondData[i].displayName);
                }
            }
            
            multiSelectorReferences.dropDown.options.Clear();
            multiSelectorReferences.dropDown.AddOptions(filteredDropDownItems);
            // The dropdown returns to "<Select>" so the same position can be picked again.
            multiSelectorReferences.dropDown.value = 0;
        }

        public override void updateSelectedsList()
        {
            // remove any items in selectedElements that are no more in the running data
            List<MissionData> missionData = dfScriptController.getCampaignPackage().missionData.Values.ToList();
            List<object> itemsToRemove = new List<object>();
            
            for(int i = 0; i < selectedItems.Count; i++)
            {
                // Selections whose mission is no longer in the campaign package are dropped.
                if (!missionData.Contains<object>(selectedItems[i]))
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
                // Rows are only added for items without one, so existing rows are reused.
                if (!selectedElementsUI.Contains(selectedItems[i]))
                {
                    missingSelectedItems.Add(selectedItems[i]);
                }
            }
            
            // now remove all UI items 
            for(int i = 0; i < itemsToRemove.Count; i++)
            {
                // The data items are already removed from selectedItems above, so this mainly
                // destroys their rows.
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
