using UnityEngine;
using JALNERO.Editors.UI.Common.Validation;

namespace EditorHost
{
    /// <summary>
    /// A validation message list with its row template.
    /// </summary>
    public static class ValidationListScene
    {
        public static ValidationMessageListController build(Transform parent)
        {
            return SceneKit.create<ValidationMessageListController>("ValidationMessageListController", parent, false);
        }
    }
}
