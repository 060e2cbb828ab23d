using System.Collections.Generic;
using TMPro;
using JALNERO.Data;

#pragma warning disable 0108

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class FactionSelectorController : DropDownController
    {
        public void init(string labelText, FactionData factionData)
        {
            init();

            label.text = labelText;

            // options and objectsFromOptions are filled in step, so a dropdown index also indexes
            // objectsFromOptions.
            dropDownField.options.Clear();
            objectsFromOptions.Clear();
            List<string> options = new List<string>();

            options.Add("<none selected>");
            objectsFromOptions.Add(null);

            // With null faction data the list holds only the none entry.
            if (factionData != null)
            {
                foreach (Faction dataItem in factionData.factions)
                {
                    options.Add(dataItem.name);
                    objectsFromOptions.Add(dataItem);
                }
            }

            dropDownField.AddOptions(options);
        }

        public override void setValue(string stringVersion)
        {
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                Faction dataItem = (Faction)objectsFromOptions[i];
                // Matches on the printed factionId, so a faction whose id prints as "3" is chosen
                // by "3"; if nothing matches, the current index is kept.
                if ( dataItem != null && dataItem.factionId.ToString() == stringVersion)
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
