/*
 * Holds the scene's template objects for the editor's form controls: text fields, dropdowns,
 * selectors, color pickers, ports and others. When the component wakes, it switches off each
 * template's GameObject so the template itself stays out of view.
 */
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using UnityEngine;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class BaseEditorFormReferences : MonoBehaviour
    {
        public EditorFunctionController editorFunctionTemplate;
        public ItemGroupSelectorController itemGroupTemplate;
        public MultiSelectorReferences multiSelectorTemplate;
        public TextFieldFormController textFieldTemplate;
        /// <summary>
        /// The dropdown template is a bare GameObject, so Awake deactivates it directly instead of
        /// going through a component's gameObject.
        /// </summary>
        public GameObject dropDownTemplate;
        public Vector3FormController vector3FieldTemplate;
        public CheckboxController checkboxTemplate;
        public AudioSelectorController audioSelectorTemplate;
        public SpriteSelectorController spriteSelectorTemplate;
        public CutsceneSelectorController cutsceneSelectorTemplate;
        public ColorPickerFormController colorPickerFieldTemplate;
        public FactionMultiSelectorController factionMultiSelectorFieldTemplate;
        public ShipDataMultiSelectFormController shipDataMultiSelectorFieldTemplate;
        public TechTreeItemSelectFormController techTreeItemFieldTemplate;
        public InputPortController inputPortTemplate;
        public OutputPortController outputPortTemplate;
        
        /// <summary>
        /// Every template except the two ports is dereferenced without a null check, so each of
        /// those fields must be assigned in the scene.
        /// </summary>
        public void Awake()
        {
            editorFunctionTemplate.gameObject.SetActive(false);
            itemGroupTemplate.gameObject.SetActive(false);
            textFieldTemplate.gameObject.SetActive(false);
            dropDownTemplate.SetActive(false);
            multiSelectorTemplate.gameObject.SetActive(false);
            vector3FieldTemplate.gameObject.SetActive(false);
            checkboxTemplate.gameObject.SetActive(false);
            audioSelectorTemplate.gameObject.SetActive(false);
            spriteSelectorTemplate.gameObject.SetActive(false);
            cutsceneSelectorTemplate.gameObject.SetActive(false);
            colorPickerFieldTemplate.gameObject.SetActive(false);
            factionMultiSelectorFieldTemplate.gameObject.SetActive(false);
            shipDataMultiSelectorFieldTemplate.gameObject.SetActive(false);
            techTreeItemFieldTemplate.gameObject.SetActive(false);
            // The port templates are optional. A null port field is skipped instead of being
            // deactivated.
            if (inputPortTemplate != null)
            {
                inputPortTemplate.gameObject.SetActive(false);    
            }

            if (outputPortTemplate != null)
            {
                outputPortTemplate.gameObject.SetActive(false);
            }
        }
    }
}
