using System.Collections.Generic;
using TMPro;
using JALNERO.Data;

#pragma warning disable 0108

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ShipSelectorController : DropDownController
    {
        public void init(string labelText)
        {
            init();

            label.text = labelText;

            populateOptions();
        }

        private void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();
            List<string> options = new List<string>();

            options.Add("<none selected>");
            objectsFromOptions.Add(null);

            // ShipData.list is enumerated as key/value pairs; each value supplies the option text
            // and the object at the same index.
            foreach (var dataItem in ShipData.list)
            {
                options.Add(dataItem.Value.displayName);
                objectsFromOptions.Add(dataItem.Value);
            }

            dropDownField.AddOptions(options);
        }

        /// <summary>
        /// Receives the event from editorEvents where items are changed
        /// </summary>
        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Rebuilds the options only; no earlier choice is restored.
            populateOptions();
        }

        public override void setValue(string stringVersion)
        {
            // Matches on prefabName; with several matches the last one wins, and with none the
            // current index is kept.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                ShipData dataItem = (ShipData)objectsFromOptions[i];
                if ( dataItem != null && dataItem.prefabName == stringVersion)
                {
                    if (dropDownField.value != i)
                    {
                        dropDownField.value = i;
                    }
                }
            }
        }
    }
}
