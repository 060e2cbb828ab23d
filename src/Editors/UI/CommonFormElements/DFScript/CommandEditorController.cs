/*
 * Edits one script command in a form. init records the controllers, state and CommandData,
 * resolves the command's class from its name, and builds fields for both the CommandData and that
 * class. Edits flow back through formUpdateHandler, which writes the values into the CommandData
 * and announces the change through EditorEvents. The editor also listens for
 * CommandChangeExternal, so a change to the same CommandData made elsewhere rebuilds its fields
 * with the hide list captured at init. Awake subscribes and OnDestroy unsubscribes, so a destroyed
 * editor no longer handles the event.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.Unity.Mission;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class CommandEditorController : BaseEditor
    {
        private ICommandListController commandListController;
        public Text commandTypeName;
        public DFScriptController.CommandData commandData;
        private String commandName;
        private Type commandType;
        public GameObject delayContainer;
        public Text delayText;
        [Header("Mission Editor stuff")]
        public MissionMapEditorManager mapManager;
        public GameObject showOnEditorContainer;
        public Toggle showOnEditorToggle;
        /// <summary>
        /// This hide list is taken once in init and reused on every rebuild, including rebuilds
        /// caused by external changes.
        /// </summary>
        private List<string> fieldsToHideCache;

        protected override void Awake()
        {
            base.Awake();
            EditorEvents.GetInstance().CommandChangeExternal += externalDataChangeHandler;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EditorEvents.GetInstance().CommandChangeExternal -= externalDataChangeHandler;
        }

        private void externalDataChangeHandler(object sender, EditorEventArgsCommand e)
        {
            // The comparison is by reference: only an event about this exact CommandData instance
            // triggers a rebuild.
            if (commandData == e.commandData)
            {
                createFields(fieldsToHideCache);
            }
        }

        public void init(ICommandListController commandListController, DFScriptController scriptController, DFScriptController.CommandData commandData, State state)
        {
            fieldsToHideCache = scriptController.getCommandFieldsToHide(commandData.command);
            this.commandListController = commandListController;
            this.scriptController = scriptController;
            this.state = state;
            this.commandData = commandData;
            this.commandName = commandData.command.ToString();
            this.commandTypeName.text = commandName;
            // The command pool is used as a format string with the command name as its argument,
            // which yields the type name for Type.GetType. Type.GetType returns null when no such
            // type exists.
            this.commandType = Type.GetType(String.Format(scriptController.getCommandPool(), commandName));
            createFields(fieldsToHideCache);

            if (showOnEditorContainer != null && mapManager != null)
            {
                showOnEditorContainer.SetActive(false);
            }
        }

        private void createFields(List<string> fieldsToHide)
        {
            // The CommandData form is built before the command class form, which is the same order
            // formUpdateHandler reads values back in.
            createFormForType(typeof(DFScriptController.CommandData), commandData, fieldsToHide);
            createFormForType(commandType, commandData, fieldsToHide);
            updateDescription(commandType, commandData);

            updateDelay(commandData);
        }

        private void updateDelay(DFScriptController.CommandData commandData)
        {
            if (commandData != null)
            {
                delayText.text = commandData.delay.ToString();
            }
            else
            {
                delayText.text = "0";
            }

            // The badge is hidden whenever the text is "0", so a zero delay or a missing
            // CommandData shows nothing. A delay of 1.5 shows "1.5".
            if (delayText.text == "0")
            {
                delayContainer.SetActive(false);
            }
            else
            {
                delayContainer.SetActive(true);
            }
        }

        /// <summary>
        /// Writes the form back in two passes: first the CommandData fields, then the command
        /// type's parameters (kept as they are when the type is unknown). After that it refreshes
        /// the description and delay badge and tells other views the command changed.
        /// </summary>
        public override void formUpdateHandler()
        {
            base.formUpdateHandler();
            Type commandDataType = commandData.GetType();
            Dictionary<string, object> commandDataData = getValuesForType(commandDataType);
            applyToGameData(commandDataData, commandData);
            // The class is looked up again from the stored command name, this time through the
            // fully qualified name rather than the pool format used in init.
            Type commandClassType = Type.GetType(scriptController.getFullyQualifiedCommandName(this.commandName));
            if (commandClassType != null)
            {
                applyToCommand(commandClassType, getValuesForType(commandClassType), commandDataData);
            }
            updateDescription(commandClassType, commandData);
            updateDelay(commandData);

            EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController, commandData, true);
        }

        public void removeSelf()
        {
            // The list controller drops this command's Output from the event, may remove the
            // command from the script, and destroys this GameObject.
            commandListController.removeCommand(this);
        }

        /// <summary>
        /// The delay is read from the CommandData form's values. Text that does not parse, such
        /// as "abc", resets the delay to 0.
        /// </summary>
        private void applyToCommand(Type commandClassType, Dictionary<string, object> data, Dictionary<string, object> commandDataData)
        {
            // Parameters are rebuilt from the command class form. The delay comes from the
            // CommandData form because delay is a CommandData field, not a command parameter.
            this.commandData.parameterData = createParameters(commandClassType, data);
            float newWaitTime;
            if(float.TryParse((string) commandDataData["delay"], out newWaitTime))
            {
                commandData.delay = newWaitTime;
            }
            else
            {
                commandData.delay = 0;
            }
        }

    }
}
