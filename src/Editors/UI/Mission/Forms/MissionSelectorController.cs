using System.Collections.Generic;
using TMPro;
using JALNERO.Data;
using JALNERO.Editors.Events;

#pragma warning disable 0108

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class MissionSelectorController : DropDownController
    {
        CampaignData campaignData;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += changeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= changeHandler;
        }

        public void init(string labelText, CampaignData campaignData)
        {
            init();

            this.campaignData = campaignData;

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

            // With no package the dropdown is cleared and left without options, while
            // objectsFromOptions still holds the null entry.
            CampaignPackage campaignPackage = campaignData.getCampaignPackage();
            if (campaignPackage != null)
            {
                // Missions appear in the order missionData.Values enumerates them, and option i
                // matches objectsFromOptions[i].
                foreach (MissionData dataItem in campaignPackage.missionData.Values)
                {
                    options.Add(dataItem.displayName);
                    objectsFromOptions.Add(dataItem);
                }

                dropDownField.AddOptions(options);
            }
        }

        /// <summary>
        /// Receives the event from editorEvents where items are changed
        /// </summary>
        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Rebuilds the options only; no previous choice is restored here.
            populateOptions();
        }

        public override void setValue(string stringVersion)
        {
            // Selects the mission whose refName matches; if none matches, the current index is
            // kept.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                MissionData dataItem = (MissionData)objectsFromOptions[i];
                if ( dataItem != null && dataItem.refName == stringVersion)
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
