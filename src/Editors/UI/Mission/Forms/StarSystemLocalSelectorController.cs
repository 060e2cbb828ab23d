/*
 * Dropdown of the star systems linked to the mission's own star system, preceded by a none entry,
 * and rebuilt on each mission star system change event. objectsFromOptions stays parallel to the
 * option texts, with null at entry 0. Every rebuild returns the selection to the none entry.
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
    public class StarSystemLocalSelectorController : DropDownController
    {
        private State           state;
        private MissionData     missionData;
        
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionStarSystemChange += changeHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionStarSystemChange -= changeHandler;
        }
        
        public void init(string labelText, State state, MissionData missionData)
        {
            init();
            this.state                  = state;
            this.missionData            = missionData;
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

            if (state.starMap != null)
            {
                // The mission stores its star system as a refName. When there is no map, or that
                // name is not found, only the none entry is listed.
                StarSystem refStar = state.starMap.findByRefName(missionData.starSystem);
                if (refStar != null)
                {
                    foreach (StarSystem s in state.starMap.starSystems) 
                    {
                        // Links are checked from the candidate's side. For example, with the
                        // mission at A, system B is listed only if B.links contains A, whatever
                        // A's own links hold.
                        if (s.links.Contains(refStar))
                        {
                            optionText.Add(s.name);
                            objectsFromOptions.Add(s);
                        }
                    }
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
                // The null at entry 0 fails the is test and is skipped. When several entries
                // match, the last one is selected; a value with no match leaves the selection
                // unchanged.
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
