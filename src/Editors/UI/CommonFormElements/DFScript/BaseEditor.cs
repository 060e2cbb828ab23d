/*
 * Builds and runs a Unity editor panel whose form is made by reflection over a script item type,
 * and reads the edited values back out of it. createFormForType walks the type's public members,
 * picks a control for each exposed field by its field type in createFormElement, fills it from
 * dataSource (a direct field or parameter data), and hooks its change event to formUpdateHandler,
 * which re-runs the show-if rules. getValuesForType and getFormElementValue read the controls back
 * by member name. createParameters and getAsString turn those values into strings, and
 * applyToGameData and parseStringToGameDataType write them onto a GameData object. The panel also
 * collapses and expands by tweening its bottom padding, and shows a one-line summary built by
 * updateDescription while collapsed. state, formRefs, scriptController and any needed contextData
 * keys must be set before the form is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using JALNERO.Core;
using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using JALNERO.Core.GameState;
using JALNERO.Data.DFScript;
using static JALNERO.Data.DFScript.DFScriptController;
using static JALNERO.Data.MissionData;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.UI;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Timeline;
using Vector3FormController = JALNERO.Editors.UI.Mission.Forms.Vector3FormController;
using ObjectiveData = JALNERO.Data.DFScript.DFScriptController.ObjectiveData;
using TriggerData = JALNERO.Data.DFScript.DFScriptController.TriggerData;
using Input = JALNERO.Data.DFScript.DFScriptController.Input;
using Faction = JALNERO.Data.Faction;
using ItemGroupData = JALNERO.Data.ItemGroupData;
using MissionData = JALNERO.Data.MissionData;
using ShipData = JALNERO.Data.ShipData;
using StarSystem = JALNERO.Core.Starmap.StarSystem;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    /// <summary>
    /// A reflection-driven form panel that also acts as a node with input and output ports
    /// (IHasPorts) and receives pointer enter and exit events.
    /// </summary>
    public class BaseEditor : MonoBehaviour, IHasPorts, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Game state handed to the star system selectors. getDescriptionString reads its starMap
        /// and factionStates to turn stored ids into names.
        /// </summary>
        public State state;
        /// <summary>
        /// Templates that every createOrFind helper clones. A template must be assigned for each
        /// kind of field the edited type actually uses.
        /// </summary>
        public BaseEditorFormReferences formRefs;

        /// <summary>
        /// The panel body. Awake uses it as the collapsible area when none is assigned.
        /// </summary>
        public RectTransform contents;

        [Tooltip("If not assigned, contents will be used.")]
        public RectTransform collapsibleArea;

        /// <summary>
        /// Container for node ports. Awake shows it only if nodesMode is already true at that
        /// point; changing nodesMode later does not toggle it.
        /// </summary>
        public RectTransform nodePortsArea;

        /// <summary>
        /// Re-read from collapsibleArea on every toggleExpand call, so it holds nothing until the
        /// first toggle.
        /// </summary>
        protected VerticalLayoutGroup contentsVerticalLayoutGroup;

        public GameObject descriptionContainer;
        public Text description;

        /// <summary>
        /// The controller whose data the selectors list. Depending on the field type it is cast to
        /// MissionData or CampaignData, so a cast throws InvalidCastException if it is not that
        /// kind. This class reads the field but never assigns it.
        /// </summary>
        protected DFScriptController scriptController;

        /// <summary>
        /// Extra inputs for some fields, written through setContextData. createFormElement reads
        /// the keys "allFactionData", "myFaction" and "techTreeData".
        /// </summary>
        protected Dictionary<string, object> contextData = new Dictionary<string, object>();
        /// <summary>
        /// One function button per EditorFunctionAttribute instance. createFunctionButtons reuses a
        /// button when the same attribute object comes back on a later build.
        /// </summary>
        public Dictionary<EditorFunctionAttribute, EditorFunctionController> editorFunctionControls = new Dictionary<EditorFunctionAttribute, EditorFunctionController>();
        /// <summary>
        /// This dictionary and those below hold one control per member. Each createOrFind helper
        /// fills one of them, and getFormElementValue reads a value from the same dictionary that
        /// the helper for that field type wrote to.
        /// </summary>
        public Dictionary<MemberInfo, TextFieldFormController> textInputFields = new Dictionary<MemberInfo, TextFieldFormController>();
        public Dictionary<MemberInfo, ItemGroupSelectorController> itemGroupFields = new Dictionary<MemberInfo, ItemGroupSelectorController>();
        public Dictionary<MemberInfo, DropDownController> dropDownFields = new Dictionary<MemberInfo, DropDownController>();
        public Dictionary<MemberInfo, MultiSelectorController> multiFields= new Dictionary<MemberInfo, MultiSelectorController>();
        public Dictionary<MemberInfo, Vector3FormController> vector3Fields = new Dictionary<MemberInfo, Vector3FormController>();
        public Dictionary<MemberInfo, CheckboxController> checkboxFields = new Dictionary<MemberInfo, CheckboxController>();
        public Dictionary<MemberInfo, AudioSelectorController> audioDataFields = new Dictionary<MemberInfo, AudioSelectorController>();
        public Dictionary<MemberInfo, SpriteSelectorController> spriteDataFields = new Dictionary<MemberInfo, SpriteSelectorController>();
        public Dictionary<MemberInfo, CutsceneSelectorController> cutsceneDataFields = new Dictionary<MemberInfo, CutsceneSelectorController>();
        public Dictionary<MemberInfo, ColorPickerFormController> colorPickerFields = new Dictionary<MemberInfo, ColorPickerFormController>();
        public Dictionary<MemberInfo, FactionMultiSelectorController> factionMultiFields = new Dictionary<MemberInfo, FactionMultiSelectorController>();
        public Dictionary<MemberInfo, ShipDataMultiSelectFormController> shipDataMultiFields = new Dictionary<MemberInfo, ShipDataMultiSelectFormController>();
        public Dictionary<MemberInfo, TechTreeItemSelectFormController> techTreeItemFields = new Dictionary<MemberInfo, TechTreeItemSelectFormController>();

        /// <summary>
        /// The first control object made for each member. updateShowIf toggles these entries, so a
        /// member that has show-if rules must have an entry here.
        /// </summary>
        public Dictionary<MemberInfo, GameObject> allFieldGameObjects = new Dictionary<MemberInfo, GameObject>();

        /// <summary>
        /// The port dictionaries are filled for Input fields and for generic fields whose first
        /// type argument is Output. getInputPortTransform and getOutputController search them by
        /// port name.
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> inputPortFields = new Dictionary<MemberInfo, InputPortController>();
        public Dictionary<MemberInfo, OutputPortController> outputPortFields = new Dictionary<MemberInfo, OutputPortController>();

        /// <summary>
        /// The item whose values fill the form. Input and Output fields read its refName, so it
        /// must be non-null when the type has such fields.
        /// </summary>
        public DFScriptItemBase dataSource;
        /// <summary>
        /// The show-if rules for each member, recorded only the first time that member's control is
        /// stored in allFieldGameObjects.
        /// </summary>
        private Dictionary<MemberInfo, List<EditorShowIfAttribute>> showIfAttributes = new Dictionary<MemberInfo, List<EditorShowIfAttribute>>();

        /// <summary>
        /// The type from the last createFormForType call. updateShowIf does nothing while it is
        /// null.
        /// </summary>
        private Type editorType;

        /// <summary>
        /// Read only in Awake, to decide whether nodePortsArea starts active.
        /// </summary>
        public bool nodesMode = false;

        /// <summary>
        /// In editor development, there can be cases where the panel contents may be screwed up scaling wise
        /// due to the nature of the panels being inside both the editor canvas and a separate UI canvas.  This is
        /// not something that is a problem when the game is being run.
        /// 
        /// This transform should not get its scale messed with from the outside, but is here to reference how we should collapse
        /// things, given the panel may not be perfectly scaled.
        /// </summary>
        public RectTransform scaleReference;

        /// <summary>
        /// Flipped as soon as a toggle starts rather than when its tween ends, so isOpen reports
        /// the target state while the animation runs.
        /// </summary>
        private bool _isOpen = true;

        /// <summary>
        /// Subclasses that override this should call base so the collapsibleArea fallback and the
        /// port area setup still happen.
        /// </summary>
        protected virtual void Awake()
        {
            // Falling back to contents keeps toggleExpand from hitting a null area when no
            // separate collapsible region is set.
            if (collapsibleArea == null)
            {
                collapsibleArea = contents;
            }

            if (nodePortsArea != null)
            {
                nodePortsArea.gameObject.SetActive(nodesMode);
            }
        }

        /// <summary>
        /// Empty here; subclasses may override it.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Inserts or overwrites the value, so calling it twice with one key keeps only the latest
        /// value. It must run before createFormForType for any key a field reads.
        /// </summary>
        public void setContextData(string key, object value)
        {
            if (contextData.ContainsKey(key))
            {
                contextData[key] = value;
                return;
            }
            
            contextData.Add(key, value);
        }

        /// <summary>
        /// Scans the input ports in turn and returns the anchor transform of the first one whose
        /// portName matches, or null if none does. The cast assumes the anchor sits on a UI
        /// RectTransform.
        /// </summary>
        public RectTransform getInputPortTransform(string portName)
        {
            foreach (var val in inputPortFields)
            {
                if (val.Value.portName == portName)
                {
                    return (RectTransform)val.Value.point.transform;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses getOutputController for the lookup, so it also returns the first match by port
        /// name, and null when the name is unknown.
        /// </summary>
        public RectTransform getOutputPortTransform(string portName)
        {
            OutputPortController outputPortController = getOutputController(portName);
            if (outputPortController != null)
            {
                return outputPortController.getPortTransform();
            }

            return null;
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by the caller alter this panel's
        /// port map.
        /// </summary>
        public Dictionary<MemberInfo, OutputPortController> getOutputControllers()
        {
            return outputPortFields;
        }

        /// <summary>
        /// Returns the live dictionary itself, not a copy.
        /// </summary>
        public Dictionary<MemberInfo, InputPortController> getInputControllers()
        {
            return inputPortFields;
        }

        /// <summary>
        /// Linear search over the output ports. If two ports share a name, the first found in
        /// dictionary enumeration order wins.
        /// </summary>
        public OutputPortController getOutputController(string portName)
        {
            foreach (var val in outputPortFields)
            {
                if (val.Value.portName == portName)
                {
                    return val.Value;
                }   
            }

            return null;
        }

        /// <summary>
        /// Shows or hides each member that has show-if rules, based on the values now held by the
        /// controls. It reads those values through getValuesForType, so every exposed member of
        /// editorType must already have a control.
        /// </summary>
        public void updateShowIf()
        {
            if (editorType != null)
            {
                // Values are keyed by member name, and enums and bools arrive as strings, which
                // matches the string form that doOp is given below.
                Dictionary<string, object> memberValues = getValuesForType(editorType);

                // anything that has EditorShowIfs needs to get those checked
                foreach (var val in showIfAttributes)
                {
                    // Rules on one member are ORed together. With two rules where one matches, the
                    // field is shown; only when none matches is it hidden. A rule naming a field
                    // that is not exposed is ignored.
                    if (val.Value.Count > 0)
                    {
                        bool showMe = false;
                        for (int i = 0; i < val.Value.Count; i++)
                        {
                            if (memberValues.ContainsKey(val.Value[i].field))
                            {
                                // ToString on the collected value is what doOp compares; an object
                                // value such as a selected objective is compared through its own
                                // ToString.
                                if (val.Value[i].doOp(memberValues[val.Value[i].field].ToString()))
                                {
                                    showMe = true;
                                }
                            }
                        }

                        // Calling SetActive only when the state differs avoids needless layout and
                        // activation work on every form change.
                        if (allFieldGameObjects[val.Key].activeSelf != showMe)
                        {
                            allFieldGameObjects[val.Key].SetActive(showMe);
                        }
                    }
                    else
                    {
                        // A member with an empty rule list is forced visible.
                        if (allFieldGameObjects[val.Key].activeSelf != true)
                        {
                            allFieldGameObjects[val.Key].SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a button for each type-level EditorFunctionAttribute the first time that
        /// attribute object is seen, then re-inits every button with the current dataSource so
        /// repeat builds point buttons at the new item.
        /// </summary>
        private void createFunctionButtons(List<EditorFunctionAttribute> objEditorFunctionAttributes)
        {
            for (int i = 0; i < objEditorFunctionAttributes.Count; i++)
            {
                if (!editorFunctionControls.ContainsKey(objEditorFunctionAttributes[i]))
                {
                    editorFunctionControls.Add(objEditorFunctionAttributes[i], UIController.createFromTemplate<EditorFunctionController>(formRefs.editorFunctionTemplate.gameObject, true,true));
                }    
                
                editorFunctionControls[objEditorFunctionAttributes[i]].init(objEditorFunctionAttributes[i], dataSource);
            }
        }

        /// <summary>
        /// May be called again on the same panel: controls are reused per member, but show-if lists
        /// are only recorded the first time a member is seen. A null type (an unknown command or
        /// condition class) adds nothing.
        /// </summary>
        public void createFormForType(Type editorType, DFScriptItemBase dataSource = null, List<string> fieldsToHide = null)
        {
            // A null type also leaves editorType and dataSource at their previous values, so a
            // later updateShowIf still uses the older type.
            if (editorType == null)
            {
                return;
            }
            this.editorType = editorType;
            this.dataSource = dataSource;
            
            // GetMembers returns only public members, including methods and properties, so only
            // those can be exposed. Members with neither an attribute nor a name in the type-level
            // list are skipped below.
            MemberInfo[] mi = editorType.GetMembers();
            GameObject generatedEditorControl = null;

            // Type-level function attributes, including inherited ones since inherit is true,
            // become buttons before the fields are built.
            EditorFunctionAttribute[] efr = (EditorFunctionAttribute[]) editorType.GetCustomAttributes(typeof(EditorFunctionAttribute), true);

            createFunctionButtons(new List<EditorFunctionAttribute>(efr));

            // A type-level ExposeInEditorAttribute can expose fields by name through fieldNames,
            // instead of tagging each field.
            ExposeInEditorAttribute exposeInEditorType = (ExposeInEditorAttribute)Attribute.GetCustomAttribute(editorType, typeof(ExposeInEditorAttribute));
            for (int i = 0; i < mi.Length; i++)
            {
                EditorFieldOptions editorFieldOptions = null;

                // For each single-valued attribute kind the first instance found is kept; every
                // show-if attribute is collected.
                Attribute[] attrs = (Attribute[])mi[i].GetCustomAttributes(typeof(Attribute), true);

                ExposeInEditorAttribute exposeInEditorProperty = null;
                MapsToParameterAttribute mapsToParameter = null;
                List<EditorShowIfAttribute> showIfs = new List<EditorShowIfAttribute>();

                for (int j = 0; j < attrs.Length; j++)
                {
                    if (exposeInEditorProperty == null)
                    {
                        exposeInEditorProperty = attrs[j] as ExposeInEditorAttribute;
                    }

                    if (mapsToParameter == null)
                    {
                        mapsToParameter = attrs[j] as MapsToParameterAttribute;
                    }
                    
                    if(attrs[j] is EditorShowIfAttribute)
                    {
                        showIfs.Add((EditorShowIfAttribute)attrs[j]);
                    }

                    if (editorFieldOptions == null)
                    {
                        editorFieldOptions = attrs[j] as EditorFieldOptions;
                    }
                }

                // A member is exposed if it carries the attribute itself or its name is in the
                // type-level list. Either way it reaches createFormElement, which casts it to
                // FieldInfo, so exposed members must be fields.
                if (exposeInEditorProperty != null || (exposeInEditorType != null && exposeInEditorType.fieldNames.Contains(mi[i].Name)))
                {
                    object fieldData = null;
                    // With no dataSource, controls are built with fieldData null and keep whatever
                    // value they already hold or their template default.
                    if (dataSource != null)
                    {
                        if (mapsToParameter != null)
                        {
                            // Parameter-mapped members are read from the item's parameter data by
                            // member name, so dataSource must implement IHasParameters or the cast
                            // throws InvalidCastException.
                            fieldData = ((IHasParameters)dataSource).getParameterData().getValue(mi[i].Name);
                        }
                        else
                        {
                            // Otherwise the value is read by name from the item's runtime type. If
                            // that type has no public field with the name, GetField returns null
                            // and GetValue throws NullReferenceException.
                            fieldData = dataSource.GetType().GetField(mi[i].Name).GetValue(dataSource);
                        }
                    }

                    generatedEditorControl = createFormElement(mi[i], fieldData, editorFieldOptions);

                    if (generatedEditorControl != null)
                    {
                        // Hidden fields still get a control and still take part in
                        // getValuesForType; they are only deactivated. A later updateShowIf can
                        // turn a hidden field back on if it has show-if rules.
                        if (fieldsToHide != null)
                        {
                            if (fieldsToHide.Contains(mi[i].Name))
                            {
                                generatedEditorControl.SetActive(false);
                            }
                        }

                        // On a rebuild the existing control is reused by createOrFind, so only the
                        // first build records the object and its show-if list.
                        if (!allFieldGameObjects.ContainsKey(mi[i]))
                        {
                            allFieldGameObjects.Add(mi[i], generatedEditorControl);
                            if (showIfs.Count > 0)
                            {
                                showIfAttributes.Add(mi[i], showIfs);
                            }
                        }
                    }
                }
            }

            // Runs once after all controls exist so the initial visibility matches the loaded
            // values.
            updateShowIf();
        }

        /// <summary>
        /// Each createOrFind helper creates a control from its template the first time a member is
        /// seen and returns the stored one afterwards. The stored entry is cast to T, so asking for
        /// another controller type for the same member throws InvalidCastException.
        /// </summary>
        private T createOrFindInputPort<T>(MemberInfo memberInfo) where T : InputPortController
        {
            if (!inputPortFields.ContainsKey(memberInfo))
            {
                inputPortFields.Add(memberInfo, UIController.createFromTemplate<InputPortController>(formRefs.inputPortTemplate.gameObject, true, true));
            }

            return (T)inputPortFields[memberInfo];
        }

        private T createOrFindOutputPort<T>(MemberInfo memberInfo) where T : OutputPortController
        {
            if (!outputPortFields.ContainsKey(memberInfo))
            {
                outputPortFields.Add(memberInfo, UIController.createFromTemplate<OutputPortController>(formRefs.outputPortTemplate.gameObject, true, true));
            }

            return (T)outputPortFields[memberInfo];
        }

        private T createOrFindDropDown<T>(MemberInfo memberInfo) where T : DropDownController
        {
            if (!dropDownFields.ContainsKey(memberInfo))
            {
                // For drop-downs the concrete controller type T is added as a component to a fresh
                // template copy, so one template serves every selector kind; T is fixed at first
                // creation.
                dropDownFields.Add(memberInfo, UIController.createFromTemplate(formRefs.dropDownTemplate.gameObject, true,true).AddComponent<T>());
            }

            return (T)dropDownFields[memberInfo];
        }

        private T createOrFindMultiSelect<T>(MemberInfo memberInfo) where T : MultiSelectorController
        {
            if(!multiFields.ContainsKey(memberInfo))
            {
                // Multi-selectors are built the same way as drop-downs, with the concrete type
                // added as a component to a template copy.
                multiFields.Add(memberInfo, UIController.createFromTemplate(formRefs.multiSelectorTemplate.gameObject, true,true).AddComponent<T>());
            }
            
            return (T)multiFields[memberInfo];
        }

        private T createOrFindCheckbox<T>(MemberInfo memberInfo) where T : CheckboxController
        {
            if (!checkboxFields.ContainsKey(memberInfo))
            {
                checkboxFields.Add(memberInfo, UIController.createFromTemplate<CheckboxController>(formRefs.checkboxTemplate.gameObject, true, true));
            }

            return (T)checkboxFields[memberInfo];
        }

        private T createOrFindItemGroupSelector<T>(MemberInfo memberInfo) where T : ItemGroupSelectorController
        {
            if (!itemGroupFields.ContainsKey(memberInfo))
            {
                itemGroupFields.Add(memberInfo, UIController.createFromTemplate<ItemGroupSelectorController>(formRefs.itemGroupTemplate.gameObject, true, true));
            }

            return (T)itemGroupFields[memberInfo];
        }

        private T createOrFindVector3Form<T>(MemberInfo memberInfo) where T : Vector3FormController 
        {
            if (!vector3Fields.ContainsKey(memberInfo))
            {
                vector3Fields.Add(memberInfo, UIController.createFromTemplate<Vector3FormController>(formRefs.vector3FieldTemplate.gameObject, true, true));
            }

            return (T)vector3Fields[memberInfo];
        }

        private T createOrFindAudioSelector<T>(MemberInfo memberInfo) where T : AudioSelectorController
        {
            if (!audioDataFields.ContainsKey(memberInfo))
            {
                audioDataFields.Add(memberInfo, UIController.createFromTemplate<AudioSelectorController>(formRefs.audioSelectorTemplate.gameObject, true, true));
            }

            return (T)audioDataFields[memberInfo];
        }
        
        private T createOrFindSpriteSelector<T>(MemberInfo memberInfo) where T : SpriteSelectorController
        {
            if (!spriteDataFields.ContainsKey(memberInfo))
            {
                spriteDataFields.Add(memberInfo, UIController.createFromTemplate<SpriteSelectorController>(formRefs.spriteSelectorTemplate.gameObject, true, true));
            }

            return (T)spriteDataFields[memberInfo];
        }

        private T createOrFindCutsceneSelector<T>(MemberInfo memberInfo) where T : CutsceneSelectorController
        {
            if (!cutsceneDataFields.ContainsKey(memberInfo))
            {
                cutsceneDataFields.Add(memberInfo, UIController.createFromTemplate<CutsceneSelectorController>(formRefs.cutsceneSelectorTemplate.gameObject, true, true));
            }

            return (T)cutsceneDataFields[memberInfo];
        }

        private T createOrFindTextField<T>(MemberInfo memberInfo) where T : TextFieldFormController
        {
            if(!textInputFields.ContainsKey(memberInfo))
            {
                textInputFields.Add(memberInfo, UIController.createFromTemplate<TextFieldFormController>(formRefs.textFieldTemplate.gameObject, true,true));
            }
            
            return (T)textInputFields[memberInfo];
        }
        
        private T createOrFindColorPickerForm<T>(MemberInfo memberInfo) where T : ColorPickerFormController
        {
            if(!colorPickerFields.ContainsKey(memberInfo))
            {
                colorPickerFields.Add(memberInfo, UIController.createFromTemplate<ColorPickerFormController>(formRefs.colorPickerFieldTemplate.gameObject, true,true));
            }
            
            return (T)colorPickerFields[memberInfo];
        }
        
        private T createOrFindFactionMultiField<T>(MemberInfo memberInfo) where T : FactionMultiSelectorController
        {
            if (!factionMultiFields.ContainsKey(memberInfo))
            {
                factionMultiFields.Add(memberInfo, UIController.createFromTemplate<FactionMultiSelectorController>(formRefs.factionMultiSelectorFieldTemplate.gameObject, true, true));
            }

            return (T)factionMultiFields[memberInfo];
        }

        private T createOrFindShipDataMultiField<T>(MemberInfo memberInfo) where T : ShipDataMultiSelectFormController
        {
            if (!shipDataMultiFields.ContainsKey(memberInfo))
            {
                shipDataMultiFields.Add(memberInfo, UIController.createFromTemplate<ShipDataMultiSelectFormController>(formRefs.shipDataMultiSelectorFieldTemplate.gameObject, true, true));
            }

            return (T)shipDataMultiFields[memberInfo];
        }

        private T createOrFindTechTreeItemField<T>(MemberInfo memberInfo) where T : TechTreeItemSelectFormController
        {
            if (!techTreeItemFields.ContainsKey(memberInfo))
            {
                techTreeItemFields.Add(memberInfo, UIController.createFromTemplate<TechTreeItemSelectFormController>(formRefs.techTreeItemFieldTemplate.gameObject, true, true));
            }

            return (T)techTreeItemFields[memberInfo];
        }

        /// <summary>
        /// This creates an appropriate form element for the given member info based on type.
        /// </summary>
        private GameObject createFormElement(MemberInfo memberInfo, object fieldData = null, EditorFieldOptions editorFieldOptions = null)
        {
            // Picks one control per field type. The type checks run in order and the first match
            // wins; any type not listed, such as string, int or float, falls through to a plain
            // text field. The cast to FieldInfo throws InvalidCastException for properties or
            // methods.
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type listType = null;

            // listType is the first type argument of any generic field type. The exact List<...>
            // checks below come before the Output check, so only otherwise unmatched generic
            // fields reach it.
            if (fieldInfo.FieldType.IsGenericType)
            {
                listType = fieldInfo.FieldType.GetGenericArguments()[0];
                // is a list
            }

            GameObject generatedObject = null;

            // Every value control follows the same order: detach formUpdateHandler, load the
            // value, then reattach. A reused control thus holds one registration of the handler,
            // and the initial value is set while the handler is detached.
            if (fieldInfo.FieldType.IsEnum)
            {
                DropDownController ddc = createOrFindDropDown<DropDownController>(memberInfo);
                generatedObject = ddc.gameObject;

                List<string> enumOptions = new List<string>();
                // Options are the names produced by ToString of each enum value, the same strings
                // that getFormElementValue and parseStringToGameDataType use.
                Array enumValues = Enum.GetValues(fieldInfo.FieldType);
                foreach(var val in enumValues)
                {
                    enumOptions.Add(val.ToString());
                }
                
                ddc.init(memberInfo.Name, enumOptions);
                ddc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    // ToString accepts either an enum value or a stored name string, so both
                    // direct fields and parameter data load.
                    ddc.setValue(fieldData.ToString());
                }

                ddc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                CheckboxController cbc = createOrFindCheckbox<CheckboxController>(memberInfo);
                generatedObject = cbc.gameObject;

                cbc.init(memberInfo.Name);
                cbc.onValueChanged.RemoveListener(formUpdateHandler);
                
                if (fieldData != null)
                {
                    cbc.setValue(fieldData.ToString());
                }

                cbc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                StarSystemLocalSelectorController sscs = createOrFindDropDown<StarSystemLocalSelectorController>(memberInfo);
                generatedObject = sscs.gameObject;
                
                // Local star systems come from the mission, so scriptController must be
                // MissionData here.
                sscs.init(memberInfo.Name, state, (MissionData) scriptController);
                sscs.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    // The saved value is a star system ref name; the cast to string throws
                    // InvalidCastException if the source holds another type.
                    sscs.setValue((string)fieldData);
                }

                sscs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(StarSystemAny))
            {
                StarSystemGlobalSelectorController sscs = createOrFindDropDown<StarSystemGlobalSelectorController>(memberInfo);
                generatedObject = sscs.gameObject;
                
                // The global selector takes the campaign, so scriptController must be CampaignData
                // for StarSystemAny fields.
                sscs.init(memberInfo.Name, state,(CampaignData) scriptController);
                sscs.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    sscs.setValue((string)fieldData);
                }

                sscs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                TimerSelectorController sscs = createOrFindDropDown<TimerSelectorController>(memberInfo);
                generatedObject = sscs.gameObject;
                
                // Timers belong to a mission, so this cast needs a MissionData controller.
                sscs.init(memberInfo.Name,(MissionData) scriptController);
                sscs.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    sscs.setValue((string)fieldData);
                }

                sscs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                ObjectiveSelectorController tsc = createOrFindDropDown<ObjectiveSelectorController>(memberInfo);
                generatedObject = tsc.gameObject;

                // Objective and trigger selectors take the controller without a cast and are
                // loaded from a saved ref name.
                tsc.init(memberInfo.Name, scriptController);
                tsc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    tsc.setValue((string)fieldData);
                }

                tsc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                TriggerSelectorController tsc = createOrFindDropDown<TriggerSelectorController>(memberInfo);
                generatedObject = tsc.gameObject;

                tsc.init(memberInfo.Name, scriptController);
                tsc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    tsc.setValue((string)fieldData);
                }

                tsc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                FactionSelectorController fsc = createOrFindDropDown<FactionSelectorController>(memberInfo);
                generatedObject = fsc.gameObject;

                // Faction options come from the campaign package's faction data, not from
                // contextData.
                fsc.init(memberInfo.Name, (scriptController.getCampaignPackage().factionData));
                fsc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    fsc.setValue((string)fieldData);
                }

                fsc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                // The Vector3 control is loaded from a string such as "1,2.5,0", the format
                // getAsString writes.
                Vector3FormController vector3Form = createOrFindVector3Form<Vector3FormController>(memberInfo);
                generatedObject = vector3Form.gameObject;
                
                vector3Form.formName.text = memberInfo.Name;
                vector3Form.onValueChanged.RemoveListener(formUpdateHandler);
                
                if(fieldData != null)
                {
                    vector3Form.setValue((string)fieldData);
                }
                
                vector3Form.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                ItemGroupSelectorController ssc = createOrFindItemGroupSelector<ItemGroupSelectorController>(memberInfo);
                generatedObject = ssc.gameObject;

                List<string> objectNames = null;

                // The saved form decides the conversion. null becomes an empty list, names and
                // item groups become name lists, and a string is split. Any other type leaves
                // objectNames null for init.
                if (fieldData == null)
                {
                    objectNames = new List<string>();
                }
                else if (fieldData is List<string>)
                {
                    objectNames = (List<string>)fieldData;
                }
                else if (fieldData is List<ItemGroupData>)
                {
                    objectNames = getItemGroupNames((List<ItemGroupData>)fieldData);
                }
                else if (fieldData is string)
                {
                    // A saved value is a comma-joined list of ref names, e.g. "a,b" becomes
                    // ["a","b"]. An empty string gives an empty list.
                    objectNames = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                // Here the handler is detached before init because init is what loads the names.
                ssc.onValueChanged.RemoveListener(formUpdateHandler);
                ssc.init((MissionData)scriptController, objectNames);
                ssc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                ObjectiveMultiSelectorController msc = createOrFindMultiSelect<ObjectiveMultiSelectorController>(memberInfo);
                // The references component is looked up on the same template copy so the
                // multi-selector can reach its child parts.
                msc.multiSelectorReferences = msc.gameObject.GetComponent<MultiSelectorReferences>();
                generatedObject = msc.gameObject;

                List<string> fieldList = null;

                if (fieldData == null)
                {
                    fieldList = new List<string>();
                }
                else
                {
                    // A saved list is a comma-joined string of ref names; for example "o1,,o2"
                    // gives ["o1","o2"], since empty entries are dropped.
                    fieldList = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                msc.onValueChanged.RemoveListener(formUpdateHandler);
                msc.init(memberInfo.Name, scriptController, fieldList);
                msc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                TriggerMultiSelectorController msc = createOrFindMultiSelect<TriggerMultiSelectorController>(memberInfo);
                msc.multiSelectorReferences = msc.gameObject.GetComponent<MultiSelectorReferences>();
                generatedObject = msc.gameObject;

                List<string> fieldList = null;

                if (fieldData == null)
                {
                    fieldList = new List<string>();
                }
                else
                {
                    fieldList = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                msc.onValueChanged.RemoveListener(formUpdateHandler);
                msc.init(memberInfo.Name, scriptController, fieldList);
                msc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                ItemGroupSingleSelectorController ssc = createOrFindDropDown<ItemGroupSingleSelectorController>(memberInfo);
                generatedObject = ssc.gameObject;
                
                ssc.init(memberInfo.Name, scriptController);
                ssc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    ssc.setValue((string)fieldData);
                }

                ssc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                // The mission drop-down lists missions of the campaign, so scriptController must
                // be CampaignData.
                MissionSelectorController msc = createOrFindDropDown<MissionSelectorController>(memberInfo);
                generatedObject = msc.gameObject;

                msc.init(memberInfo.Name, (CampaignData) scriptController);
                msc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    msc.setValue((string)fieldData);
                }

                msc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                MissionMultiSelectorController msc = createOrFindMultiSelect<MissionMultiSelectorController>(memberInfo);
                msc.multiSelectorReferences = msc.gameObject.GetComponent<MultiSelectorReferences>();
                generatedObject = msc.gameObject;

                List<string> fieldList = null;

                if (fieldData == null)
                {
                    fieldList = new List<string>();
                }
                else
                {
                    fieldList = new List<string>(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                }

                msc.onValueChanged.RemoveListener(formUpdateHandler);
                msc.init(memberInfo.Name, scriptController, fieldList);
                msc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                // Ships are loaded by their saved prefab name, the string getAsString writes for
                // ShipData.
                ShipSelectorController ssc = createOrFindDropDown<ShipSelectorController>(memberInfo);
                generatedObject = ssc.gameObject;
                
                ssc.init(memberInfo.Name);
                ssc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    ssc.setValue((string)fieldData);
                }

                ssc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                // Audio, sprite and cutscene selectors each take the saved string through
                // setValue; getAsString stores them using ToString of the value.
                AudioSelectorController acs = createOrFindAudioSelector<AudioSelectorController>(memberInfo);
                generatedObject = acs.gameObject;
                
                acs.formName.text = memberInfo.Name;
                acs.onValueChanged.RemoveListener(formUpdateHandler);
                
                if(fieldData != null)
                {
                    acs.setValue((string)fieldData);
                }
                
                acs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                SpriteSelectorController acs = createOrFindSpriteSelector<SpriteSelectorController>(memberInfo);
                generatedObject = acs.gameObject;
                
                acs.formName.text = memberInfo.Name;
                acs.onValueChanged.RemoveListener(formUpdateHandler);
                
                if (fieldData != null)
                {
                    acs.setValue((string)fieldData);
                }

                acs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                CutsceneSelectorController cs = createOrFindCutsceneSelector<CutsceneSelectorController>(memberInfo);
                generatedObject = cs.gameObject;

                cs.formName.text = memberInfo.Name;
                cs.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    cs.setValue((string)fieldData);
                }

                cs.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                // Colors use ToString on the saved value, so either a stored string or a Color can
                // be loaded.
                ColorPickerFormController cp = createOrFindColorPickerForm<ColorPickerFormController>(memberInfo);
                generatedObject = cp.gameObject;

                cp.formName.text = memberInfo.Name;
                cp.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    cp.setValue(fieldData.ToString());
                }

                cp.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(Input))
            {
                // Input ports carry no editable value, so no change handler is attached. Their
                // identity is the member name plus the item's refName.
                InputPortController ipc = createOrFindInputPort<InputPortController>(memberInfo);
                generatedObject = ipc.gameObject;

                ipc.init(memberInfo.Name, dataSource.refName);
            }
            else if (listType != null && listType == typeof(Output))
            {
                // Output fields are lists and load their raw saved value, not a string, through
                // setValue.
                OutputPortController opc = createOrFindOutputPort<OutputPortController>(memberInfo);
                generatedObject = opc.gameObject;

                opc.init(memberInfo.Name, dataSource.refName);
                opc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    opc.setValue(fieldData);
                }

                opc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                FactionMultiSelectorController fmc = createOrFindFactionMultiField<FactionMultiSelectorController>(memberInfo);
                generatedObject = fmc.gameObject;

                List<FactionReference> setFactionIds = null;
                
                if (fieldData == null)
                {
                    setFactionIds = new List<FactionReference>();
                }
                else
                {
                    // Ids are parsed one by one and non-numeric parts are skipped; for example
                    // "3,x,7" gives factions 3 and 7, and an empty string gives an empty list.
                    string[] idStrings = fieldData.ToString().Split(',');
                    setFactionIds = new List<FactionReference>();

                    for (int idIndex = 0; idIndex < idStrings.Length; idIndex++)
                    {
                        int val;
                        if (Int32.TryParse(idStrings[idIndex], out val))
                        {
                            setFactionIds.Add(new FactionReference
                            {
                                factionId = val
                            });
                        }
                    }
                }

                fmc.formName.text = memberInfo.Name;
                fmc.onValueChanged.RemoveListener(formUpdateHandler);

                // When "allFactionData" is present, "myFaction" must be present too, or the lookup
                // throws KeyNotFoundException.
                if (contextData.ContainsKey("allFactionData"))
                {
                    fmc.init((FactionData)contextData["allFactionData"], setFactionIds, (Faction)contextData["myFaction"]);
                }
                else
                {
                    // if allFactions is null, then we essentially have a faction description instead
                    fmc.init(scriptController.getCampaignPackage().factionData, setFactionIds, null);

                }

                fmc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                ShipDataMultiSelectFormController fmc = createOrFindShipDataMultiField<ShipDataMultiSelectFormController>(memberInfo);
                generatedObject = fmc.gameObject;

                fmc.formName.text = memberInfo.Name;
                fmc.onValueChanged.RemoveListener(formUpdateHandler);

                if (fieldData != null)
                {
                    // Saved as comma-joined prefab names, e.g. "a,b".
                    fmc.setValue(fieldData.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(n => new ShipDataReference { shipDataPrefabName = n }).ToList());
                }

                fmc.onValueChanged.AddListener(formUpdateHandler);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                // The tech item control needs "techTreeData" in contextData before the form is
                // built, or the lookup throws KeyNotFoundException.
                TechTreeItemSelectFormController fmc = createOrFindTechTreeItemField<TechTreeItemSelectFormController>(memberInfo);
                generatedObject = fmc.gameObject;

                GameDataTechUnlockReference setTechTreeItem = null;

                // A missing value is passed on as null, so the control is cleared rather than
                // keeping an earlier selection.
                if (fieldData == null)
                {
                    setTechTreeItem = null;
                }
                else
                {
                    setTechTreeItem = new GameDataTechUnlockReference { gameDataPrefabName = (string)fieldData };
                }

                fmc.formName.text = memberInfo.Name;
                fmc.onValueChanged.RemoveListener(formUpdateHandler);
                fmc.init((TechTreeData)contextData["techTreeData"]);
                fmc.setValue(setTechTreeItem);
                fmc.onValueChanged.AddListener(formUpdateHandler);
            }
            else
            {
                // The fallback control edits text; getFormElementValue returns its raw text and
                // parseStringToGameDataType converts it later for int and float fields.
                TextFieldFormController ddc = createOrFindTextField<TextFieldFormController>(memberInfo);
                generatedObject = ddc.gameObject;

                ddc.formName.text = memberInfo.Name;
                if (editorFieldOptions != null)
                {
                    // The MultiLine option makes Enter add a new line and multiplies the input's
                    // current height by four.
                    if (Array.IndexOf(editorFieldOptions.options, EditorFieldOptions.EditorFieldOption.MultiLine) != -1)
                    {
                        ddc.textField.lineType = TMP_InputField.LineType.MultiLineNewline;
                        var rt = (RectTransform) ddc.textField.transform;
                        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y * 4);
                    }
                }
                
                ddc.onValueChanged.RemoveListener(formUpdateHandler);
                
                if(fieldData != null)
                {
                    ddc.setValue(fieldData.ToString());
                }
                ddc.onValueChanged.AddListener(formUpdateHandler);
            }

            if (generatedObject == null)
            {
                Debug.LogError("Failed to return created form element - this may cause issues later.");
            }

            return generatedObject;
        }

        /// <summary>
        /// This function is to be overwritten or to just get called with times of change.
        /// Presumably it can be taught to mark a visibility or enabled state of different things.
        /// 
        /// For the original DFScript, this would check for mission dependent forms to update state.
        /// </summary>
        public virtual void formUpdateHandler()
        {
            updateShowIf();
        }

        /// <summary>
        /// Copies entries of data onto the public fields of gd that share their names. Keys with no
        /// matching field are ignored. A field is written only if it is exposed by name at type
        /// level or carries its own ExposeInEditorAttribute.
        /// </summary>
        public void applyToGameData(Dictionary<string, object> data, GameData gd)
        {
            // locate all expose in editor attributes
            Attribute[] attributes = (Attribute[])gd.GetType().GetCustomAttributes(typeof(Attribute), true);
            // Only the first ExposeInEditorAttribute on the type is used.
            ExposeInEditorAttribute exposeInEditorType = null;
            for (int i = 0; i < attributes.Length; i++)
            {
                if (exposeInEditorType == null)
                {
                    exposeInEditorType = attributes[i] as ExposeInEditorAttribute;
                }
            }

            // they should line up with the data, or it's an error to configure
            foreach (KeyValuePair<string, object> keyVal in data)
            {
                var fieldInfo = gd.GetType().GetField(keyVal.Key);
                if (fieldInfo != null)
                {
                    Attribute[] fieldAttributes = (Attribute[])fieldInfo.GetCustomAttributes(typeof(Attribute), true);
                    bool allow = exposeInEditorType != null && exposeInEditorType.fieldNames.Contains(fieldInfo.Name);
                    for (int j = 0; j < fieldAttributes.Length; j++)
                    {
                        if (fieldAttributes[j] is ExposeInEditorAttribute)
                        {
                            allow = true;
                        }
                    }

                    if (allow)
                    {
                        // take some care to read the type of the fieldInfo
                        if (keyVal.Value != null && keyVal.Value.GetType() == typeof(string))
                        {
                            // Strings such as "12", "True" or an enum name are converted to the
                            // field's type first; other values are assigned as they are, and
                            // FieldInfo.SetValue throws ArgumentException if their type does not
                            // fit the field.
                            fieldInfo.SetValue(gd, parseStringToGameDataType(fieldInfo, keyVal.Value));
                        }
                        else
                        {
                            fieldInfo.SetValue(gd, keyVal.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a string to enum, bool, int or float by the field type, with a default on parse
        /// failure; for example "12" gives 12 and "abc" gives 0 for an int field. Other field types
        /// get the input back unchanged. applyToGameData only passes non-null strings.
        /// </summary>
        protected object parseStringToGameDataType(FieldInfo fieldInfo, object value)
        {
            if (value == null)
            {
                Debug.Log("null found");
                return "";
            }
            // field type for enums is weird
            if (fieldInfo.FieldType.IsEnum)
            {
                object enumVal;
                if (Enum.TryParse(fieldInfo.FieldType, (string)value, out enumVal))
                {
                    return enumVal;
                }

                // An unparsable name gives the enum's default value.
                return Activator.CreateInstance(fieldInfo.FieldType);
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                bool boolVal;
                if (bool.TryParse((string)value, out boolVal))
                {
                    return boolVal;
                }
                
                return false;
            }
            else if (fieldInfo.FieldType == typeof(int))
            {
                int intVal;
                if (int.TryParse((string)value, out intVal))
                {
                    return intVal;
                }
                
                return 0;
            }
            else if (fieldInfo.FieldType == typeof(float))
            {
                // float.TryParse uses the current culture, so the accepted decimal separator
                // depends on the machine's settings.
                float floatVal;
                if (float.TryParse((string)value, out floatVal))
                {
                    return floatVal;
                }
                
                return 0f;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Collects the current control value for each exposed member, keyed by member name. Every
        /// exposed member must have a control in its dictionary, or getFormElementValue throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, object> getValuesForType(Type editorType)
        {
            Attribute[] attributes = (Attribute[])editorType.GetCustomAttributes(typeof(Attribute), true);
            ExposeInEditorAttribute exposeInEditorType = null;
            for (int i = 0; i < attributes.Length; i++)
            {
                if (exposeInEditorType == null)
                {
                    exposeInEditorType = attributes[i] as ExposeInEditorAttribute;
                }
            }

            MemberInfo[] mi = editorType.GetMembers();
            Dictionary<string, object> data = new Dictionary<string, object>();

            for (int i = 0; i < mi.Length; i++)
            {
                Attribute[] fieldAttributes = (Attribute[])mi[i].GetCustomAttributes(typeof(Attribute), true);
                bool exposed = exposeInEditorType != null && exposeInEditorType.fieldNames.Contains(mi[i].Name);

                for (int j = 0; j < fieldAttributes.Length; j++)
                {
                    if (fieldAttributes[j] is ExposeInEditorAttribute)
                    {
                        exposed = true;
                    }
                }

                if (exposed)
                {
                    data.Add(mi[i].Name, getFormElementValue(mi[i]));
                }
            }
            return data;
        }

        /// <summary>
        /// Reads one control back. Enums and bools come back as strings; object fields come back as
        /// the selected objects; unmatched types come back as raw text. The branch order mirrors
        /// createFormElement so each member is read from the dictionary it was stored in.
        /// </summary>
        public object getFormElementValue(MemberInfo memberInfo)
        {
            FieldInfo fieldInfo = (FieldInfo)memberInfo;
            Type listType = null;

            if (fieldInfo.FieldType.IsGenericType)
            {
                listType = fieldInfo.FieldType.GetGenericArguments()[0];
                // is a list
            }

            if (fieldInfo.FieldType.IsEnum)
            {
                return dropDownFields[memberInfo].getValue<string>();
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                // Bools come back as "True" or "False", which bool.TryParse accepts.
                return checkboxFields[memberInfo].getValue().ToString();
            }
            else if (fieldInfo.FieldType == typeof(StarSystem) || fieldInfo.FieldType == typeof(StarSystemAny))
            {
                // Both star system kinds are read as StarSystem, matching getAsString, which casts
                // both to StarSystem.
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
            else if (fieldInfo.FieldType == typeof(Vector3))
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
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                return audioDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                return spriteDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                return cutsceneDataFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                return dropDownFields[memberInfo].getValue<ItemGroupData>();
            }
            else if (fieldInfo.FieldType == typeof(Input))
            {
                return inputPortFields[memberInfo].getValue();
            }
            else if (listType != null && listType == typeof(Output))
            {
                // As in createFormElement, only a generic field whose first type argument is
                // Output reaches this branch.
                return outputPortFields[memberInfo].getValue();
            }
            else if (fieldInfo.FieldType == typeof(Color))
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
            // Anything not matched above is a text field; the raw text is returned unconverted.
            return textInputFields[memberInfo].textField.text;
        }

        /// <summary>
        /// Gets a parameter dictionary of all the keys / values sorted by the editor type.
        /// </summary>
        protected ParameterData createParameters(Type dType, Dictionary<string, object> data)
        {
            ParameterData pd = new ParameterData();
            MemberInfo[] mi = dType.GetMembers();
            for (int k = 0; k < mi.Length; k++)
            {
                Attribute[] attrs = (Attribute[])mi[k].GetCustomAttributes(typeof(Attribute), true);
                for (int j = 0; j < attrs.Length; j++)
                {
                    if (attrs[j] is ExposeInEditorAttribute)
                    {
                        FieldInfo fieldInfo = (FieldInfo)mi[k];

                        string val = getAsString(fieldInfo, data[mi[k].Name]);
                        
                        
                        // A null value itself becomes an empty string through getAsString; only a
                        // null produced during conversion, such as a null refName, leaves the
                        // entry out.
                        if (val != null)
                        {
                            pd.parameters.Add(new KVPData()
                            {
                                key = fieldInfo.Name,
                                value = val,
                            });
                        }
                    }
                }
            }
            return pd;
        }
        
        /// <summary>
        /// Turns an editor value into the saved string form that createFormElement reads back.
        /// Referenced data becomes its ref name, id or prefab name, and lists are comma-joined, so
        /// two objectives "o1" and "o2" give "o1,o2" and an empty list gives "".
        /// </summary>
        protected string getAsString(FieldInfo fieldInfo, object data)
        {
            string ret;
            if (data == null)
            {
                return "";
            }

            // Bools and enums are saved through ToString, so true becomes "True" and an enum saves
            // its name.
            if (fieldInfo.FieldType == typeof(bool))
            {
                ret = data.ToString();
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                ret = data.ToString(); // its the name
            }
            else if (fieldInfo.FieldType == typeof(StarSystem) || fieldInfo.FieldType == typeof(StarSystemAny))
            {
                ret = ((StarSystem)data).refName; // its the ref name
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                ret = ((MissionTimerData)data).refName; // its the ref name
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                ret = ((ObjectiveData)data).refName; // its the ref name
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                ret = ((TriggerData)data).refName; // its the ref name
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // A faction is saved by its numeric id as a decimal string.
                ret = ((Faction)data).factionId.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                Vector3 vector = (Vector3)data;
                // Stored as "x,y,z" in the invariant culture, e.g. (1, 2.5, 0) becomes "1,2.5,0".
                ret = vector.x.ToString(CultureInfo.InvariantCulture) + "," + vector.y.ToString(CultureInfo.InvariantCulture) + "," + vector.z.ToString(CultureInfo.InvariantCulture);
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                ret = String.Join(',', from x in (List<ItemGroupData>)data select x.refName);
            }
            else if (fieldInfo.FieldType == typeof(List<ObjectiveData>))
            {
                ret = String.Join(',', from x in (List<ObjectiveData>)data select x.refName);
            }
            else if (fieldInfo.FieldType == typeof(List<TriggerData>))
            {
                ret = String.Join(',', from x in (List<TriggerData>)data select x.refName);
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                ret = ((ItemGroupData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                ret = ((MissionData)data).refName;
            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                ret = String.Join(',', from x in (List<MissionData>)data select x.refName);
            }
            else if (fieldInfo.FieldType == typeof(ShipData))
            {
                // Ships are saved by prefab name, which the ship selector takes back through
                // setValue.
                ret = ((ShipData)data).prefabName;
            }
            else if (fieldInfo.FieldType == typeof(AudioClip))
            {
                // Audio, sprite, cutscene and color values are saved through ToString of whatever
                // their selectors return.
                ret = data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Sprite))
            {
                ret = data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(TimelineAsset))
            {
                ret = data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                ret = data.ToString();
            }
            else if (fieldInfo.FieldType == typeof(List<FactionReference>))
            {
                // Faction lists are saved as comma-joined ids, for example ids 3 and 7 give "3,7";
                // createFormElement parses them back with Int32.TryParse.
                List<FactionReference> li = (List<FactionReference>)data;
                List<string> sList = new List<string>();
                for (int i = 0; i < li.Count; i++)
                {
                    sList.Add(li[i].factionId.ToString());
                }

                ret = String.Join(",", sList);
            }
            else if (fieldInfo.FieldType == typeof(List<ShipDataReference>))
            {
                List<ShipDataReference> li = (List<ShipDataReference>)data;
                List<string> sList = new List<string>();
                for (int i = 0; i < li.Count; i++)
                {
                    sList.Add(li[i].shipDataPrefabName);
                }

                ret = String.Join(",", sList);
            }
            else if (fieldInfo.FieldType == typeof(GameDataTechUnlockReference))
            {
                ret = ((GameDataTechUnlockReference)data).gameDataPrefabName;
            }
            else if (fieldInfo.FieldType == typeof(List<GameDataTechUnlockReference>))
            {
                List<GameDataTechUnlockReference> li = (List<GameDataTechUnlockReference>)data;
                List<string> sList = new List<string>();
                for (int i = 0; i < li.Count; i++)
                {
                    sList.Add(li[i].gameDataPrefabName);
                }

                ret = String.Join(",", sList);
            }
            else
            { // must be a string
                // The fallback needs a string; any other value type throws InvalidCastException
                // here.
                ret = (string)data;
            }

            return ret;
        }
        

        /// <summary>
        /// Maps item groups to their ref names, in list order.
        /// </summary>
        protected List<string> getItemGroupNames(List<ItemGroupData> list)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                names.Add(list[i].refName);
            }
            return names;
        }

        public bool isOpen()
        {
            return _isOpen;
        }

        /// <summary>
        /// This is the callback to running a toggle close lean tween.  Running the callback is the finish up stage.
        /// </summary>
        private void toggleClosedFinish()
        {
            collapsibleArea.gameObject.SetActive(false);

            if (description.text != "")
            {
                descriptionContainer.SetActive(true);
            }

            // Listeners learn of the collapse only after the area is hidden.
            Service<EditorEvents>.GetInstance().FireEditorCollapseToggle(this);
        }

        /// <summary>
        /// Toggles between open and closed. It does not shrink the area; it sets a negative bottom
        /// padding equal to the area's height so the layout closes over it. Calls made while a
        /// tween runs on the area are ignored.
        /// </summary>
        public void toggleExpand(bool instant = false)
        {
            float animationTime = .3f;
            // Fetched on each call so a layout group added after Awake is still found.
            contentsVerticalLayoutGroup = collapsibleArea.GetComponent<VerticalLayoutGroup>();


            /** 
                *  Note: we're not actually collapsing the area, as it causes all layouts to shift around.  Instead, we're going to change the padding bottom
                *  to the amount of height that needs to get 
                */
            if (!LeanTween.isTweening(collapsibleArea.gameObject))
            {
                // its open, we need to animate to closed
                if (isOpen())
                {
                    // we'll essentially tween the padding bottom of of its current 0 padding bottom to -height2-height1
                    // which will push the height of the contents box up by the height of the contained region.
                    var getLayoutWorldCorners = new Vector3[4];
                    // Unity fills the corners as bottom-left, top-left, top-right, bottom-right,
                    // so index 2 minus index 0 in y is the world height.
                    collapsibleArea.GetWorldCorners(getLayoutWorldCorners);

                    var myHeight = getLayoutWorldCorners[2].y - getLayoutWorldCorners[0].y;
                    float scaleRefHeight = -myHeight;
                    if (scaleReference != null)
                    {
                        // World height is divided by the reference's y scale to get layout units;
                        // for example a world height of 150 at scale 0.5 gives a padding of -300.
                        scaleRefHeight /= scaleReference.localScale.y;
                    }

                    _isOpen = false;
                    if (instant)
                    {
                        contentsVerticalLayoutGroup.padding = new RectOffset(contentsVerticalLayoutGroup.padding.left, contentsVerticalLayoutGroup.padding.right, contentsVerticalLayoutGroup.padding.top, Mathf.RoundToInt(scaleRefHeight));
                        // The instant path sets the final padding and then calls
                        // toggleClosedFinish directly, with no tween.
                        toggleClosedFinish();
                    }
                    else
                    {
                        LeanTween.value(collapsibleArea.gameObject, (float value) =>
                        {
                            var padding = new RectOffset(contentsVerticalLayoutGroup.padding.left, contentsVerticalLayoutGroup.padding.right, contentsVerticalLayoutGroup.padding.top, Mathf.RoundToInt(value));
                            contentsVerticalLayoutGroup.padding = padding;
                        }, 0, scaleRefHeight, animationTime).setEaseInSine().setOnComplete(() => 
                        {
                            toggleClosedFinish();
                        });
                    }
                }
                else
                {
                    // its closed, we need to animate to open.
                    _isOpen = true;

                    // The area is activated before the padding grows back so its contents are laid
                    // out while it opens.
                    collapsibleArea.gameObject.SetActive(true);
                    if (instant)
                    {
                        contentsVerticalLayoutGroup.padding = new RectOffset(contentsVerticalLayoutGroup.padding.left, contentsVerticalLayoutGroup.padding.right, contentsVerticalLayoutGroup.padding.top, 0);
                    }
                    else
                    {
                        // The tween starts from the current bottom padding, usually the negative
                        // height set on close, and eases to 0.
                        float paddingBottom = contentsVerticalLayoutGroup.padding.bottom;
                        LeanTween.value(collapsibleArea.gameObject, (float value) =>
                        {
                            var padding = new RectOffset(contentsVerticalLayoutGroup.padding.left, contentsVerticalLayoutGroup.padding.right, contentsVerticalLayoutGroup.padding.top, Mathf.RoundToInt(value));
                            contentsVerticalLayoutGroup.padding = padding;
                        }, paddingBottom, 0, animationTime).setEaseOutSine();
                    }

                    descriptionContainer.SetActive(false);


                    // On opening, the event fires at once, not when the tween ends.
                    Service<EditorEvents>.GetInstance().FireEditorCollapseToggle(this);
                }
            }
        }

        /// <summary>
        /// Builds the collapsed summary line from members that carry EditorFieldNameAttribute,
        /// joining each non-empty display string with ", ". For example a star system and a bool
        /// might give "Alpha, True". Other exposed members are left out.
        /// </summary>
        public void updateDescription(Type editorType, object dataSource = null)
        {
            // we need to gather information on valid values and make an apto description from it.
            if (dataSource != null && editorType != null)
            {
                string myDesc = "";
                MemberInfo[] mms = editorType.GetMembers();
                
                for (var i = 0; i < mms.Length; i++)
                {
                    Attribute[] attrs = (Attribute[])mms[i].GetCustomAttributes(typeof(Attribute), true);
                    EditorFieldNameAttribute fieldNameAttribute = null;
                    MapsToParameterAttribute mapsToParameterAttribute = null;
                    for (var j = 0; j < attrs.Length; j++)
                    {
                        if (fieldNameAttribute == null)
                        {
                            fieldNameAttribute = attrs[j] as EditorFieldNameAttribute;
                        }

                        if (mapsToParameterAttribute == null)
                        {
                            mapsToParameterAttribute = attrs[j] as MapsToParameterAttribute;
                        }
                    }

                    if (fieldNameAttribute != null)
                    {
                        FieldInfo fieldInfo = (FieldInfo) mms[i];
                        
                        object fieldData = null;
                        
                        if (mapsToParameterAttribute != null)
                        {
                            // Parameter-mapped values are read by member name from the item's
                            // parameter data, so dataSource must implement IHasParameters.
                            fieldData = ((IHasParameters)dataSource).getParameterData().getValue(mms[i].Name);
                        }
                        else
                        {
                            // A null field value stays null and gives an empty description, so
                            // that field is skipped.
                            fieldData = dataSource.GetType().GetField(mms[i].Name).GetValue(dataSource)?.ToString();
                        }
                        
                        string fieldDescription = getDescriptionString(fieldInfo, (string) fieldData);
                        if (fieldDescription != "")
                        {
                            if (myDesc == "")
                            {
                                myDesc += fieldDescription;
                            }
                            else
                            {
                                myDesc += ", " + fieldDescription;
                            }
                        }
                    }
                }

                description.text = myDesc;
            }
            else
            {
                description.text = "";
            }

            // the collapsible area is closed and we have a description -> turn on description container
            if (description.text != "" && !collapsibleArea.gameObject.activeSelf)
            {
                descriptionContainer.SetActive(true);
            }
            else
            { // either its open or there is no description -> descriptionContainer should be false
                descriptionContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Turns a saved string into readable text, mostly by looking up a display name by ref name
        /// or id. A lookup that finds nothing falls to the final return and gives "", which leaves
        /// the field out. Types not listed, including StarSystemAny, return the saved string
        /// unchanged.
        /// </summary>
        protected string getDescriptionString(FieldInfo fieldInfo, string data)
        {
            if (data == null)
            {
                return "";
            }

            if (fieldInfo.FieldType == typeof(bool))
            {
                return data;
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                return data;
            }
            else if (fieldInfo.FieldType == typeof(StarSystem))
            {
                // With no star map loaded, the star system branch also ends at the final empty
                // return.
                if (state.starMap != null)
                {
                    // A star system no longer in the map leaves the field out of the summary.
                    return state.starMap.findByRefName(data)?.name ?? "";
                }
            }
            else if (fieldInfo.FieldType == typeof(MissionTimerData))
            {
                // Timer names come from the mission, so scriptController must be MissionData for
                // timer fields.
                var md = (MissionData)scriptController;
                for (int i = 0; i < md.missionTimers.Count; i++)
                {
                    if (md.missionTimers[i].refName == data)
                    {
                        return md.missionTimers[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(ObjectiveData))
            {
                for (int i = 0; i < scriptController.objectives.Count; i++)
                {
                    if (scriptController.objectives[i].refName == data)
                    {
                        return scriptController.objectives[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(TriggerData))
            {
                for (int i = 0; i < scriptController.triggers.Count; i++)
                {
                    if (scriptController.triggers[i].refName == data)
                    {
                        return scriptController.triggers[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(Faction))
            {
                // Factions are matched by comparing each id's decimal string with the saved value.
                foreach (var factionCandidate in state.factionStates.factionDataCollection.factions)
                {
                    if (factionCandidate.factionId.ToString() == data)
                    {
                        return factionCandidate.name;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                // The saved "x,y,z" string is only wrapped in brackets, for example "(1,2.5,0)".
                return "(" + data + ")";
            }
            else if (fieldInfo.FieldType == typeof(List<ItemGroupData>))
            {
                return "<multiple groups>";
            }
            else if (fieldInfo.FieldType == typeof(ItemGroupData))
            {
                for (var i = 0; i < scriptController.itemGroups.Count; i++)
                {
                    if (scriptController.itemGroups[i].refName == data)
                    {
                        return scriptController.itemGroups[i].displayName;
                    }
                }
            }
            else if (fieldInfo.FieldType == typeof(MissionData))
            {
                // Missions are looked up in the campaign package; a ref name that is not found
                // shows "[unknown mission]" instead of being left out.
                MissionData md = scriptController.getCampaignPackage().findMission(data);
                if (md != null)
                {
                    return md.displayName;
                }
                else
                {
                    return "[unknown mission]";
                }

            }
            else if (fieldInfo.FieldType == typeof(List<MissionData>))
            {
                return "<multiple missions>";
            }
            else
            {
                return data;
            }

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
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
