/*
 * List row for a selected mission: when given a change event whose objective data is the same
 * object as its item, it rewrites its label with that mission's display name.
 */
using TMPro;
using JALNERO.Core.Events.Args;
using JALNERO.Data;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class MissionMultiSelectorListItem : MultiSelectorListItem
    {
        private void Awake()
        {
        }
        private void OnDestroy()
        {
        }
        
        public void updateListHandler(object sender, EditorEventArgsObjective e)
        {
            // if it has my ref name then reset ourselves
            if (e.objectiveData == dataItem)
            {
                references.itemNameLabel.text = ((MissionData) dataItem).displayName;
            }
        }
    }
}
