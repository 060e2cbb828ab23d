using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Tech;
using JALNERO.UI.Animation;

namespace EditorHost
{
    /// <summary>
    /// The tech picker modal, shared by the editors that pick techs: a grid of tech tiles per kind,
    /// cloned from a tile template, with a faction dropdown and Done and Cancel buttons.
    /// </summary>
    public static class TechEditorScene
    {
        public static TechEditorController build(Transform parent)
        {
            TechEditorController picker = SceneKit.create<TechEditorController>("TechEditorController", parent, false);
            picker.techUnlockItems = new List<TechUnlockItem>();
            picker.title = SceneKit.create<TextPrinter>("title", picker.transform);
            picker.templateItem = SceneKit.create<TechUnlockItem>("templateItem", picker.transform, false);
            picker.templateItem.techEditorController = picker;
            picker.factionSelector.onValueChanged.AddListener(picker.selectFaction);
            picker.doneButton.AddComponent<Button>().onClick.AddListener(picker.submitTech);
            picker.cancelButton.AddComponent<Button>().onClick.AddListener(() => picker.gameObject.SetActive(false));
            return picker;
        }
    }
}
