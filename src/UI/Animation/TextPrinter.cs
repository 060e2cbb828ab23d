/*
 * Exposes the label's text as a property whose setter calls setText, so both ways of writing the
 * text end in the same assignment.
 */
using TMPro;
using UnityEngine;

namespace JALNERO.UI.Animation
{
    /// <summary>
    /// Prints a text into its label.
    /// </summary>
    public class TextPrinter : MonoBehaviour
    {
        public TextMeshProUGUI label;

        public string text
        {
            get { return label.text; }
            set { setText(value); }
        }

        public void setText(string newText)
        {
            label.text = newText;
        }
    }
}
