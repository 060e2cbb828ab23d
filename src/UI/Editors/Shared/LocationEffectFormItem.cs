/*
 * Holds one location effect and shows its display name on the label; init leaves the checkbox as
 * it is, so its state comes from the template or the caller.
 */
using JALNERO.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.Editors.Shared
{
    /// <summary>
    /// A checkbox row for one location effect.
    /// </summary>
    public class LocationEffectFormItem : MonoBehaviour
    {
        public Toggle checkBox;
        public TextMeshProUGUI label;
        public LocationEffect locationEffect;

        public void init(LocationEffect locationEffect)
        {
            this.locationEffect = locationEffect;
            label.text = locationEffect.displayName;
        }
    }
}
