using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using JALNERO.Data;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// One drawn tech tree item, with a line to each of its parents. Pointer events go to the
    /// displayer: a left click selects, a right click links.
    /// </summary>
    public class TechTreeUIItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public TechTreeItemData techTreeItemData;
        public Text nameText;
        public GameObject selectedMarker;
        public GameObject connectionTemplate;

        ITechTreeDataDisplayer displayer;
        TechTreeUIEditor techTreeUiEditor;
        /// <summary>
        /// Lines keyed by the parent's tech prefab name.
        /// </summary>
        Dictionary<string, GameObject> connections = new Dictionary<string, GameObject>();

        public void init(TechTreeItemData techTreeItemData, ITechTreeDataDisplayer displayer, TechTreeUIEditor techTreeUiEditor)
        {
            this.techTreeItemData = techTreeItemData;
            this.displayer = displayer;
            this.techTreeUiEditor = techTreeUiEditor;
            this.connectionTemplate.SetActive(false);
            this.nameText.text = techTreeItemData.isSpacer ? "" : techTreeItemData.techReference.gameDataPrefabName;
        }

        public void setSelected(bool selected)
        {
            this.selectedMarker.SetActive(selected);
        }

        /// <summary>
        /// Adds a line for each parent that has none and removes lines to parents no longer
        /// listed.
        /// </summary>
        public void createOrRemoveConnections()
        {
            foreach (string parentName in new List<string>(this.connections.Keys))
            {
                if (!this.techTreeItemData.parentItems.Contains(parentName))
                {
                    Destroy(this.connections[parentName]);
                    this.connections.Remove(parentName);
                }
            }
            foreach (string parentName in this.techTreeItemData.parentItems)
            {
                if (!this.connections.ContainsKey(parentName))
                {
                    this.connections.Add(parentName, UIController.createFromTemplate(this.connectionTemplate));
                }
            }
        }

        /// <summary>
        /// Puts each line midway between this item and its parent; a line whose parent is not
        /// drawn is hidden.
        /// </summary>
        public void updateConnections()
        {
            foreach (KeyValuePair<string, GameObject> connection in this.connections)
            {
                TechTreeUIItem parent = this.techTreeUiEditor.getUiItemForTech(connection.Key);
                connection.Value.SetActive(parent != null);
                if (parent != null)
                {
                    connection.Value.transform.position = (this.transform.position + parent.transform.position) / 2f;
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                this.displayer.techTreeItemRightClick(this);
            }
            else
            {
                this.displayer.techTreeItemClick(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.displayer.techTreeItemMouseEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.displayer.techTreeItemMouseExit(this);
        }
    }
}
