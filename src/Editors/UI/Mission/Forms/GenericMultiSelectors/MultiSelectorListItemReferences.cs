/*
 * Holds the scene references a selector row needs: the text that shows the item's name and the
 * button that removes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class MultiSelectorListItemReferences : MonoBehaviour
    {
        public  TextMeshProUGUI     itemNameLabel;
        public  Button              removeButton;
    }
}
