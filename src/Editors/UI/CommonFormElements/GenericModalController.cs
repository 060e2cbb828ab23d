using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements
{
    //generic modal class for sliding modals in an out that can get data and send that data to callbacks/listeners
    public class GenericModalController : MonoBehaviour, IModalView
    {
        public Text textLabel;

        public void init(string title) {
            this.textLabel.text = title;
        }


        public GameObject getModalGameObject() {
            return gameObject;
        }

        public GameObject getMyGameObject() {
            return gameObject;
        }
    }

}
