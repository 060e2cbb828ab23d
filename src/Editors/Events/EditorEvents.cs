/*
 * Gathers the editors' change and drag events in one hub: code that changes data calls the
 * matching Fire method, which builds a new args object and raises the event with this hub as
 * sender. Listeners subscribe through Service<EditorEvents>.GetInstance(), as the campaign editor
 * manager does with ScriptControllerDataChange. A Fire call does nothing when no handler is
 * subscribed, because of the null-conditional Invoke. Handlers run synchronously, in subscription
 * order, before Fire returns. The hub keeps a reference to each handler until it is removed, which
 * is why the campaign editor manager unsubscribes in OnDestroy.
 */
using System;
using JALNERO.Core.Attributes;
using JALNERO.Core.Events.Args;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using UnityEngine;

namespace JALNERO.Editors.Events
{
    /// <summary>
    /// The editors' event hub: each Fire method raises its event with this as sender.
    /// </summary>
    public class EditorEvents : Service<EditorEvents>
    {
        /// <summary>
        /// The campaign editor manager listens here and marks its file dirty only when the args'
        /// scriptController is its own campaign data.
        /// </summary>
        public event EventHandler<EditorEventArgsScriptControllerData> ScriptControllerDataChange;
        public event EventHandler<EditorEventArgsCommand> CommandSelectExternal;
        public event EventHandler<EditorEventArgsCommand> CommandChangeExternal;
        public event EventHandler<EditorEventArgsObjective> EditorObjectiveDataChange;
        public event EventHandler<EditorEventArgsTrigger> EditorTriggerDataChange;
        public event EventHandler<EditorEventArgsTimer> MissionTimerDataChange;
        public event EventHandler<EditorEventArgsItemGroup> MissionItemGroupDataChange;
        public event EventHandler<EditorEventArgsStarSystem> MissionStarSystemChange;
        public event EventHandler<EditorEventArgsFaction> FactionChange;
        public event EventHandler<EditorEventArgsTechTreeItemData> EditorTechTreeItemDataChange;
        public event EventHandler<EditorEventArgsFunction> EditorFunction;
        public event EventHandler<EditorEventArgsException> EditorException;
        public event EventHandler<EditorEventArgsBaseEditor> EditorCollapseToggle;
        /// <summary>
        /// The four port events carry a port name and the refName of the port's node; only
        /// DropOnInput also carries the dropped object.
        /// </summary>
        public event EventHandler<EditorEventArgsPort> DropOnInput;
        public event EventHandler<EditorEventArgsPort> ExistingConnectionBeginDrag;
        public event EventHandler<EditorEventArgsPort> NewConnectionBeginDrag;
        public event EventHandler<EditorEventArgsPort> ConnectionDrag;
        public event EventHandler<EditorEventArgsPort> ConnectionEndDrag;

        /// <summary>
        /// commandData defaults to null when no single command is concerned and checkSpawns to
        /// true; both go into the args unchanged, so handlers must cope with a null command.
        /// </summary>
        public void FireScriptControllerDataChange(DFScriptController scriptController, DFScriptController.CommandData commandData = null, bool checkSpawns = true)
        {
            ScriptControllerDataChange?.Invoke(this, new EditorEventArgsScriptControllerData { scriptController = scriptController, commandData = commandData, checkSpawns = checkSpawns });
        }

        /// <summary>
        /// Select and change share the same args type, so handlers tell them apart only by which
        /// event they subscribed to.
        /// </summary>
        public void FireCommandSelectExternal(DFScriptController.CommandData commandData)
        {
            CommandSelectExternal?.Invoke(this, new EditorEventArgsCommand { commandData = commandData });
        }

        public void FireCommandChangeExternal(DFScriptController.CommandData commandData)
        {
            CommandChangeExternal?.Invoke(this, new EditorEventArgsCommand { commandData = commandData });
        }

        public void FireEditorObjectiveDataChange(DFScriptController.ObjectiveData objectiveData)
        {
            EditorObjectiveDataChange?.Invoke(this, new EditorEventArgsObjective { objectiveData = objectiveData });
        }

        public void FireEditorTriggerDataChange(DFScriptController.TriggerData triggerData)
        {
            // The args field is named missionTriggerData, though it receives any controller's
            // TriggerData.
            EditorTriggerDataChange?.Invoke(this, new EditorEventArgsTrigger { missionTriggerData = triggerData });
        }

        public void FireMissionTimerDataChange(MissionData.MissionTimerData missionTimerData)
        {
            MissionTimerDataChange?.Invoke(this, new EditorEventArgsTimer { missionTimerData = missionTimerData });
        }

        /// <summary>
        /// The args are sent even for a null group (a removal), so handlers can read them.
        /// </summary>
        public void FireMissionItemGroupDataChange(ItemGroupData itemGroupData)
        {
            // A null group still produces a fresh args object whose missionItemGroupData is null.
            MissionItemGroupDataChange?.Invoke(this, new EditorEventArgsItemGroup { missionItemGroupData = itemGroupData });
        }

        public void FireMissionStarSystemChange(StarSystem starSystem)
        {
            MissionStarSystemChange?.Invoke(this, new EditorEventArgsStarSystem { starSystem = starSystem });
        }

        public void FireEditorTechTreeItemDataChange(TechTreeItemData techTreeItemData)
        {
            EditorTechTreeItemDataChange?.Invoke(this, new EditorEventArgsTechTreeItemData { techTreeItemData = techTreeItemData });
        }

        public void FireEditorFunction(EditorFunctionAttribute attr, GameData targetObject)
        {
            // The attribute and its target are passed through as given; this method runs nothing
            // itself.
            EditorFunction?.Invoke(this, new EditorEventArgsFunction { attr = attr, targetObject = targetObject });
        }

        /// <summary>
        /// Reports an error to the validation lists listening (a file that cannot be read, ...).
        /// </summary>
        public void FireEditorException(string message, Exception e)
        {
            EditorException?.Invoke(this, new EditorEventArgsException { message = message, e = e });
        }

        public void FireEditorCollapseToggle(BaseEditor editor)
        {
            EditorCollapseToggle?.Invoke(this, new EditorEventArgsBaseEditor { editor = editor });
        }

        public void FireDropOnInput(string portName, string nodeRefName, GameObject droppedItem)
        {
            DropOnInput?.Invoke(this, new EditorEventArgsPort { portName = portName, nodeRefName = nodeRefName, droppedItem = droppedItem });
        }

        public void FireExistingConnectionBeginDrag(string portName, string nodeRefName)
        {
            ExistingConnectionBeginDrag?.Invoke(this, new EditorEventArgsPort { portName = portName, nodeRefName = nodeRefName });
        }

        public void FireNewConnectionBeginDrag(string portName, string nodeRefName)
        {
            NewConnectionBeginDrag?.Invoke(this, new EditorEventArgsPort { portName = portName, nodeRefName = nodeRefName });
        }

        public void FireConnectionDrag()
        {
            // No port is given, so the args' port name, node refName and dropped item stay at
            // their defaults.
            ConnectionDrag?.Invoke(this, new EditorEventArgsPort());
        }

        public void FireConnectionEndDrag(string portName, string nodeRefName)
        {
            // Carries the port and node where the drag ended, for handlers to resolve the target
            // of the connection.
            ConnectionEndDrag?.Invoke(this, new EditorEventArgsPort { portName = portName, nodeRefName = nodeRefName });
        }
    }
}
