/*
 * Shows one item group as a name plus a row of thumbnails, one per item. init records the owning
 * list controller and draws the group. recieveFleetData redraws with the group returned by the
 * fleet editor and reports the change on the list controller's script data.
 */
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission {
    public class SpawnListItem : MonoBehaviour, IFleetRequester {

        public List<ItemGroupsListItemThumbnail> thumbnails = new List<ItemGroupsListItemThumbnail>();

        public JALNERO.Data.DFScript.DFScriptController.CommandData commandData;
        public ItemGroupsListItemThumbnail thumbnailTemplate;
        public FleetEditorController fleetEditorController;
        ItemGroupsListController itemGroupsListController;

        public Text displayNameText;
        
        void Start() {
            thumbnailTemplate.gameObject.SetActive(false);
        }

        public void init(ItemGroupData missionItemGroupData, ItemGroupsListController itemGroupsListController) {
            this.itemGroupsListController = itemGroupsListController;
            configure(missionItemGroupData);
        }

        public void editButtonClick() {
        }

        public void recieveFleetData(ItemGroupData missionItemGroupData) {
            configure(missionItemGroupData);
            // Uses the controller stored by init, so init must have run before fleet data arrives.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController);
        }

        public void configure(ItemGroupData missionItemGroupData) {
            // Old thumbnails are destroyed first so that redrawing does not stack copies.
            for (int i = 0; i < thumbnails.Count; i++) {
                Destroy(thumbnails[i].gameObject);
            }
            thumbnails.Clear();

            for (int i = 0; i < missionItemGroupData.items.Count; i++) {
                // One thumbnail is cloned from the template per item, in item order; for example,
                // a group of three items gets three thumbnails.
                ItemGroupsListItemThumbnail thumb = UIController.createFromTemplate(thumbnailTemplate.gameObject).GetComponent<ItemGroupsListItemThumbnail>();
                thumb.init(missionItemGroupData.items[i]);
                thumbnails.Add(thumb);
            }

            displayNameText.text = missionItemGroupData.displayName;
        }

        public void removeButtonHandler() {
        }
    }
}
