/*
 * Builds an editor form at runtime by reflecting over a data type and turns each exposed field
 * into a UI control chosen by the field's type. A field counts as exposed when it carries its own
 * ExposeInEditorAttribute or is named in the class-level attribute's fieldNames. Each control is
 * stored in a per-kind dictionary keyed by MemberInfo, and the same dictionaries are what
 * getValuesForType and getFormElementValue read back, so creation and reading must dispatch on
 * types the same way. Values then flow out through applyToGameData, which writes them into a
 * GameData object and parses strings, or through getAsString and createParameters, which turn them
 * into strings. Every control change calls formUpdateHandler, which re-runs the show-if visibility
 * pass. Some field types read context entries ("missionData", "allFactionData", "myFaction",
 * "techTreeData"), so those must be set with setContextData before createFormForType builds such
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JALNERO;
using JALNERO.Core;
using JALNERO.Data;
using JALNERO.UI;
using JALNERO.Data.DFScript;
using JALNERO.Core.Attributes;
using UnityEngine;
using JALNERO.Core.DFScript;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using JALNERO.Core.GameState;
using JALNERO.Editors.UI.Mission.Forms;
using UnityEngine.UI;
using static JALNERO.Data.DFScript.DFScriptController;
using static JALNERO.Data.MissionData;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using UnityEngine.EventSystems;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.Timeline;
using Input = JALNERO.Data.DFScript.DFScriptController.Input;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    /// <summary>
    /// This controller handles both auto creation of the forms / forms widgets as well as providing
    /// access to raw information such as position
    /// </summary>
    public class BaseForm :  MonoBehaviour , IHasPorts, IPointerExitHandler, IPointerEnterHandler
    {
        /// <summary>
        /// Passed to the star system selectors when they are built, and read by
        /// getDescriptionString to turn star system reference names and faction ids into display
        /// names.
        /// </summary>
        public State state;

        /// <summary>
        /// Holds references to prefabs needed to create the form
        /// </summary>
        public BaseEditorFormReferences formRefs;

        /// <summary>
        /// References the 'contents' of the form - everything that is inside the form
        /// </summary>
        public RectTransform contents;

        /// <summary>
        /// If defined, only the collapsible area will be collapsed when effecting form visibility
        /// </summary>
        public RectTransform collapsibleArea;

        /// <summary>
        /// This is only used by the timeline since it doesn't get auto generated
        /// and so it needs to adapt to sub component heights being increased
        /// </summary>
        protected VerticalLayoutGroup contentsVerticalLayoutGroup;

        /// <summary>
        /// This GameObject will get turned on or off depending on whether there is a description present
        /// </summary>
        public GameObject descriptionContainer;

        /// <summary>
        /// Description of current state of fields
        /// </summary>
        public Text description;

        /// <summary>
        /// Data object used to when auto creating FormElements
        /// </summary>
        public GameData dataSource;

        /// <summary>
        /// Type created the form
        /// </summary>
        private Type editorType;

        /// <summary>
        /// Extra data that is passed in from the outside that may be needed when
        /// user interacts with the form. E.g User clicks a FactionSelector button
        /// and these extra bits of data are needed to create the selector UI. 
        /// </summary>
        [NonSerialized]
        protected Dictionary<string, object> contextData = new Dictionary<string, object>();

        /// <summary>
        /// Dictionary of objects that control the functions defined on the data
        /// </summary>
        public Dictionary<EditorFunctionAttribute, EditorFunctionController> editorFunctionControls = new Dictionary<EditorFunctionAttribute, EditorFunctionController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, TextFieldFormController> textInputFields = new Dictionary<MemberInfo, TextFieldFormController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, ItemGroupSelectorController> itemGroupFields = new Dictionary<MemberInfo, ItemGroupSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, DropDownController> dropDownFields = new Dictionary<MemberInfo, DropDownController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, MultiSelectorController> multiFields = new Dictionary<MemberInfo, MultiSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, Vector3FormController> vector3Fields = new Dictionary<MemberInfo, Vector3FormController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, CheckboxController> checkboxFields = new Dictionary<MemberInfo, CheckboxController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, AudioSelectorController> audioDataFields = new Dictionary<MemberInfo, AudioSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, SpriteSelectorController> spriteDataFields = new Dictionary<MemberInfo, SpriteSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, CutsceneSelectorController> cutsceneDataFields = new Dictionary<MemberInfo, CutsceneSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, ColorPickerFormController> colorPickerFields = new Dictionary<MemberInfo, ColorPickerFormController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, FactionMultiSelectorController> factionMultiFields = new Dictionary<MemberInfo, FactionMultiSelectorController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, ShipDataMultiSelectFormController> shipDataMultiFields = new Dictionary<MemberInfo, ShipDataMultiSelectFormController>();

        /// <summary>
        /// Dictionary of objects that control the fields that make up this form
        /// </summary>
        public Dictionary<MemberInfo, TechTreeItemSelectFormController> techTreeItemFields = new Dictionary<MemberInfo, TechTreeItemSelectFormController>();

        /// <summary>
        /// Dictionary of all GameObjects created as fields
        /// </summary>
        public Dictionary<MemberInfo, GameObject> allFieldGameObjects = new Dictionary<MemberInfo, GameObject>();

        /// <summary>
        /// Dictionary of objects that control the input ports - reference by field memberinfo
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> inputPortFields = new Dictionary<MemberInfo, InputPortController>();

        /// <summary>
        /// Dictionary of objects that control the output ports - reference by field memberinfo
        /// </summary>
        public Dictionary<MemberInfo, OutputPortController> outputPortFields = new Dictionary<MemberInfo, OutputPortController>();

        /// <summary>
        /// Dictionary containing any EditorShowIfAttributes for a field (can be more than one)
        /// </summary>
        private Dictionary<MemberInfo, List<EditorShowIfAttribute>> showIfAttributes = new Dictionary<MemberInfo, List<EditorShowIfAttribute>>();

        /// <summary>
        /// Some Unity shenanigins stuff - set to private so stops editor warning
        /// </summary>
        private bool _isOpen = true;

        /// <summary>
        /// Reference used to scale this form
        /// </summary>
        public RectTransform scaleReference;

        /// <summary>
        /// Is this form being used for the nodes editor
        /// </summary>
        public bool nodesMode;

        /// <summary>
        /// Subclasses that override Awake should call this base version so the collapsible-area
        /// fallback still happens.
        /// </summary>
        protected virtual void Awake()
        {
            // When no separate collapsible area is assigned in the inspector, the whole contents
            // rectangle becomes the part that collapses.
            if (collapsibleArea == null)
            {
                collapsibleArea = contents;
            }
        }

        /// <summary>
        /// Empty virtual hook that subclasses may override for their own teardown.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Add or update some extra context data that may be needed when a user
        /// interacts with the form controls (Such as clicking on a FactionSelector button). 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void setContextData(string key, object value)
        {
            // Adding a key that already exists replaces its value, so the latest call wins.
            // createFormElement reads "missionData" for StarSystem fields, "allFactionData" for
            // Faction and List<FactionReference> fields, "myFaction" for List<FactionReference>
            // fields and "techTreeData" for GameDataTechUnlockReference fields. If a key is
            // missing when such a field is built, the dictionary lookup throws
            // KeyNotFoundException.
            if (contextData.ContainsKey(key))
            {
                contextData[key] = value;
            }
            else
            {
                contextData.Add(key, value);
            }
        }

        /// <summary>
        /// Scans the input port controllers in a linear search and returns the first whose portName
        /// matches. Returns null when no port has that name, or when the port's point transform is
        /// not a RectTransform, because of the as-cast.
        /// </summary>
        public RectTransform getInputPortTransform(string portName)
        {
            foreach (var pair in inputPortFields)
            {
                if(pair.Value.portName == portName)
                {
                    return pair.Value.point.transform as RectTransform;
                }
            }
            return null;
        }

        public RectTransform getOutputPortTransform(string portName)
        {
            // Looks up the controller by port name through getOutputController, then asks it for
            // its transform. Returns null when no output port has that name.
            OutputPortController opc = getOutputController(portName);
            if(opc != null)
            {
                return opc.getPortTransform();
            }
            return null;
        }

        /// <summary>
        /// Returns the form's own dictionary rather than a copy, so changes made by the caller
        /// change the ports this form reports.
        /// </summary>
        public Dictionary<MemberInfo, OutputPortController> getOutputControllers()
        {
            return outputPortFields;
        }

        /// <summary>
        /// Returns the form's own dictionary rather than a copy, so changes made by the caller
        /// change this form's input ports.
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> getInputControllers()
        {
            return inputPortFields;
        }

        /// <summary>
        /// Scans in a linear search by portName. If two controllers share a name, the one met first
        /// in dictionary enumeration is returned. Returns null when none match.
        /// </summary>
        public OutputPortController getOutputController(string portName)
        {
            foreach (var pair in outputPortFields)
            {
                if (pair.Value.portName == portName)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Decide visbility on forFields based on EditorShowIfAttribute
        /// Based on values in the current type and populated formData object
        /// </summary>
        public void updateShowIf()
        {
            // editorType is set only by createFormForType, so before the form is built this method
            // does nothing.
            if (editorType != null)
            {
                // Reads the current value of every exposed control on each call. The values are
                // keyed by member name, which is what EditorShowIfAttribute.field is compared
                // against.
                Dictionary<string, object> valuesInPlay = getValuesForType(editorType);

                foreach (KeyValuePair<MemberInfo, List<EditorShowIfAttribute>> kvp in showIfAttributes)
                {
                    bool visible;

                    // Several show-if attributes on one field are OR-ed together. For example,
                    // with conditions type == Faction and type == Ship, the field shows when type
                    // is either one.
                    if (kvp.Value.Count > 0)
                    {
                        visible = false;
                        for (int j = 0; j < kvp.Value.Count; j++)
                        {
                            // A condition that names a field not in the exposed values counts as
                            // false. Values are compared in their string form, for example a
                            // checkbox is compared as "True" or "False", because that is what
                            // getFormElementValue returns for bool fields.
                            if (valuesInPlay.ContainsKey(kvp.Value[j].field) && kvp.Value[j].doOp(valuesInPlay[kvp.Value[j].field].ToString()))
                            {
                                visible = true;
                            }
                        }
                    }
                    else
                    {
                        // An entry with no conditions stays visible.
                        visible = true;
                    }

                    // Every key in showIfAttributes was added to allFieldGameObjects at the same
                    // time, so this lookup finds the GameObject. SetActive is called only when the
                    // state actually changes.
                    if (allFieldGameObjects[kvp.Key].activeSelf != visible)
                    {
                        allFieldGameObjects[kvp.Key].SetActive(visible);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one EditorFunctionController per attribute object from the function template and
        /// keeps it in editorFunctionControls. If the same attribute object comes in again, the
        /// existing controller is reused and only re-initialised with the current dataSource.
        /// </summary>
        private void createFunctionButtons(List<EditorFunctionAttribute> objEditorFunctionAttributes)
        {
            for (int i = 0; i < objEditorFunctionAttributes.Count; i++)
            {
                if (!editorFunctionControls.ContainsKey(objEditorFunctionAttributes[i]))
                {
                    editorFunctionControls.Add(objEditorFunctionAttributes[i],
                        UIController.createFromTemplate<EditorFunctionController>(formRefs.editorFunctionTemplate.gameObject));
                }
                editorFunctionControls[objEditorFunctionAttributes[i]].init(objEditorFunctionAttributes[i], dataSource);
            }
        }

        /// <summary>
        /// Create form UI controls for Type described by editorType
        /// Only creates controls for fields marked up with the ExposeInEditorAttribute
        /// </summary>
        public void createFormForType(Type editorType, GameData dataSource = null, List<string> fieldsToHide = null)
        {
            // Both are stored on the form so that updateShowIf and createFunctionButtons can use
            // them later. The parameter names shadow the fields, which is why this. is needed.
            this.editorType = editorType;
            this.dataSource = dataSource;

            // GetMembers returns all public members, not only fields. Any member that passes the
            // exposure check must still be a field, because createFormElement casts it to
            // FieldInfo.
            MemberInfo[] objMembers = editorType.GetMembers();
            GameObject created = null;

            // Get any editor function attributes on the data class
            List<EditorFunctionAttribute> objEditorFunctionAttributes = new List<EditorFunctionAttribute>();
            // Inherited attributes are included, so a base class's function and expose attributes
            // also apply to derived types.
            object[] parentCustomAttributes = editorType.GetCustomAttributes(true);
            ExposeInEditorAttribute objClassExposeAttribute = null;

            // Function attributes are gathered and their buttons created before any field controls
            // are built.
            foreach (object attr in parentCustomAttributes)
            {
                if (attr is EditorFunctionAttribute)
                {
                    objEditorFunctionAttributes.Add((EditorFunctionAttribute)attr);
                }
            }

            createFunctionButtons(objEditorFunctionAttributes);

            // Only the first class-level ExposeInEditorAttribute is kept. Its fieldNames list
            // exposes members that have no attribute of their own.
            foreach (object attr in parentCustomAttributes)
            {
                if (objClassExposeAttribute == null)
                {
                    objClassExposeAttribute = attr as ExposeInEditorAttribute;
                }
            }

            for (int i = 0; i < objMembers.Length; i++)
            {
                object[] attributes = objMembers[i].GetCustomAttributes(true);
                ExposeInEditorAttribute attrClassExposeAttribute = null;
                MapsToParameterAttribute attrMapsToParameterAttribute = null;
                List<EditorShowIfAttribute> lstShowIf = new List<EditorShowIfAttribute>();
                EditorFieldOptions editorFieldOptions = null;

                // For each attribute kind the first one found on the member is used, except
                // show-if attributes, which are all collected.
                foreach (object attr in attributes)
                {
                    if (attrClassExposeAttribute == null)
                    {
                        attrClassExposeAttribute = attr as ExposeInEditorAttribute;
                    }

                    if (attrMapsToParameterAttribute == null)
                    {
                        attrMapsToParameterAttribute = attr as MapsToParameterAttribute;
                    }

                    if (attr is EditorShowIfAttribute)
                    {
                        lstShowIf.Add(attr as EditorShowIfAttribute);
                    }

                    if(editorFieldOptions == null)
                    {
                        editorFieldOptions = attr as EditorFieldOptions;
                    }
                }

                // A member is exposed either by its own ExposeInEditorAttribute or by being named
                // in the class-level attribute. Both routes build the same kind of control.
                if (attrClassExposeAttribute != null || (objClassExposeAttribute != null && (objClassExposeAttribute.fieldNames).Contains(objMembers[i].Name)))
                {
                    object data = null;

                    // With no data source the controls are built with no initial value.
                    if (dataSource != null)
                    {
                        // Members marked MapsToParameter read their value from the data source's
                        // parameter store by member name, which requires the data source to
                        // implement IHasParameters, or the cast throws. Other members are read by
                        // reflection as a public field of the same name on the data source's
                        // runtime type.
                        if (attrMapsToParameterAttribute != null)
                        {
                            data = ((IHasParameters)dataSource).getParameterData().getValue(objMembers[i].Name);
                        }
                        else
                        {
                            data = dataSource.GetType().GetField(objMembers[i].Name).GetValue(dataSource);
                        }
                    }

                    // Returns the control's GameObject. On a second build for the same member, the
                    // existing control is found and refilled instead of a new one being created.
                    created = createFormElement(objMembers[i], data, editorFieldOptions);

                    if (created != null)
                    {
                        // Hidden fields are still created and registered, so their values are
                        // still read by getValuesForType and applied like any other field.
                        if (fieldsToHide != null && fieldsToHide.Contains(objMembers[i].Name))
                        {
                            created.SetActive(false);
                        }

                        // Guarding with ContainsKey keeps a rebuild from calling Dictionary.Add
                        // twice for the same member, which would throw. It also means show-if
                        // attributes are registered only on the first build.
                        if (!allFieldGameObjects.ContainsKey(objMembers[i]))
                        {
                            allFieldGameObjects.Add(objMembers[i], created);
                            // Only fields that have at least one condition get an entry, so
                            // updateShowIf never touches fields without show-if rules.
                            if (lstShowIf.Count > 0)
                            {
                                showIfAttributes.Add(objMembers[i], lstShowIf);
                            }
                        }
                    }
                }
            }

            // Runs one visibility pass after every control exists, so conditions that read other
            // fields see complete values.
            updateShowIf();
        }



        /// <summary>
        /// The drop-down template gets the concrete controller type T added with AddComponent on
        /// first use, and later calls return that same instance. All drop-down-based selectors
        /// share dropDownFields, so the cast to T throws InvalidCastException if a member was first
        /// built as a different subtype.
        /// </summary>
        private T createOrFindDropDown<T>(MemberInfo memberInfo) where T : DropDownController
        {
            if (!dropDownFields.ContainsKey(memberInfo))
            {
                dropDownFields.Add(memberInfo, UIController.createFromTemplate(formRefs.dropDownTemplate.gameObject).AddComponent<T>());
            }
            return (T)dropDownFields[memberInfo];
        }

        /// <summary>
        /// Same find-or-create pattern as drop-downs. The multi-selector template gets the concrete
        /// component T added at runtime, and the instance is kept in multiFields.
        /// </summary>
        private T createOrFindMultiSelect<T>(MemberInfo memberInfo) where T : MultiSelectorController
        {
            if (!multiFields.ContainsKey(memberInfo))
            {
                multiFields.Add(memberInfo, UIController.createFromTemplate(formRefs.multiSelectorTemplate.gameObject).AddComponent<T>());
            }
            return (T)multiFields[memberInfo];
        }

        /// <summary>
        /// Unlike the drop-down and multi-select helpers, this helper and those that follow take a
        /// controller component that the template already carries, instead of adding one. They keep
        /// one instance per member in their own dictionary and cast it to T.
        /// </summary>
        private T createOrFindCheckbox<T>(MemberInfo memberInfo) where T : CheckboxController
        {
            if (!checkboxFields.ContainsKey(memberInfo))
            {
                checkboxFields.Add(memberInfo, UIController.createFromTemplate<CheckboxController>(formRefs.checkboxTemplate.gameObject));
            }
            return (T)checkboxFields[memberInfo];
        }

        private T createOrFindItemGroupSelector<T>(MemberInfo memberInfo) where T : ItemGroupSelectorController
        {
            if (!itemGroupFields.ContainsKey(memberInfo))
            {
                itemGroupFields.Add(memberInfo, UIController.createFromTemplate<ItemGroupSelectorController>(formRefs.itemGroupTemplate.gameObject));
            }
            return (T)itemGroupFields[memberInfo];
        }

        private T createOrFindVector3Form<T>(MemberInfo memberInfo) where T : Vector3FormController
        {
            if (!vector3Fields.ContainsKey(memberInfo))
            {
                vector3Fields.Add(memberInfo, UIController.createFromTemplate<Vector3FormController>(formRefs.vector3FieldTemplate.gameObject));
            }
            return (T)vector3Fields[memberInfo];
        }

        private T createOrFindAudioSelector<T>(MemberInfo memberInfo) where T : AudioSelectorController
        {
            if (!audioDataFields.ContainsKey(memberInfo))
            {
                audioDataFields.Add(memberInfo, UIController.createFromTemplate<AudioSelectorController>(formRefs.audioSelectorTemplate.gameObject));
            }
            return (T)audioDataFields[memberInfo];
        }

        private T createOrFindSpriteSelector<T>(MemberInfo memberInfo) where T : SpriteSelectorController
        {
            if (!spriteDataFields.ContainsKey(memberInfo))
            {
                spriteDataFields.Add(memberInfo, UIController.createFromTemplate<SpriteSelectorController>(formRefs.spriteSelectorTemplate.gameObject));
            }
            return (T)spriteDataFields[memberInfo];
        }

        private T createOrFindCutsceneSelector<T>(MemberInfo memberInfo) where T : CutsceneSelectorController
        {
            if (!cutsceneDataFields.ContainsKey(memberInfo))
            {
                cutsceneDataFields.Add(memberInfo, UIController.createFromTemplate<CutsceneSelectorController>(formRefs.cutsceneSelectorTemplate.gameObject));
            }
            return (T)cutsceneDataFields[memberInfo];
        }

        private T createOrFindTextField<T>(MemberInfo memberInfo) where T : TextFieldFormController
        {
            if (!textInputFields.ContainsKey(memberInfo))
            {
                textInputFields.Add(memberInfo, UIController.createFromTemplate<TextFieldFormController>(formRefs.textFieldTemplate.gameObject));
            }
            return (T)textInputFields[memberInfo];
        }

        private T createOrFindColorPickerForm<T>(MemberInfo memberInfo) where T : ColorPickerFormController
        {
            if (!colorPickerFields.ContainsKey(memberInfo))
            {
                colorPickerFields.Add(memberInfo, UIController.createFromTemplate<ColorPickerFormController>(formRefs.colorPickerFieldTemplate.gameObject));
            }
            return (T)colorPickerFields[memberInfo];
        }

        private T createOrFindFactionMultiField<T>(MemberInfo memberInfo) where T : FactionMultiSelectorController
        {
            if (!factionMultiFields.ContainsKey(memberInfo))
            {
                factionMultiFields.Add(memberInfo, UIController.createFromTemplate<FactionMultiSelectorController>(formRefs.factionMultiSelectorFieldTemplate.gameObject));
            }
            return (T)factionMultiFields[memberInfo];
        }

        private T createOrFindShipDataMultiField<T>(MemberInfo memberInfo) where T : ShipDataMultiSelectFormController
        {
            if (!shipDataMultiFields.ContainsKey(memberInfo))
            {
                shipDataMultiFields.Add(memberInfo, UIController.createFromTemplate<ShipDataMultiSelectFormController>(formRefs.shipDataMultiSelectorFieldTemplate.gameObject));
            }
            return (T)shipDataMultiFields[memberInfo];
        }

        private T createOrFindTechTreeItemField<T>(MemberInfo memberInfo) where T : TechTreeItemSelectFormController
        {
            if (!techTreeItemFields.ContainsKey(memberInfo))
            {
                techTreeItemFields.Add(memberInfo, UIController.createFromTemplate<TechTreeItemSelectFormController>(formRefs.techTreeItemFieldTemplate.gameObject));
            }
            return (T)techTreeItemFields[memberInfo];
        }

        /// <summary>
        /// Creates a form element based on a field in some in game data.
        /// 
        /// The editorFieldOptions describe extra parameters, for example number of lines, as a field option so these can be passed in from the
        /// consumer of the control -  e.g.
        ///        
        /// desc,
        /// [EditorShowIf("type", "Faction", ShowIfOperation.Equals, false, false)]
        /// [EditorFieldOptions(EditorFieldOptions.EditorFieldOption.MultiLine)]
        /// [EditorFieldName("Description")]
        /// public string desc;
        /// 
        /// 
        /// </summary>
        /// <param name="memberInfo"></param>
        /// <returns></returns>
        private GameObject createFormElement(MemberInfo memberInfo, object fieldData = null, EditorFieldOptions editorFieldOptions = null)
        {
           
            // Every exposed member must be a field, since the cast throws for properties or
            // methods. Types are matched exactly, with enums tested first, so a type not listed
            // below falls through to a plain text field. Each branch removes formUpdateHandler,
            // loads the stored value and then adds the handler again. This keeps the handler
            // registered once when a control is reused, and keeps it detached while the initial
            // value is being set.
            FieldInfo fieldInfo = (FieldInfo)memberInfo;

            GameObject go = null;

            // The options are the enum's member names in the order Enum.GetValues returns them.
            // The stored value is selected by its name, so for an enum { Low, High } holding High
            // the options are "Low", "High" and the selection is "High".
            if (fieldInfo.FieldType.IsEnum)
            {

                DropDownController dropDown = createOrFindDropDown<DropDownController>(memberInfo);

                go = dropDown.gameObject;

                List<string> options = new List<string>();

                foreach (System.Enum val in System.Enum.GetValues(fieldInfo.FieldType))
                {
                    options.Add(val.ToString());
                }

                dropDown.init(memberInfo.Name, options);
                dropDown.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    Debug.Log(fieldData);
                    dropDown.setValue(fieldData.ToString());
                }

                dropDown.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {

                // The stored bool is passed as its string form, "True" or "False".
                CheckboxController checkbox = createOrFindCheckbox<CheckboxController>(memberInfo);

                go = checkbox.gameObject;

                checkbox.init(memberInfo.Name);

                checkbox.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    checkbox.setValue(fieldData.ToString());
                }

                checkbox.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                // This branch and the other selector branches that cast fieldData to string need
                // the stored value to already be a string, such as a reference name. A stored
                // value of any other runtime type makes the cast throw InvalidCastException.
                StarSystemLocalSelectorController starSystemDropDown = createOrFindDropDown<StarSystemLocalSelectorController>(memberInfo);
                
                go = starSystemDropDown.gameObject;

                // The local list is relative to the mission's star system, so the "missionData"
                // context key must be set before a StarSystem field is built.
                starSystemDropDown.init(memberInfo.Name, state, (MissionData)contextData["missionData"]);

                starSystemDropDown.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    starSystemDropDown.setValue(((string)fieldData));
                }

                starSystemDropDown.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {

                // Uses the global selector with no mission data, so no context key is needed for
                // StarSystemAny fields.
                StarSystemGlobalSelectorController starSystemDropDown = createOrFindDropDown<StarSystemGlobalSelectorController>(memberInfo);

                go = starSystemDropDown.gameObject;
                
                starSystemDropDown.init(memberInfo.Name, state, null);

                starSystemDropDown.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    starSystemDropDown.setValue(((string)fieldData));
                }

                starSystemDropDown.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {

                // Timer, objective, trigger, item group and mission selectors are all initialised
                // with a null second argument and then take their selection from the stored
                // string.
                TimerSelectorController timerSelector = createOrFindDropDown<TimerSelectorController>(memberInfo);

                go = timerSelector.gameObject;

                timerSelector.init(memberInfo.Name, null);

                timerSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    timerSelector.setValue(((string)fieldData));
                }

                timerSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {

                ObjectiveSelectorController objectiveSelector = createOrFindDropDown<ObjectiveSelectorController>(memberInfo);

                go = objectiveSelector.gameObject;

                objectiveSelector.init(memberInfo.Name, null);

                objectiveSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    objectiveSelector.setValue(((string)fieldData));
                }

                objectiveSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {

                TriggerSelectorController triggerSelector = createOrFindDropDown<TriggerSelectorController>(memberInfo);

                go = triggerSelector.gameObject;

                triggerSelector.init(memberInfo.Name, null);

                triggerSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    triggerSelector.setValue(((string)fieldData));
                }

                triggerSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {

                // Needs the "allFactionData" context entry, which is cast to FactionData.
                FactionSelectorController factionSelectorController = createOrFindDropDown<FactionSelectorController>(memberInfo);

                go = factionSelectorController.gameObject;

                factionSelectorController.init(memberInfo.Name,
                    (FactionData)contextData["allFactionData"]);

                factionSelectorController.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    factionSelectorController.setValue(((string)fieldData));
                }

                factionSelectorController.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Vector3))
            {

                // The label text is set directly on the control instead of through init. The
                // stored value must be a string; getAsString writes Vector3 values as comma-joined
                // components.
                Vector3FormController vector3Field = createOrFindVector3Form<Vector3FormController>(memberInfo);

                go = vector3Field.gameObject;

                vector3Field.formName.text = memberInfo.Name;

                vector3Field.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    vector3Field.setValue((string)fieldData);
                }

                vector3Field.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {

                // The stored list is reduced to its reference names with getItemGroupNames. Here
                // the handler is removed before init, because init both fills the names and sets
                // the selection.
                ItemGroupSelectorController itemGroupSelector = createOrFindItemGroupSelector<ItemGroupSelectorController>(memberInfo);

                go = itemGroupSelector.gameObject;

                List<string> itemGroupNames = null;

                if (fieldData == null)
                {
                    itemGroupNames = new List<string>();
                }
                else
                {
                    itemGroupNames = getItemGroupNames((List<ItemGroupData>)fieldData);
                }

                itemGroupSelector.onValueChanged.RemoveListener(formUpdateHandler);

                itemGroupSelector.init(null, itemGroupNames);

                itemGroupSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {

                // The controller was added to the template with AddComponent at runtime, so its
                // serialized references are empty. They are taken from the MultiSelectorReferences
                // component on the same GameObject.
                ObjectiveMultiSelectorController objectiveMultiSelector = createOrFindMultiSelect<ObjectiveMultiSelectorController>(memberInfo);

                go = objectiveMultiSelector.gameObject;

                objectiveMultiSelector.multiSelectorReferences = objectiveMultiSelector.gameObject.GetComponent<MultiSelectorReferences>();


                List<string> objectiveNames = null;

                if (fieldData == null)
                {
                    objectiveNames = new List<string>();
                }
                else
                {
                    // A stored list is a comma-joined string of names, which is the form
                    // getAsString writes; an empty string becomes an empty list.
                    objectiveNames = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                objectiveMultiSelector.onValueChanged.RemoveListener(formUpdateHandler);

                objectiveMultiSelector.init(memberInfo.Name,
                    null,
                    objectiveNames);

                objectiveMultiSelector.onValueChanged.AddListener(formUpdateHandler);

            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                // Trigger lists use the same comma-joined name string as objective lists, with
                // empty entries dropped, so "" gives an empty list.
                TriggerMultiSelectorController triggerMultiSelector = createOrFindMultiSelect<TriggerMultiSelectorController>(memberInfo);

                go = triggerMultiSelector.gameObject;

                triggerMultiSelector.multiSelectorReferences = triggerMultiSelector.gameObject.GetComponent<MultiSelectorReferences>();


                List<string> triggersNames = null;

                if (fieldData == null)
                {
                    triggersNames = new List<string>();
                }
                else
                {
                    triggersNames = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                triggerMultiSelector.onValueChanged.RemoveListener(formUpdateHandler);

                triggerMultiSelector.init(memberInfo.Name,
                    null,
                    triggersNames);

                triggerMultiSelector.onValueChanged.AddListener(formUpdateHandler);

            }

            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {

                // A single item group is chosen from a drop-down and kept in dropDownFields, while
                // List<ItemGroupData> uses the separate item group selector.
                ItemGroupSingleSelectorController itemGroupSingleSelector = createOrFindDropDown<ItemGroupSingleSelectorController>(memberInfo);

                go = itemGroupSingleSelector.gameObject;

                itemGroupSingleSelector.init(memberInfo.Name, null);

                itemGroupSingleSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    itemGroupSingleSelector.setValue(((string)fieldData));
                }

                itemGroupSingleSelector.onValueChanged.AddListener(formUpdateHandler);
            }

            else if (fieldInfo.FieldType == typeof(MissionData))
            {

                MissionSelectorController missionSelector = createOrFindDropDown<MissionSelectorController>(memberInfo);

                go = missionSelector.gameObject;

                missionSelector.init(memberInfo.Name, null);

                missionSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    missionSelector.setValue(((string)fieldData));
                }

                missionSelector.onValueChanged.AddListener(formUpdateHandler);
            }

            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {

                // Mission lists follow the same path as objective lists: they take a comma-joined
                // string of names, and their controller references come from the template
                // GameObject.
                MissionMultiSelectorController missionMultiSelector = createOrFindMultiSelect<MissionMultiSelectorController>(memberInfo);

                go = missionMultiSelector.gameObject;

                missionMultiSelector.multiSelectorReferences = missionMultiSelector.gameObject.GetComponent<MultiSelectorReferences>();


                List<string> missionNames = null;

                if (fieldData == null)
                {
                    missionNames = new List<string>();
                }
                else
                {
                    missionNames = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                missionMultiSelector.onValueChanged.RemoveListener(formUpdateHandler);

                missionMultiSelector.init(memberInfo.Name,
                    null,
                    missionNames);

                missionMultiSelector.onValueChanged.AddListener(formUpdateHandler);

            }

            else if (fieldInfo.FieldType == typeof(ShipData))
            {

                // The ship selector's init takes only the label, and its selection is set from the
                // stored string.
                ShipSelectorController shipSelector = createOrFindDropDown<ShipSelectorController>(memberInfo);

                go = shipSelector.gameObject;

                shipSelector.init(memberInfo.Name);

                shipSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    shipSelector.setValue(((string)fieldData));
                }

                shipSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.AudioClip))
            {

                // Audio, sprite and cutscene fields each use their own selector template, set the
                // label text directly and take the stored value as a string.
                AudioSelectorController audioSelector = createOrFindAudioSelector<AudioSelectorController>(memberInfo);

                go = audioSelector.gameObject;

                audioSelector.formName.text = memberInfo.Name;

                audioSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    audioSelector.setValue(((string)fieldData));
                }

                audioSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Sprite))
            {

                SpriteSelectorController spriteSelector = createOrFindSpriteSelector<SpriteSelectorController>(memberInfo);

                go = spriteSelector.gameObject;

                spriteSelector.formName.text = memberInfo.Name;

                spriteSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    spriteSelector.setValue(((string)fieldData));
                }

                spriteSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Timeline.TimelineAsset))
            {

                CutsceneSelectorController cutsceneSelector = createOrFindCutsceneSelector<CutsceneSelectorController>(memberInfo);

                go = cutsceneSelector.gameObject;

                cutsceneSelector.formName.text = memberInfo.Name;

                cutsceneSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    cutsceneSelector.setValue(((string)fieldData));
                }

                cutsceneSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Color))
            {

                // Unlike the other selectors, the stored value is passed through ToString rather
                // than cast, so a Color object is accepted as well as a string.
                ColorPickerFormController colorSelector = createOrFindColorPickerForm<ColorPickerFormController>(memberInfo);

                go = colorSelector.gameObject;

                colorSelector.formName.text = memberInfo.Name;

                colorSelector.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    colorSelector.setValue(fieldData.ToString());
                }

                colorSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {

                // Needs both the "allFactionData" and "myFaction" context entries. A missing
                // stored list becomes a new empty list, while an existing one is handed to init as
                // the same list object.
                FactionMultiSelectorController factionMultiSelector = createOrFindFactionMultiField<FactionMultiSelectorController>(memberInfo);

                go = factionMultiSelector.gameObject;

                List<FactionReference> factions = null;

                if (fieldData == null)
                {
                    factions = new List<FactionReference>();
                }
                else
                {
                    factions = (List<FactionReference>)fieldData;
                }

                factionMultiSelector.formName.text = memberInfo.Name;

                factionMultiSelector.onValueChanged.RemoveListener(formUpdateHandler);

                factionMultiSelector.init((FactionData)contextData["allFactionData"], factions, (Faction)contextData["myFaction"]);

                factionMultiSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                // The stored list is given to the control only when one exists. Otherwise the
                // control keeps whatever selection it already had.
                ShipDataMultiSelectFormController shipDataMultiSelector = createOrFindShipDataMultiField<ShipDataMultiSelectFormController>(memberInfo);

                go = shipDataMultiSelector.gameObject;

                shipDataMultiSelector.formName.text = memberInfo.Name;

                shipDataMultiSelector.onValueChanged.RemoveListener(formUpdateHandler);
                if(fieldData != null)
                {
                    shipDataMultiSelector.setValue((List<ShipDataReference>)fieldData);
                }
                shipDataMultiSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {

                // Needs the "techTreeData" context entry. Unlike most branches, setValue is called
                // even when there is no stored reference, and in that case it is passed null.
                TechTreeItemSelectFormController techTreeSelector = createOrFindTechTreeItemField<TechTreeItemSelectFormController>(memberInfo);

                go = techTreeSelector.gameObject;
                GameDataTechUnlockReference techUnlockReference = null;

                if (fieldData == null)
                {
                    techUnlockReference = null;
                }
                else
                {
                    techUnlockReference = (GameDataTechUnlockReference)fieldData;
                }

                techTreeSelector.formName.text = memberInfo.Name;

                techTreeSelector.onValueChanged.RemoveListener(formUpdateHandler);

                techTreeSelector.init((TechTreeData)contextData["techTreeData"]);

                techTreeSelector.setValue(techUnlockReference);

                techTreeSelector.onValueChanged.AddListener(formUpdateHandler);
            }
            else
            {
                // The fallback for every type not matched above, such as string, int or float. The
                // value is shown as text, and applyToGameData later parses it back by field type.
                TextFieldFormController textField = createOrFindTextField<TextFieldFormController>(memberInfo);

                go = textField.gameObject;

                textField.formName.text = memberInfo.Name;

                // When the MultiLine option is present, the input accepts new lines and its height
                // is made four times larger. For example, a 30-unit-high field becomes 120 units
                // high.
                if (editorFieldOptions != null && Array.IndexOf<EditorFieldOptions.EditorFieldOption>(editorFieldOptions.options, EditorFieldOptions.EditorFieldOption.MultiLine) != -1)
                {
                    textField.textField.lineType = TMPro.TMP_InputField.LineType.MultiLineNewline;
                    RectTransform tf = textField.textField.transform as RectTransform;
                    tf.sizeDelta = new Vector2(tf.sizeDelta.x, tf.sizeDelta.y * 4);
                }

                textField.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    // The stored value is shown through ToString, so numbers appear in the current
                    // culture's format.
                    textField.setValue((fieldData.ToString()));
                }

                textField.onValueChanged.AddListener(formUpdateHandler);
            }


            if (go == null)
            {
                // Logs an error when no branch produced a GameObject. The null is still returned,
                // and createFormForType then skips registering the field.
                Debug.LogError("Failed to return created form element - this may cause issues later.");
            }
            return go;
        }

        /// <summary>
        /// Every control's onValueChanged is wired to this method. Subclasses that override it
        /// should call the base version so that show-if visibility keeps following the field
        /// values.
        /// </summary>
        public virtual void formUpdateHandler() {
            Debug.Log("formUpdateHandler");
            updateShowIf();
        }

        /// <summary>
        /// Given a Type and a set of values Apply the values to the members of the object instance editorType
        /// </summary>
        public void applyToGameData(Dictionary<string, object> data, GameData gd)
        {
            // Get attribute ExposeInEditorAttribute on the type if present
            object[] classAttributes = gd.GetType().GetCustomAttributes(true);
            // Only the first class-level ExposeInEditorAttribute is used. Its fieldNames decide
            // which fields may be written without an attribute of their own.
            ExposeInEditorAttribute attrClassExposeAttribute = null;

            foreach (object attr in classAttributes)
            {
                if (attrClassExposeAttribute == null)
                {
                    attrClassExposeAttribute = attr as ExposeInEditorAttribute;
                }
            }

            // go through each key in dictionary
            foreach (KeyValuePair<string, object> kvp in data)
            {
                // if member exists set it's value
                FieldInfo entityFieldInfo = gd.GetType().GetField(kvp.Key);

                // Keys that do not name a public field on the object's runtime type are ignored
                // without any error.
                if (entityFieldInfo != null)
                {
                    // Only apply the data if the field has the ExposeInEditor Attribute - to avoid overwriting data we don't intend to modif
                    object[] attributes = entityFieldInfo.GetCustomAttributes(true);
                    // The same exposure rule as getValuesForType: a field may be written if it is
                    // in the class-level list or has its own ExposeInEditorAttribute. Fields that
                    // are not exposed are never overwritten, even if the dictionary holds a value
                    // for them.
                    bool found = attrClassExposeAttribute != null && (attrClassExposeAttribute.fieldNames).Contains(entityFieldInfo.Name);
                    foreach (object attr in attributes)
                    {
                        if (attr is ExposeInEditorAttribute)
                        {
                            found = true;
                        }
                    }

                    // Values that are not strings are assigned as they are, so their runtime type
                    // must be assignable to the field, or FieldInfo.SetValue throws.
                    if (found)
                    {
                        Debug.Log(entityFieldInfo.Name);
                        // do any initial conversion needed from a string
                        if (kvp.Value != null && kvp.Value.GetType() == typeof(string))
                        {
                            // For example, "12" for an int field becomes 12, while "abc" for an
                            // int field becomes 0.
                            entityFieldInfo.SetValue(gd, parseStringToGameDataType(entityFieldInfo, kvp.Value));
                        }
                        else
                        {
                            entityFieldInfo.SetValue(gd, kvp.Value);
                        }
                    }
                }
            }
        }

        protected object parseStringToGameDataType(FieldInfo fieldInfo, object value)
        {
            // Returns an empty string for null. applyToGameData checks for null before calling, so
            // this case does not arise from there.
            if (value == null)
            {
                Debug.Log("null found");
                return "";
            }

            // Enum.TryParse here is case-sensitive and also accepts numeric strings, so "1" gives
            // the member with value 1.
            if (fieldInfo.FieldType.IsEnum)
            {
                object converted;
                // A name that does not match any enum member returns the enum's default value.
                if (Enum.TryParse(fieldInfo.FieldType, (string)value, out converted))
                {
                    return converted;
                }
                else
                {
                    return Activator.CreateInstance(fieldInfo.FieldType);
                }
            }
            else if (fieldInfo.FieldType == typeof(System.Boolean))
            {
                bool converted;
                // Accepts "True" or "true", and any other text gives false.
                if (bool.TryParse((string)value, out converted))
                {
                    return converted;
                }
                else
                {
                    return false;
                }
            }
            else if (fieldInfo.FieldType == typeof(int))
            {
                int converted;
                // Uses the current culture. For example, "42" gives 42, while "4.2" or "" give 0.
                if (Int32.TryParse((string)value, out converted))
                {
                    return converted;
                }
                else
                {
                    return 0;
                }
            }
            else if (fieldInfo.FieldType == typeof(float))
            {
                float converted;
                // float.TryParse uses the current culture here, whereas getAsString writes Vector3
                // components in the invariant culture. An unparseable string gives 0.
                if (float.TryParse((string)value, out converted))
                {
                    return converted;
                }
                else
                {
                    return 0f;
                }
            }

            // Any other field type gets the string back unchanged, so SetValue succeeds only when
            // the field can hold a string.
            return value;
        }

        /// <summary>
        /// Given a Type described by editorType get all exposed member values
        /// Returns a Dictionary keyed by MemberInfo with values as object
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> getValuesForType(Type editorType)
        {
           
            // Applies the same exposure rule as createFormForType, so it returns one entry per
            // control that createFormForType built for this type.
            object[] classAttributes = editorType.GetCustomAttributes(true);
            ExposeInEditorAttribute attrClassExposeAttribute = null;

            foreach (object attr in classAttributes)
            {
                if (attrClassExposeAttribute == null)
                {
                    attrClassExposeAttribute = attr as ExposeInEditorAttribute;
                }
            }

            MemberInfo[] objMembers = editorType.GetMembers();

            Dictionary<string, object> results = new Dictionary<string, object>();

           
            for (int i = 0; i < objMembers.Length; i++)
            {
                object[] attributes = objMembers[i].GetCustomAttributes(true);
                // Starts from the class-level fieldNames and is then overridden to true by a
                // member's own ExposeInEditorAttribute.
                bool exposed = attrClassExposeAttribute != null && (attrClassExposeAttribute.fieldNames).Contains(objMembers[i].Name);

                foreach (object attr in attributes)
                {
                    if (attr is ExposeInEditorAttribute)
                    {
                        exposed = true;
                    }
                }

                if (exposed)
                {
                    // getFormElementValue looks the member up in the control dictionaries. If
                    // createFormForType has not been run for this type, that lookup throws
                    // KeyNotFoundException.
                    results.Add(objMembers[i].Name, getFormElementValue(objMembers[i]));
                }
            }

            return results;
        }

        /// <summary>
        /// Get the value of an event field
        /// </summary>
        public object getFormElementValue(MemberInfo memberInfo)
        {
            // Mirrors the type dispatch in createFormElement, so each branch reads the dictionary
            // that the matching creation branch filled. The return types differ by kind. Enums
            // come back as the member name string and bools as "True" or "False". Selectors return
            // their typed objects, and text fields return the raw text, so an int field showing
            // "42" yields "42" until applyToGameData parses it.
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type genericType = null;

            // Only the first generic argument is kept. It is used solely for the Output check, so
            // for example any List<Output> field reads from the output port controllers.
            if (fieldInfo.FieldType.IsGenericType)
            {
                genericType = fieldInfo.FieldType.GetGenericArguments()[0];
            }

            if (fieldInfo.FieldType.IsEnum)
            {
                return dropDownFields[memberInfo].getValue<string>();
            }
            else if (fieldInfo.FieldType == typeof(System.Boolean))
            {
                return checkboxFields[memberInfo].getValue().ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                return dropDownFields[memberInfo].getValue<StarSystem>();
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {
                // StarSystemAny is read back as a StarSystem, which is why getAsString casts both
                // kinds to StarSystem.
                return dropDownFields[memberInfo].getValue<StarSystem>();
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                return dropDownFields[memberInfo].getValue<MissionTimerData>();
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return dropDownFields[memberInfo].getValue<ObjectiveData>();
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return dropDownFields[memberInfo].getValue<TriggerData>();
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                return dropDownFields[memberInfo].getValue<Faction>();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Vector3))
            {
                return vector3Fields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return itemGroupFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                return multiFields[memberInfo].getValue<ObjectiveData>();
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                return multiFields[memberInfo].getValue<TriggerData>();
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return dropDownFields[memberInfo].getValue<MissionData>();
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return multiFields[memberInfo].getValue<MissionData>();
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                return dropDownFields[memberInfo].getValue<ShipData>();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.AudioClip))
            {
                return audioDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Sprite))
            {
                return spriteDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Timeline.TimelineAsset))
            {
                return cutsceneDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return dropDownFields[memberInfo].getValue<ItemGroupData>();
            }
            else if (fieldInfo.FieldType == typeof(Input))
            {
                // createFormElement builds no port controls. These two branches read
                // inputPortFields and outputPortFields, which must already hold an entry for the
                // member.
                return inputPortFields[memberInfo].getValue();
            }
            else if (genericType != null && genericType == typeof(Output))
            {
                return outputPortFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Color))
            {
                return colorPickerFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                return factionMultiFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                return shipDataMultiFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                return techTreeItemFields[memberInfo].getValue();
            }
            else
            {
                // Returns the input's current text exactly as typed, with no parsing.
                return textInputFields[memberInfo].textField.text;
            }
        }

        /// <summary>
        /// For a given Type, and the extracted data from the form, create parameters
        /// </summary>
        /// <returns></returns>
        protected List<string> createParameters(Type dType, Dictionary<string, object> data)
        {
            // Unlike getValuesForType, only members with their own ExposeInEditorAttribute count
            // here; names listed in the class-level attribute are not included. data must hold an
            // entry for each such member name, or the lookup throws KeyNotFoundException.
            List<string> dParameters = new List<string>();

            MemberInfo[] objMembers = dType.GetMembers();

            for (int i = 0; i < objMembers.Length; i++)
            {
                object[] attributes = objMembers[i].GetCustomAttributes(true);

                foreach (object attr in attributes)
                {
                    if (attr is ExposeInEditorAttribute)
                    {
                        FieldInfo fieldInfo = (FieldInfo)objMembers[i];

                        // A null string, which is what List<ItemGroupData> gives, is left out. The
                        // remaining strings stay in GetMembers order, so a left-out field shifts
                        // the positions of the ones after it.
                        string asString = getAsString(fieldInfo, data[objMembers[i].Name]);
                        if (asString != null)
                        {
                            dParameters.Add(asString);
                        }
                    }
                }
            }

            return dParameters;
        }

        protected string getAsString(FieldInfo fieldInfo, object data)
        {

            // A null value becomes an empty string and is still added as a parameter.
            if (data == null)
            {
                Debug.Log("null found");
                return "";
            }



            if (fieldInfo.FieldType == typeof(System.Boolean))
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                // Star systems, timers, objectives, triggers, item groups and missions are written
                // as their refName. Both StarSystem and StarSystemAny values are StarSystem
                // objects.
                return ((StarSystem)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {
                return ((StarSystem)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                return ((MissionTimerData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return ((ObjectiveData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return ((TriggerData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // A faction is written as its numeric id text, which is also what
                // getDescriptionString matches against.
                return ((Faction)data).factionId.ToString();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Vector3))
            {
                UnityEngine.Vector3 v = (UnityEngine.Vector3)data;
                // Components are joined with commas in the invariant culture, for example
                // (1,2.5,0) gives "1,2.5,0".
                return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                // Returning null tells createParameters to leave this field out.
                return null; // handled as individual fields later. List<ItemGroupData> ignored
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                List<ObjectiveData> objectives = (List<ObjectiveData>)data;
                // Joins the reference names with commas. For example, objectives A and B give
                // "A,B", and an empty list gives "", which createFormElement splits back into an
                // empty list.
                return string.Join<string>(',', objectives.Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                List<TriggerData> triggers = (List<TriggerData>)data;
                return string.Join<string>(',', triggers.Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return ((ItemGroupData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return ((MissionData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                List<MissionData> missions = (List<MissionData>)data;
                return string.Join<string>(',', missions.Select(x => x.refName));
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                // A ship is written as its prefab name, not a reference name.
                return ((ShipData)data).prefabName;
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.AudioClip))
            {
                // Should be string already
                Debug.Log(data.GetType());
                // Audio, sprite, cutscene and color values are written through ToString of
                // whatever object was passed in.
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Sprite))
            {
                Debug.Log(data.GetType());
                // Should be string already
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Timeline.TimelineAsset))
            {
                Debug.Log(data.GetType());
                // Should be string already
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Color))
            {
                Debug.Log(data.GetType());
                // Should be string already
                return data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                // Joins the faction ids with commas. For example, ids 3 and 7 give "3,7".
                List<FactionReference> factions = (List<FactionReference>)data;
                List<string> factionIds = new List<string>();
                for (int i = 0; i < factions.Count; i++)
                {
                    factionIds.Add(factions[i].factionId.ToString());
                }
                return string.Join(",", factionIds);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                // Joins ship references by their prefab names. For example, two ships give "a,b"
                // and an empty list gives "".
                var shipDatas = (List<ShipDataReference>)data;
                List<string> shipDataids = new List<string>();
                for (int i = 0; i < shipDatas.Count; i++)
                {
                    shipDataids.Add(shipDatas[i].shipDataPrefabName);
                }
                return string.Join(",", shipDataids);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                // A single tech unlock reference is written as its game data prefab name, and a
                // list of them as those names joined with commas.
                return ((GameDataTechUnlockReference)data).gameDataPrefabName;
            }
            else if (fieldInfo.FieldType == typeof(List<GameDataTechUnlockReference>))
            {
                var techUnlockReferences = (List<GameDataTechUnlockReference>)data;
                List<string> techUnlockReferenceIds = new List<string>();
                for (int i = 0; i < techUnlockReferences.Count; i++)
                {
                    techUnlockReferenceIds.Add(techUnlockReferences[i].gameDataPrefabName);
                }
                return string.Join(",", techUnlockReferenceIds);
            }
            


            // Any other field type is cast directly. The value must already be a string, such as a
            // text field's text, or the cast throws InvalidCastException.
            return (string)data;
        }

        /// <summary>
        /// For an list of ItemGroupData, return just the names
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        protected List<string> getItemGroupNames(List<ItemGroupData> list)
        {
            // Returns the reference names in list order. The caller passes a non-null list, since
            // a null list would throw here.
            List<string> results = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                results.Add(list[i].refName);
            }
            return results;
        }

        /// <summary>
        /// Returns the stored open flag, which starts as true.
        /// </summary>
        public bool isOpen()
        {
            return _isOpen;
        }

        /// <summary>
        /// Create the description text based on data otherwise Hide the description window
        /// </summary>
        /// <param name="editorType">member info type</param>
        public void updateDescription(Type editorType, object dataSource = null)
        {
            // Builds a one-line summary from members that carry EditorFieldNameAttribute. The
            // expose attributes play no part here. Values are read the same way createFormForType
            // reads them, either from the parameter store or from the public field of the same
            // name.
            if (dataSource != null)
            {
                string newDescription = "";
                MemberInfo[] objMembers = editorType.GetMembers();
                for (int i = 0; i < objMembers.Length; i++)
                {
                    object[] attributes = objMembers[i].GetCustomAttributes(true);
                    EditorFieldNameAttribute attrEditorFieldName = null;
                    MapsToParameterAttribute attrMapsToParameterAttribute = null;

                    foreach (object attr in attributes)
                    {
                        if (attrEditorFieldName == null)
                        {
                            attrEditorFieldName = attr as EditorFieldNameAttribute;
                        }

                        if (attrMapsToParameterAttribute == null)
                        {
                            attrMapsToParameterAttribute = attr as MapsToParameterAttribute;
                        }
                    }

                    if (attrEditorFieldName != null)
                    {
                        FieldInfo fieldInfo = (FieldInfo)objMembers[i];

                        object data = null;
                        if (attrMapsToParameterAttribute != null)
                        {
                            data = ((IHasParameters)dataSource).getParameterData().getValue(objMembers[i].Name);
                        }
                        else
                        {
                            data = dataSource.GetType().GetField(objMembers[i].Name).GetValue(dataSource);
                        }

                        
                        // A null value is passed as null and gives an empty piece, so it is
                        // skipped.
                        string toAdd = getDescriptionString(fieldInfo, data?.ToString());
                        if (toAdd != "")
                        {
                            // Non-empty pieces are joined with ", ". For example, pieces "Sol" and
                            // "True" give "Sol, True".
                            if (newDescription == "")
                            {
                                newDescription += toAdd;
                            }
                            else
                            {
                                newDescription += ", " + toAdd;
                            }
                        }
                    }
                }
                description.text = (newDescription);
            }
            else
            {
                description.text = "";
            }

            // The summary container is shown only when the text is not empty and the contents
            // object is inactive, so the summary appears in place of the hidden fields. This
            // checks contents, not collapsibleArea.
            if (description.text != "" && !contents.gameObject.activeSelf)
            {
                descriptionContainer.SetActive(true);
            }
            else
            {
                descriptionContainer.SetActive(false);
            }
        }

        protected string getDescriptionString(FieldInfo fieldInfo, string data)
        {
            // A null value adds nothing to the summary.
            if (data == null)
            {
                return "";
            }

            if (fieldInfo.FieldType == typeof(System.Boolean))
            {
                return data;
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                return data;
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                // Turns the stored reference name into the system's display name. When there is no
                // star map, control falls through to the empty string at the end.
                if (state.starMap != null)
                {
                    StarSystem starSystem = state.starMap.findByRefName(data);
                    // A star system no longer in the map leaves the field out of the summary.
                    return starSystem?.name ?? "";
                }
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                // Timers, objectives, triggers, single item groups and single missions are left
                // out of the summary.
                return "";
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // Matches the stored id text against each faction's id. When nothing matches,
                // control falls through to the empty string at the end.
                foreach (Faction faction in state.factionStates.factionDataCollection.factions)
                {
                    if (faction.factionId.ToString() == data)
                    {
                        return faction.name;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Vector3))
            {
                // Vector3 and Color values are shown in parentheses. For example, "1,2,3" appears
                // as "(1,2,3)".
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                // Lists of item groups and missions show a fixed placeholder instead of their
                // contents.
                return "<multiple groups>";
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                return "";
            }
            else if (fieldInfo.FieldType == typeof(UnityEngine.Color))
            {
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return "<multiple missions>";
            }
            else
            {
                // Every other type, including StarSystemAny, is shown as its raw string. For
                // StarSystemAny that means the reference name rather than the display name.
                return data;
            }

            // Reached only from the StarSystem branch when there is no star map, and from the
            // Faction branch when no id matches.
            return "";
        }

        public void addInputPort(Input input)
        {

        }

        public void addOutputPort(Input output)
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isOpen();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isOpen();
        }

    }
}
