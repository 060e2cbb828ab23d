/*
 * Shows one item group as a row in the item-group selector, refreshes its display name when that
 * group changes, and routes its removal through the IMissionItemGroupList that created it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO.UI;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupListItem : MonoBehaviour
    {
        public ItemGroupData missionItemGroup;
        public TextMeshProUGUI missionItemGroupName;

        public IMissionItemGroupList listController;

        void Awake()
        {
            // Stays subscribed until OnDestroy, which runs when the list controller destroys this
            // row.
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += updateItemGroupsListHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= updateItemGroupsListHandler;
        }

        public void init(IMissionItemGroupList newController, ItemGroupData newMissionItemGroup)
        {
            listController = newController;
            missionItemGroup = newMissionItemGroup;
            missionItemGroupName.text = newMissionItemGroup.displayName;
        }

        public void remove()
        {
            // The list drops and destroys the row before the value-changed event is fired.
            listController.removeMissionItemGroupFromList(this);
            listController.fireValueChangedEvent();
        }

        public void updateItemGroupsListHandler(object sender, EditorEventArgsItemGroup e)
        {
            // Only the row holding the changed group updates its label.
            if (e.missionItemGroupData == missionItemGroup)
            {
                missionItemGroupName.text = missionItemGroup.displayName;
            }
        }
    }
}
