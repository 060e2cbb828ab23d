/*
 * Each row listens for trigger changes while it exists and relabels itself only when the event
 * concerns the trigger it shows.
 */
using JALNERO.Core.Events.Args;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    /// <summary>
    /// Row for one selected trigger; relabels itself when its trigger changes.
    /// </summary>
    public class TriggerMultiSelectorListItem : MultiSelectorListItem
    {
        private void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange += updateListHandler;
        }
        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= updateListHandler;
        }

        public void updateListHandler(object sender, EditorEventArgsTrigger e)
        {
            // The comparison is by reference, so only the row holding that exact trigger object
            // relabels. The cast below depends on dataItem being a TriggerData.
            if (e.missionTriggerData == dataItem)
            {
                references.itemNameLabel.text = ((DFScriptController.TriggerData) dataItem).displayName;
            }
        }
    }
}
