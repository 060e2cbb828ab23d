using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.ThreeD
{
    /// <summary>
    /// A name label that follows one object of the 3D map.
    /// </summary>
    public class MapLabel : MonoBehaviour
    {
        public Text labelText;
        public GameObject target;

        public void init(GameObject target, string text)
        {
            this.target = target;
            this.labelText.text = text;
        }
    }
}
