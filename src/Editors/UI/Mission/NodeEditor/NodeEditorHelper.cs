using JALNERO.Data;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
    /// <summary>
    /// Works the node editor window: finds the editor of a script item and scrolls to it.
    /// </summary>
    public class NodeEditorHelper : MonoBehaviour
    {
        public ScrollRect scrollRect;

        /// <summary>
        /// Scrolls to the editor showing item, expanding it first when expand is set; instant skips
        /// the expand animation. Does nothing when no open editor shows the item.
        /// </summary>
        public void scrollTo(GameData item, bool instant, bool expand)
        {
            foreach (BaseEditor editor in scrollRect.content.GetComponentsInChildren<BaseEditor>())
            {
                if (editor.dataSource == item)
                {
                    if (expand && !editor.isOpen())
                    {
                        editor.toggleExpand(instant);
                    }
                    Vector3 localPosition = scrollRect.content.localPosition;
                    localPosition.y = -scrollRect.content.InverseTransformPoint(editor.transform.position).y;
                    scrollRect.content.localPosition = localPosition;
                    return;
                }
            }
        }
    }
}
