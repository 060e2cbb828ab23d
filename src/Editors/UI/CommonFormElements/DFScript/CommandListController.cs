/*
 * Shows and edits the commands that one event of a GameData runs. The event is a field of the
 * GameData, found by name through reflection. It holds Output entries whose targetRefName points
 * to a CommandData in the script's commands. init builds one CommandEditorController per entry,
 * and adding or removing a command updates the Output list, the script's commands and the editors
 * together. Each data change is then reported through EditorEvents.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class CommandListController : MonoBehaviour, ICommandListController
    {
        private String eventName;
        public CommandEditorController commandEditorTemplate;
        public Text eventTitle;
        public Dropdown addCommandDropDown;
        /// <summary>
        /// This list parallels the dropdown options: index i holds the command type name shown at
        /// option i, so the dropdown's value selects from it.
        /// </summary>
        public List<string> addCommandDropDownOptionValue;
        public GameObject addCommandButtonContainer;
        public List<CommandEditorController> commandEditors = new List<CommandEditorController>();
        private DFScriptController scriptController;
        private GameData missionActuator;
        public State state;

        // Use this for initialization
        void Start()
        {
            // Start reads scriptController, so init must run before this component's first frame
            // or the pool lookup has no script.
            commandEditorTemplate.gameObject.SetActive(false);

            List<Type> commandTypes = DFScriptHelper.getCommandTypesForPool(scriptController.getCommandPoolNamespace());
            List<string> commandNames = new List<string>();

            foreach (Type type in commandTypes)
            {
                commandNames.Add(type.Name);
                addCommandDropDownOptionValue.Add(type.Name);
            }
            
            addCommandDropDown.AddOptions(commandNames);
        }

        public void init(GameData missionActuator, String eventName, DFScriptController scriptController, State state, DFScriptController.CommandData preOpen = null)
        {
            commandEditors.Clear();
            this.missionActuator = missionActuator;
            this.eventName = eventName;
            this.eventTitle.text = eventName;
            this.scriptController = scriptController;
            this.state = state;
            // eventName must be a field of the GameData's type that holds a List of Output.
            // Otherwise GetField returns null and the lookup fails.
            List<DFScriptController.Output> commands = (List<DFScriptController.Output>) missionActuator.GetType().GetField(eventName).GetValue(missionActuator);

            for (int i = 0; i < commands.Count; i++)
            {
                // Each Output is resolved to its CommandData by targetRefName. Only the editor
                // whose command's refName matches preOpen gets open = true.
                addCommandEditor(scriptController.GetCommand(commands[i].targetRefName), preOpen != null && preOpen.refName == commands[i].targetRefName);
            }
        }

        public void addCommandButtonClick()
        {
            DFScriptController.CommandData data = new DFScriptController.CommandData();
            data.command = addCommandDropDownOptionValue[addCommandDropDown.value];
            CommandInfo.fillUnspecifiedFields(data, scriptController.getCommandPool());
            // The data is added before the editor is built, so the new Output and command already
            // exist when the script change is fired.
            addCommandToData(data);
            addCommandEditor(data);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController);
        }

        public void addCommandEditor(DFScriptController.CommandData mcd, bool open = false)
        {
            GameObject editor = UIController.createFromTemplate(commandEditorTemplate.gameObject);
            CommandEditorController cec = editor.GetComponent<CommandEditorController>();
            cec.init(this, scriptController, mcd, state);
            // With open = false, toggleExpand(true) is scheduled 0.05 seconds later. With open =
            // true, the editor is left as init created it.
            if (!open)
            {
                LeanTween.delayedCall(0.05f, () => cec.toggleExpand(true));    
            }
            
            commandEditors.Add(cec);
            
            // Moving the add-button container to the last sibling keeps it after the new editor in
            // the hierarchy.
            addCommandButtonContainer.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Removes the event's Output that targets this command (the last one, if several match),
        /// then the command itself from the script unless another event still targets it, then
        /// the editor.
        /// </summary>
        public void removeCommand(CommandEditorController cec)
        {
            FieldInfo f = missionActuator.GetType().GetField(eventName);
            List<DFScriptController.Output> commands = (List<DFScriptController.Output>) f.GetValue(missionActuator);
            DFScriptController.Output outputToRemove = null;
            for (int i = 0; i < commands.Count; i++)
            {
                if (commands[i].targetRefName == cec.commandData.refName)
                {
                    outputToRemove = commands[i];
                }
            }

            if (outputToRemove != null)
            {
                ((List<DFScriptController.Output>) f.GetValue(missionActuator)).Remove(outputToRemove);
            }
            
            string refName = cec.commandData.refName;
            // One CommandData can be targeted by several actuators. It stays in
            // scriptController.commands while any objective, trigger or, for MissionData, mission
            // timer still reports having it.
            if (!scriptController.objectives.Exists(o => o.hasCommand(refName)) && !scriptController.triggers.Exists(t => t.hasCommand(refName))
                && !(scriptController is MissionData md && md.missionTimers.Exists(t => t.hasCommand(refName))))
            {
                scriptController.commands.Remove(cec.commandData);
            }
            commandEditors.Remove(cec);
            Destroy(cec.gameObject);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController);
        }

        public void addCommandToData(DFScriptController.CommandData mcd)
        {
            scriptController.commands.Add(mcd);
            var outputs = (List<DFScriptController.Output>) missionActuator.GetType().GetField(eventName).GetValue(missionActuator);
            // Each new command is wired to the event through an Output whose targetInputName is
            // "execute".
            outputs.Add(new DFScriptController.Output{targetRefName = mcd.refName, targetInputName = "execute"});
        }
    }
}
