/*
 * Base form element for picking several data objects from a dropdown and showing each pick as a
 * removable row. init adds the subclass's row behaviour to the row template found among its
 * children, creates the lists and wires the dropdown. Subclasses supply the row type and fill in
 * updateDropDownList and updateSelectedsList, which rebuild the dropdown from unpicked items and
 * bring the rows in line with selectedItems. A dropdown pick or a row's remove button changes
 * selectedItems, refreshes the dropdown and rows, and raises the value-changed event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Events.Args;
using JALNERO.Data.DFScript;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.UI;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class MultiSelectorController : BaseFormElement
    {
        public  MultiSelectorReferences multiSelectorReferences;
   
        protected DFScriptController dfScriptController;
        /// <summary>
        /// Holds the data objects behind the dropdown options, in order. It is offset by one from
        /// the option index because the subclasses put a placeholder at option 0, and
        /// dropDownOnSelect relies on that offset.
        /// </summary>
        protected List<object> dropDownItems;

        public MultiSelectorListItem        listItemTemplate;
        /// <summary>
        /// Holds one row per shown item. Each row's dataItem refers to an object in selectedItems,
        /// which getValue returns.
        /// </summary>
        protected  List<MultiSelectorListItem>      selectedItemsUI;
        protected List<object>              selectedItems;
       

        private void Awake()
        {
        }
        private void OnDestroy()
        {
        }
        
        public virtual  Type GetListItemControllerType()
        {
            return typeof(MultiSelectorListItem);
        }
   
        public virtual void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr)
        {

            MultiSelectorListItemReferences refs    = gameObject.GetComponentInChildren<MultiSelectorListItemReferences>();
            // The subclass chooses the row controller type through GetListItemControllerType, and
            // it is added at runtime to the template's object. The template itself is then hidden
            // and serves only as the source that addSelectedItemToList clones.
            listItemTemplate = refs.gameObject.AddComponent(GetListItemControllerType()) as MultiSelectorListItem;
            listItemTemplate.references = refs;
            listItemTemplate.gameObject.SetActive(false);
            
            dfScriptController                      = dfScript;
            // The lists are created anew on every init, so a repeated init drops earlier picks.
            // updateListHandler therefore runs while selectedItems is still empty, and the
            // subclasses add the stored picks after base.init returns.
            selectedItems                           = new List<object>();
            dropDownItems                           = new List<object>();
            selectedItemsUI                         = new List<MultiSelectorListItem>();
            updateListHandler(null, null);
            // Removing the listener before adding it keeps a repeated init from registering
            // dropDownOnSelect twice.
            multiSelectorReferences.dropDown.onValueChanged.RemoveListener(dropDownOnSelect);
            multiSelectorReferences.dropDown.onValueChanged.AddListener(dropDownOnSelect);
            
            multiSelectorReferences.formName.text   = labelText;
        }
 
        public virtual List<T> getValue<T>()
        {
            // Cast throws if any picked object is not a T. ToList builds a new list, so changing
            // the result leaves the selection as it is.
            return selectedItems.Cast<T>().ToList();
        }

        public virtual void updateListHandler(object sender, EditorEventArgsObjective e)
        {
            // Until init has set the script controller, calls and events do nothing.
            if (dfScriptController != null)
            {
                updateDropDownList();
                updateSelectedsList();            
            }
        }

        public virtual void updateDropDownList() { }
        public virtual void updateSelectedsList() { }

        public virtual void dropDownOnSelect(int selectedIndex)
        {
            // Index 0 is the placeholder option and adds nothing. Option 3, for example, maps to
            // dropDownItems[2]. The subclasses' rebuild resets the value to 0; if that calls this
            // handler again, the guard makes it a no-op.
            if (selectedIndex > 0)
            {
                selectedItems.Add(dropDownItems[selectedIndex - 1]);
                updateDropDownList();
                updateSelectedsList();
                fireValueChangedEvent();
            }
        }

        protected virtual void addSelectedItemToList(object selectedDataItem)
        {
            // The row is created from the template and registered in selectedItemsUI. Its init
            // then binds this controller and the data object, which sets the label and the remove
            // button.
            GameObject              item            = UIController.createFromTemplate(listItemTemplate.gameObject, true, true);
            MultiSelectorListItem   item_elemCtrl   = item.GetComponent<MultiSelectorListItem>();
            selectedItemsUI.Add(item_elemCtrl);
            item_elemCtrl.init(this, selectedDataItem);
        }

        /// <summary>
        /// Removes the row and its data object from the selection and rebuilds the dropdown so the
        /// item can be picked again, then destroys the row's GameObject. The other rows are not
        /// rebuilt here.
        /// </summary>
        public virtual void removeSelectedItemFromList(MultiSelectorListItem dataItemToRemove)
        {
            selectedItemsUI.Remove(dataItemToRemove);
            Debug.Log(dataItemToRemove.dataItem);
            Debug.Log(selectedItems.Contains(dataItemToRemove.dataItem));
            selectedItems.Remove(dataItemToRemove.dataItem);
            Debug.Log(selectedItems.Contains(dataItemToRemove.dataItem));
            updateDropDownList();
            GameObject.Destroy(dataItemToRemove.gameObject);
        }

        /// <summary>
        /// Looks for the row whose dataItem is the same reference as the given object; == on object
        /// compares references. The last match is kept and handed to the row overload.
        /// </summary>
        public virtual void removeSelectedItemFromList(object dataItemToRemove)
        {
            MultiSelectorListItem itemElem = null;
            for (int i = 0; i < selectedItemsUI.Count; i++)
            {
                if (selectedItemsUI[i].dataItem == dataItemToRemove)
                {
                    itemElem = selectedItemsUI[i];
                }

            }
            removeSelectedItemFromList(itemElem);
        }
    }
}
