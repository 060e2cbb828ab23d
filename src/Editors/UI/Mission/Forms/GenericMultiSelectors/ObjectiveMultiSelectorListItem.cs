/*
 * Row for a selected objective that listens to the editor's objective-change event while it
 * exists. When the changed objective is the same object as its data item, it rewrites its label
 * with that objective's display name.
 */
using TMPro;
using JALNERO.Core.Events.Args;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class ObjectiveMultiSelectorListItem : MultiSelectorListItem
    {
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += updateListHandler;
        }
        private void OnDestroy()
        {
            // Unsubscribing on destroy keeps the shared event from calling into a row that has
            // already been destroyed.
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= updateListHandler;
        }
        
        public void updateListHandler(object sender, EditorEventArgsObjective e)
        {
            // if it has my ref name then reset ourselves
            if (e.objectiveData == dataItem)
            {
                references.itemNameLabel.text = ((DFScriptController.ObjectiveData) dataItem).displayName;
            }
        }
    }
}
