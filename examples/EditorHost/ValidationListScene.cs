using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Common.Validation;

namespace EditorHost
{
    /// <summary>
    /// A validation message list with its toggle button and its clickable row template. The caller
    /// wires the template's windows (nodeEditorWindow on every row, as each row fetches its helper
    /// from it).
    /// </summary>
    public static class ValidationListScene
    {
        public static ValidationMessageListController build(Transform parent)
        {
            ValidationMessageListController list = SceneKit.create<ValidationMessageListController>("ValidationMessageList", parent, false);
            ValidationMessageController row = SceneKit.template<ValidationMessageController>("ValidationMessage", list.messagesList.transform).GetComponent<ValidationMessageController>();
            row.listController = list;
            row.gameObject.AddComponent<Button>().onClick.addPersistentListener(row, "OnClick");
            SceneKit.button("ToggleButton", list.transform, list.toggle);
            list.validationMessageControllerTemplate = row;
            list.gameObject.SetActive(true);
            return list;
        }
    }
}
