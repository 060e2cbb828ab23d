using System.Collections.Generic;
using TMPro;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

#pragma warning disable 0108

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupSingleSelectorController : DropDownController
    {
        DFScriptController dfScriptController;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += changeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= changeHandler;
        }

        public void init(string labelText, DFScriptController dfScriptController)
        {
            init();

            // Kept so populateOptions can be rerun from the change handlers.
            this.dfScriptController = dfScriptController;

            label.text = labelText;

            populateOptions();
        }

        private void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();
            // options and objectsFromOptions are filled in step, so a dropdown index also indexes
            // objectsFromOptions.
            List<string> options = new List<string>();

            options.Add("<none selected>");
            objectsFromOptions.Add(null);

            foreach (ItemGroupData dataItem in dfScriptController.itemGroups)
            {
                options.Add(dataItem.displayName);
                objectsFromOptions.Add(dataItem);
            }

            dropDownField.AddOptions(options);
        }

        /// <summary>
        /// Receives the event from editorEvents where items are changed
        /// </summary>
        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Store the original value
            ItemGroupData value = getValue<ItemGroupData>();
            // Remove and re-add any changed display names
            populateOptions();
            // If the original value is still there:
            if(value != null &&
                objectsFromOptions.Contains(value))
            {
                // The group is found again by refName, since the rebuild can move it to a
                // different index.
                setValue(value.refName);
            } else
            {
                setValue("");
            }
        }

        public void updateItemGroupsListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Rebuilds the options without restoring the previous choice, unlike changeHandler.
            if (dfScriptController != null)
            {
                populateOptions();
            }
        }

        public override void setValue(string stringVersion)
        {
            bool found = false;
            // Every option with a matching refName is visited, so with duplicates the last one
            // wins; with no match the field goes back to index 0.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                ItemGroupData dataItem = (ItemGroupData)objectsFromOptions[i];
                if ( dataItem != null && dataItem.refName == stringVersion)
                {
                    if (dropDownField.value != i)
                    {
                        dropDownField.value = i;
                    }

                    found = true;
                }
            }

            if (!found) dropDownField.value = 0;
        }
    }
}
