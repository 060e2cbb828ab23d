/*
 * One row of the item group list: it shows a group's name and one thumbnail per item, opens the
 * fleet editor for the group, and asks the list controller to remove it. The fleet editor returns
 * the edited data through recieveFleetData, which rebuilds the row and raises a script controller
 * change event. init must run before those calls, since they use the stored list controller.
 */
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    public class ItemGroupsListItem:MonoBehaviour,IFleetRequester
    {
        public ItemGroupData missionItemGroupData;
        public List<ItemGroupsListItemThumbnail> thumbnails=new List<ItemGroupsListItemThumbnail>();
        public ItemGroupsListItemThumbnail thumbnailTemplate;
        public FleetEditorController fleetEditorController;
        ItemGroupsListController itemGroupsListController;
        public Text displayNameText;

        void Start()
        {
            thumbnailTemplate.gameObject.SetActive(false);
        }

        public void init(ItemGroupData missionItemGroupData,ItemGroupsListController itemGroupsListController)
        {
            this.itemGroupsListController = itemGroupsListController;
            configure(missionItemGroupData);
        }

        public void editButtonClick()
        {
            // Passes this row as the requester, so the edited group comes back through
            // recieveFleetData.
            fleetEditorController.init("Edit item group",this,missionItemGroupData,true,true,false,true,true,false);
        }

        public void recieveFleetData(ItemGroupData missionItemGroupData)
        {
            this.configure(missionItemGroupData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController,null,true);
        }

        /// <summary>
        /// Rebuilds the thumbnails from scratch on each call: old ones are destroyed and one new
        /// thumbnail is made per item, so a group with no items shows none.
        /// </summary>
        public void configure(ItemGroupData missionItemGroupData)
        {
            this.missionItemGroupData = missionItemGroupData;

            for (int i = 0; i < thumbnails.Count; i++)
            {
                GameObject.Destroy(thumbnails[i].gameObject);
            }

            thumbnails.Clear();

            for (int i = 0; i < missionItemGroupData.items.Count; i++)
            {
                ItemGroupsListItemThumbnail tf = UIController.createFromTemplate(thumbnailTemplate.gameObject,true,true).GetComponent<ItemGroupsListItemThumbnail>();
                tf.init(missionItemGroupData.items[i]);
                thumbnails.Add(tf);
            }

            this.displayNameText.text = this.missionItemGroupData.displayName;
        }

        public void removeButtonHandler()
        {
            // Removes the row and its data first, then clears the current item group with a null
            // change event and announces the script controller change.
            this.itemGroupsListController.removeItemGroup(this);
            Service<EditorEvents>.GetInstance().FireMissionItemGroupDataChange(null);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController);
        }
    }
}
