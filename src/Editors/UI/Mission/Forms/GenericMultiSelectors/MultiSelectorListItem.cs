/*
 * Row behaviour for one picked item. init stores the owning controller and the data object, shows
 * a label and wires the remove button. The button asks the controller to drop this row and then
 * raises the controller's value-changed event.
 */
using UnityEngine;
using JALNERO.Core.Events.Args;
using JALNERO.Data;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class MultiSelectorListItem : MonoBehaviour
    {
        public MultiSelectorListItemReferences  references;
        
        public object                dataItem;
        public MultiSelectorController listController;

        
        public void init( MultiSelectorController newController, object newData)
        {
            listController                      = newController;
            dataItem                            = newData;
            // GameData objects show their displayName; any other object falls back to its ToString
            // text.
            if (dataItem is GameData gd)
            {
                references.itemNameLabel.text       = gd.displayName;
            }
            else
            {
                references.itemNameLabel.text = dataItem.ToString();

            }
            // Removing the listener before adding it keeps a row that is initialised again from
            // calling remove twice per click.
            references.removeButton.onClick.RemoveListener(remove);
            references.removeButton.onClick.AddListener(remove);
            
        }

        public void remove()
        {
            listController.removeSelectedItemFromList(this);
            listController.fireValueChangedEvent();
        }


        
    }
}
