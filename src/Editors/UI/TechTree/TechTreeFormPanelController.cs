/*
 * Manages the selected tech tree item: it opens an editor form for it, moves it among items of the
 * same tree level, deletes it, and toggles parent links on right click. The selection and the open
 * editor are set together in showTechTreeEditor and cleared together in removeEditor. Changes to
 * the item list raise a tech tree item change event, which marks the file dirty; link changes set
 * the dirty flag directly and refresh the child's connections. init must supply the manager before
 * any of these run.
 */
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Sys;
using JALNERO.UI;
using JALNERO.UI.CampaignManager.TechTree;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeFormPanelController : MonoBehaviour, ITechTreeDataDisplayer
    {
        public TechTreeEditorController techTreeEditorTemplate;
        public TechTreeEditorManager techTreeEditorManager;

        public TechTreeEditorController currentTechTreeItemEditor;


        JALNERO.Data.TechTreeItemData selectedItem;

        void Start()
        {
            this.techTreeEditorTemplate.gameObject.SetActive(false);
        }

        public void init(TechTreeEditorManager techTreeEditorManager)
        {
            this.techTreeEditorManager = techTreeEditorManager;
        }


        /// <summary>
        /// dir is -1 to move earlier and 1 to move later; any other value, no selection, or an item
        /// already first or last on its level changes nothing.
        /// </summary>
        public void reorder(int dir)
        {
            if (this.selectedItem == null)
            {
                return;
            }
            List<TechTreeItemData> itemsInTree = new List<TechTreeItemData>();
            for (int i = 0; i < techTreeEditorManager.techTreeData.techTreeItems.Count; i++)
            {
                if (techTreeEditorManager.techTreeData.techTreeItems[i].treeLevel == this.selectedItem.treeLevel)
                {
                    itemsInTree.Add(techTreeEditorManager.techTreeData.techTreeItems[i]);
                }
            }
            // Position among same-level items only, so items of other levels lying in between are
            // skipped over.
            int currentPos = itemsInTree.IndexOf(selectedItem);
            int targetPos = -1;
            if (dir == -1 && currentPos > 0)
            {
                // The item is removed before the neighbour is looked up, so targetPos indexes the
                // shortened list. Example with A, B, C on one level and B selected: moving up
                // removes B, finds A at 0 and inserts B there, giving B, A, C.
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                targetPos = techTreeEditorManager.techTreeData.techTreeItems.IndexOf(itemsInTree[currentPos - 1]);
            }
            if (dir == 1 && currentPos < itemsInTree.Count - 1)
            {
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                // Moving down in the same example finds C at 1 in A, C and inserts after it at 2,
                // giving A, C, B.
                targetPos = techTreeEditorManager.techTreeData.techTreeItems.IndexOf(itemsInTree[currentPos + 1])+1;
            }

            if (targetPos != -1)
            {
                techTreeEditorManager.techTreeData.techTreeItems.Insert(targetPos, this.selectedItem);
                JALNERO.Service<EditorEvents>.GetInstance().FireEditorTechTreeItemDataChange(selectedItem);
            }
        }

        public void showTechTreeEditor(TechTreeItemData item)
        {
            if (currentTechTreeItemEditor != null)
            {
                removeEditor();
            }
            // Spacers get an editor that is never initialised, so they show no fields to edit.
            if (!item.isSpacer)
            {
                TechTreeEditorController tf = JALNERO.UI.UIController.createFromTemplate(techTreeEditorTemplate.gameObject,true,true).GetComponent<TechTreeEditorController>();
                tf.init(this, item);
                this.currentTechTreeItemEditor = tf;
            }
            else
            {
                TechTreeEditorController tf = JALNERO.UI.UIController.createFromTemplate(techTreeEditorTemplate.gameObject,true,true).GetComponent<TechTreeEditorController>();
                this.currentTechTreeItemEditor = tf;
            }
            // Set after removeEditor, which clears the selection; the tree view then redraws its
            // selected states.
            selectedItem = item;
            this.techTreeEditorManager.techTreeUiEditor.updateSelectedStates();
        }

        public void deleteClick()
        {
            if (this.selectedItem != null)
            {
                // Links to the removed item go with it.
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                techTreeEditorManager.techTreeData.techTreeItems.ForEach(x => x.parentItems.Remove(selectedItem.techReference.gameDataPrefabName));
                Service<EditorEvents>.GetInstance().FireEditorTechTreeItemDataChange(selectedItem);
                // Closing the editor also clears the selection, so a second delete does nothing.
                removeEditor();
            }
        }

        public void removeEditor()
        {

            if (currentTechTreeItemEditor != null)
            {
                GameObject.Destroy(this.currentTechTreeItemEditor.gameObject);
            }
            currentTechTreeItemEditor = null;
            this.selectedItem = null;
        }

        public void techTreeItemClick(TechTreeUIItem techTreeUiItem)
        {
            this.showTechTreeEditor(techTreeUiItem.techTreeItemData);

        }

        public void techTreeItemMouseEnter(TechTreeUIItem techTreeUiItem)
        {
        }

        public void techTreeItemMouseExit(TechTreeUIItem techTreeUiItem)
        {
        }

        public TechTreeItemData getSelectedItemData()
        {
            return this.selectedItem;
        }

        public void techTreeItemRightClick(TechTreeUIItem techTreeUiItem)
        {
            // Links form only between two different non-spacer items on adjacent levels, one of
            // them selected; the item on the lower level becomes the parent. Example: a selected
            // item on level 2 and a clicked item on level 1 make the clicked item the parent.
            if (this.selectedItem != null && !this.selectedItem.isSpacer && !techTreeUiItem.techTreeItemData.isSpacer && techTreeUiItem.techTreeItemData != this.selectedItem && Mathf.Abs(techTreeUiItem.techTreeItemData.treeLevel - this.selectedItem.treeLevel) == 1)
            {
                TechTreeItemData parent, child;
                if (techTreeUiItem.techTreeItemData.treeLevel < this.selectedItem.treeLevel)
                {
                    parent = techTreeUiItem.techTreeItemData;
                    child = this.selectedItem;
                }
                else
                {
                    parent = this.selectedItem;
                    child = techTreeUiItem.techTreeItemData;
                }

                string parentTechName = parent.techReference.gameDataPrefabName;

                TechTreeUIItem ourTechTreeUiItem = techTreeEditorManager.techTreeUiEditor.getUiItemForTech(child.techReference.gameDataPrefabName);
                // Right clicking the same pair again undoes the link, since an existing parent
                // name is removed and a missing one is added.
                if (child.parentItems.Contains(parentTechName))
                {
                    child.parentItems.Remove(parentTechName);
                    // The child's view item is refreshed so its connections match parentItems.
                    ourTechTreeUiItem.createOrRemoveConnections();
                    ourTechTreeUiItem.updateConnections();

                }
                else
                {

                    child.parentItems.Add(parentTechName);
                    ourTechTreeUiItem.createOrRemoveConnections();
                    ourTechTreeUiItem.updateConnections();
                }
                // No change event is raised here, so the dirty flag is set directly.
                techTreeEditorManager.setFileDirty(true);


            }
        }
    }
}
