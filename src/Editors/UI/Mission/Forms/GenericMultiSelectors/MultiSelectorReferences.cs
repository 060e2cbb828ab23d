/*
 * Holds the scene references for a multi-selector: the caption that init fills with the label
 * text, the row references, and the dropdown of items still available to pick.
 */
using UnityEngine;
using TMPro;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
    public class MultiSelectorReferences: MonoBehaviour
    {
        public TextMeshProUGUI                  formName;
        public MultiSelectorListItemReferences  multiSelectorListItemReferences;
        public GBDropdown                       dropDown;
    }
}
