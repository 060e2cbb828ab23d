using UnityEngine;

namespace JALNERO.UI
{
    /// <summary>
    /// Builds UI rows and panels from the hidden templates laid out in the scene.
    /// </summary>
    public class UIController
    {
        /// <summary>
        /// Clones the template; with sameParent the clone goes under the template's parent, after
        /// its siblings, and with activate it is switched on (templates are kept hidden).
        /// </summary>
        public static GameObject createFromTemplate(GameObject template, bool activate = true, bool sameParent = true)
        {
            GameObject clone = sameParent ? Object.Instantiate(template, template.transform.parent) : Object.Instantiate(template);
            clone.SetActive(activate);
            return clone;
        }

        public static T createFromTemplate<T>(GameObject template, bool activate = true, bool sameParent = true) where T : Component
        {
            return createFromTemplate(template, activate, sameParent).GetComponent<T>();
        }
    }
}
