/*
 * Draws a tech tree from its data and redraws it on editor tech tree item changes, with the
 * handler registered in Awake and removed in OnDestroy. init first clears the earlier drawing. It
 * then adds level rows up to each item's treeLevel and clones one item into its row. After all
 * items exist it builds and places every item's parent lines, and last it marks the item the
 * displayer reports as selected.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// Draws a tech tree one row per level, items in list order within a row (spacers are blank
    /// items), with lines to their parents. Any tech tree item change redraws it.
    /// </summary>
    public class TechTreeUIEditor : MonoBehaviour
    {
        public GameObject levelTemplate;
        public TechTreeUIItem itemTemplate;

        TechTreeData techTreeData;
        ITechTreeDataDisplayer displayer;
        List<GameObject> levels = new List<GameObject>();
        List<TechTreeUIItem> uiItems = new List<TechTreeUIItem>();

        void Awake()
        {
            // Templates stay hidden so only clones show; createFromTemplate switches each clone
            // on.
            this.levelTemplate.SetActive(false);
            this.itemTemplate.gameObject.SetActive(false);
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange += this.techTreeItemDataChangeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange -= this.techTreeItemDataChangeHandler;
        }

        void techTreeItemDataChangeHandler(object sender, EditorEventArgsTechTreeItemData e)
        {
            // Before the first init there is nothing to redraw. init nulls techTreeData in cleanUp
            // but sets it again at once, so later changes still redraw.
            if (this.techTreeData != null)
            {
                this.init(this.techTreeData, this.displayer);
            }
        }

        public void init(TechTreeData techTreeData, ITechTreeDataDisplayer displayer)
        {
            this.cleanUp();
            this.techTreeData = techTreeData;
            this.displayer = displayer;

            foreach (TechTreeItemData item in techTreeData.techTreeItems)
            {
                // Rows are added up to the item's level, so an item at level 3 on an empty list
                // adds rows 0 to 3; a level with no items stays an empty row.
                while (this.levels.Count <= item.treeLevel)
                {
                    this.levels.Add(UIController.createFromTemplate(this.levelTemplate));
                }
                TechTreeUIItem uiItem = UIController.createFromTemplate<TechTreeUIItem>(this.itemTemplate.gameObject);
                uiItem.transform.SetParent(this.levels[item.treeLevel].transform, false);
                uiItem.init(item, displayer, this);
                this.uiItems.Add(uiItem);
            }
            // Lines come in a second pass because updateConnections finds parents through
            // getUiItemForTech, which only sees items already in uiItems.
            foreach (TechTreeUIItem uiItem in this.uiItems)
            {
                uiItem.createOrRemoveConnections();
                uiItem.updateConnections();
            }
            this.updateSelectedStates();
        }

        /// <summary>
        /// Removes the drawing; safe before anything was drawn.
        /// </summary>
        public void cleanUp()
        {
            foreach (GameObject level in this.levels)
            {
                Destroy(level);
            }
            this.levels.Clear();
            // Item objects are children of the level rows, so destroying the rows removes them
            // too.
            this.uiItems.Clear();
            this.techTreeData = null;
        }

        public void updateSelectedStates()
        {
            TechTreeItemData selected = this.displayer.getSelectedItemData();
            foreach (TechTreeUIItem uiItem in this.uiItems)
            {
                // Compared by reference; a null selection clears every marker.
                uiItem.setSelected(uiItem.techTreeItemData == selected);
            }
        }

        public TechTreeUIItem getUiItemForTech(string prefabName)
        {
            // Spacers are skipped since they have no tech reference; if two items share a prefab
            // name, the first in list order wins.
            return this.uiItems.Find(x => !x.techTreeItemData.isSpacer && x.techTreeItemData.techReference.gameDataPrefabName == prefabName);
        }
    }
}
