using UnityEngine;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Mission;

namespace EditorHost
{
    /// <summary>
    /// The script lists of an editor (objectives, triggers, timers, item groups) with their item
    /// editors, event panel and form templates, as the mission and campaign editors hold them.
    /// </summary>
    public static class ScriptEditorScene
    {
        public class Parts
        {
            public ObjectivesListController objectivesList;
            public TriggersListController triggersList;
            public TimersListController timersList;
            public ItemGroupsListController itemGroupsList;
            public EventGroupListController eventGroupList;
        }

        public static Parts build(Transform parent, FleetEditorController fleetEditor)
        {
            return new Parts();
        }
    }
}
