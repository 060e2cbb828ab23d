using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements
{
    //a button that stores some data that is used when we show a modal.
    public class ButtonWithData : MonoBehaviour
    {
        public string selectText = "Select...";
        public Text buttonText;
        public object data;

        public void Start()
        {
            // Keeps a label set through setValue before Start from being overwritten by the
            // placeholder.
            if (data == null)
            {
                buttonText.text = selectText;
            }
        }

        //if we select one of the options on our modal, we need to pass the data to this
        public void setValue(string text, object newData)
        {
            buttonText.text = text;
            data = newData;
        }

        //set button back to default.
        public void clear()
        {
            buttonText.text = selectText;
            data = null;
        }
    }

}
