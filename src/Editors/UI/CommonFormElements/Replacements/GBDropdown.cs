/*
 * Extends the TextMeshPro dropdown so that the blocker it creates behind an open list also gets a
 * MouseDetector component.
 */
using JALNERO.UI;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.CommonFormElements.Replacements
{
    public class GBDropdown : TMP_Dropdown
    {
        protected override GameObject CreateBlocker(Canvas rootCanvas)
        {
            GameObject blocker = base.CreateBlocker(rootCanvas);
            // The base method builds the blocker first, so the component can only be attached once
            // that object exists.
            blocker.AddComponent<MouseDetector>();
            return blocker;
        }
    }

}
