/*
 * Dropdown of every star system on the state's star map, preceded by a none entry, and rebuilt
 * each time the editor reports a mission star system change. objectsFromOptions is kept parallel
 * to the option texts, so entry i holds the system shown at option i and entry 0 holds null. init
 * sets the state before it builds the list, and every rebuild returns the selection to the none
 * entry.
 */
using System.Collections.Generic;
using JALNERO.Core;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class StarSystemGlobalSelectorController : DropDownController
    {
        private State           state;
        private CampaignData   campaignData;
        
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionStarSystemChange += changeHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionStarSystemChange -= changeHandler;
        }
        
        public void init(string labelText, State state, CampaignData campaignData)
        {
            init();
            this.state                  = state;
            this.campaignData           = campaignData;
            this.label.text             = labelText;
            populateOptions();
        }

        private void populateOptions()
        {
            List<string>        optionText          = new List<string>();
            dropDownField.options.Clear();
            objectsFromOptions.Clear();
            optionText.Add("<none selected>");
            objectsFromOptions.Add(null);

            // Without a star map, only the none entry is listed.
            if (state.starMap != null)
            {
                foreach (StarSystem s in state.starMap.starSystems) 
                {
                    optionText.Add(s.name);
                    objectsFromOptions.Add(s);
                }
            }
            dropDownField.AddOptions(optionText);
            dropDownField.value         = 0;
        }

        public void changeHandler(object sender, EditorEventArgsStarSystem e)
        {
            populateOptions();
        }

        public override void setValue(string stringVersion)
        {
            for (int i=0; i<objectsFromOptions.Count; i++)
            {
                // Entry 0 is null, and casting null to StarSystem succeeds, so the is test is what
                // skips it. When several entries match, the last one is selected; a value with no
                // match leaves the current selection unchanged.
                StarSystem s = (StarSystem) objectsFromOptions[i];
                if (s is StarSystem && s.refName == stringVersion)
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
