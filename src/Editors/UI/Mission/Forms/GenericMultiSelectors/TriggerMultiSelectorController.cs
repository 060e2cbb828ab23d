/*
 * Keeps a multi-select of script triggers in step with the DF script. init turns the stored
 * reference names into trigger objects. The dropdown offers only triggers not yet picked, behind a
 * "<Select>" entry. The selected list drops entries whose trigger no longer exists. The class
 * subscribes to the editor's trigger-change event in Awake and unsubscribes in OnDestroy, and each
 * change reruns the base class's updateListHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Events.Args;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    /// <summary>
    /// Multi-select list of script triggers; rebuilt when trigger data changes.
    /// </summary>
    public class TriggerMultiSelectorController : MultiSelectorController
    {
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange += triggerChangeHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= triggerChangeHandler;
        }

        private void triggerChangeHandler(object sender, EditorEventArgsTrigger e)
        {
            // The event args are ignored, so a change to any trigger rebuilds the whole list.
            updateListHandler(null, null);
        }

        public override Type GetListItemControllerType()
        {
            return typeof(TriggerMultiSelectorListItem);
        }

        public override void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr)
        {
            base.init(labelText, dfScript, selectedItemsStr);

            // Names are matched against refName. A name with no matching trigger is skipped
            // without notice, and if two triggers share a refName, both are selected.
            for (int j = 0; j < selectedItemsStr.Count; j++)
            {
                for (int i = 0; i < dfScript.triggers.Count; i++)
                {
                    if (dfScript.triggers[i].refName == selectedItemsStr[j])
                    {
                        selectedItems.Add(dfScript.triggers[i]);
                    }
                }
            }
            updateListHandler(null, null);
        }

        public override void updateDropDownList()
        {
            List<DFScriptController.TriggerData> triggerDataList = dfScriptController.triggers;
            List<string> filteredDropDownItems = new List<string>();
            // The placeholder takes option 0, so option i + 1 corresponds to dropDownItems[i].
            // Setting value to 0 below resets the dropdown to the placeholder.
            filteredDropDownItems.Add("<Select>");
            dropDownItems.Clear();

            for (int i = 0; i < triggerDataList.Count; i++)
            {
                if (!selectedItems.Contains(triggerDataList[i]))
                {
                    dropDownItems.Add(triggerDataList[i]);
                    filteredDropDownItems.Add(triggerDataList[i].displayName);
                }
            }

            multiSelectorReferences.dropDown.options.Clear();
            multiSelectorReferences.dropDown.AddOptions(filteredDropDownItems);
            multiSelectorReferences.dropDown.value = 0;
        }

        public override void updateSelectedsList()
        {
            // Selections whose trigger was deleted are dropped, with their rows.
            List<object> itemsToRemove = selectedItems.Where(x => !dfScriptController.triggers.Contains<object>(x)).ToList();
            // Stale items are collected into a separate list first, so selectedItems is not
            // changed while the Where query is still enumerating it.
            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                selectedItems.Remove(itemsToRemove[i]);
                removeSelectedItemFromList(itemsToRemove[i]);
            }

            // Rows are added only for selections without one.
            List<object> shown = selectedItemsUI.Select(x => x.dataItem).ToList();
            for (int i = 0; i < selectedItems.Count; i++)
            {
                // shown is captured once before the loop. Each selection without a row gets
                // exactly one new row, and existing rows are not rebuilt.
                if (!shown.Contains(selectedItems[i]))
                {
                    addSelectedItemToList(selectedItems[i]);
                }
            }
        }
    }
}
