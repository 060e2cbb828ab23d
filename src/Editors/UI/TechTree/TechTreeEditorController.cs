/*
 * Edits one tech tree item through a form generated from the item's type. When the form changes,
 * the values are written back to the item. If its tech reference changed, every item that named
 * the old tech as a parent is pointed at the new one before a change event is raised.
 */
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeEditorController : BaseForm
    {
        private TechTreeFormPanelController formPanelController;
        public TechTreeEditorManager techTreeEditorManager;
        public TechTreeItemData techTreeItemData;

        public void init(TechTreeFormPanelController formPanelController, TechTreeItemData techTreeItemData)
        {
            this.formPanelController = formPanelController;
            this.techTreeItemData = techTreeItemData;

            // Makes the whole tree available to the generated form under the key techTreeData.
            setContextData("techTreeData", this.formPanelController.techTreeEditorManager.techTreeData);
            // GameData's displayName is not shown for a tree item.
            this.createFields(new List<string> { "displayName" });
        }

        public void createFields(List<string> fieldsToHide = null)
        {

            Type t = this.techTreeItemData.GetType();
            createFormForType(t, this.techTreeItemData, fieldsToHide);
        }

        public override void formUpdateHandler()
        {
            base.formUpdateHandler();
            // Read before the form values are applied, since applyToGameData may replace the
            // reference name.
            string originalTechName = this.techTreeItemData.techReference.gameDataPrefabName;

            Type t = this.techTreeItemData.GetType();
            Dictionary<string, object> valuesForType = getValuesForType(t);

            applyToGameData(valuesForType, techTreeItemData);

            string newDataPrefab = this.techTreeItemData.techReference.gameDataPrefabName;
            //update all techtreeitems that have this as their parent
            Debug.Log(techTreeEditorManager);
            Debug.Log(techTreeEditorManager.techTreeData);
            // Example: changing the item's tech from A to B turns any parentItems entry A into B,
            // so child links survive the change; entries naming other techs are left as they are.
            for(int i = 0; i < techTreeEditorManager.techTreeData.techTreeItems.Count; i++)
            {
                for (int j = 0; j < techTreeEditorManager.techTreeData.techTreeItems[i].parentItems.Count; j++)
                {
                    if (techTreeEditorManager.techTreeData.techTreeItems[i].parentItems[j] == originalTechName)
                    {
                        techTreeEditorManager.techTreeData.techTreeItems[i].parentItems[j] = newDataPrefab;
                    }
                }
            }


            // The event marks the open file dirty through TechTreeEditorManager.
            JALNERO.Service<EditorEvents>.GetInstance().FireEditorTechTreeItemDataChange(this.techTreeItemData);
            Debug.Log("Form update");
        }
    }
}
