/*
 * Dropdown of the mission's timers, preceded by a none entry, with objectsFromOptions kept
 * parallel to the option texts and null at entry 0. The list is rebuilt on each mission timer
 * change event, and setValue maps a timer refName to its option index.
 */
using System.Collections.Generic;
using JALNERO.Core.Events.Args;
using JALNERO.Data;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class TimerSelectorController : DropDownController
    {
        private MissionData missionData;
        
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionTimerDataChange    += changeHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionTimerDataChange    -= changeHandler;
        }
        
        public void init(string labelText, MissionData missionData)
        {
            init();
            this.missionData            = missionData;
            this.label.text             = labelText;
            populateOptions();
        }

        private void populateOptions()
        {
            // populateOptions never sets the value, so each caller chooses the selection after a
            // rebuild.
            dropDownField.options.Clear();
            objectsFromOptions.Clear();

            List<string>        optionText          = new List<string>();
            optionText.Add("<none selected>");
            objectsFromOptions.Add(null);

            foreach (MissionData.MissionTimerData c in missionData.missionTimers) 
            {
                optionText.Add(c.displayName);
                objectsFromOptions.Add(c);
            }
            dropDownField.AddOptions(optionText);
        }

        /// <summary>
        /// The selected timer is picked again after the rebuild; if it was removed, "none selected".
        /// </summary>
        public void changeHandler(object sender, EditorEventArgsTimer e)
        {
            MissionData.MissionTimerData selected = getValue<MissionData.MissionTimerData>();
            populateOptions();
            // The selection is found by reference, so a timer still listed is picked again at its
            // new index even after reordering. A null selection maps to entry 0, the null entry.
            dropDownField.value = System.Math.Max(0, objectsFromOptions.IndexOf(selected));
        }   
        
        public override void setValue(string stringVersion)
        {
            // When several timers share the refName, the last one is chosen. The dropdown is
            // written only when the index differs.
            int index = 0;
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                // When no timer matches, such as for "", "none selected" is shown.
                if (objectsFromOptions[i] is MissionData.MissionTimerData mTD && mTD.refName == stringVersion)
                {
                    index = i;
                }
            }
            if (dropDownField.value != index)
            {
                dropDownField.value = index;
            }
        }
    }
}
