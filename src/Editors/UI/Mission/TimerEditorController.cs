/*
 * Edits one mission timer through a form built from the timer's data type. init stores the owning
 * list, timer record, script controller and state, builds the form and announces the timer.
 * formUpdateHandler writes form values back into the record. editEventsButtonClick opens the
 * timer's event groups in a sub panel, and removeSelf asks the owning list to drop the timer.
 */
using UnityEngine;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.UITools;
using JALNERO.UI;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission
{
    public class TimerEditorController : BaseEditor
    {
        public Text timerNameTitle;
        public EventGroupListController eventGroupListController;
        public MissionData.MissionTimerData missionTimerData;

        IActuatorListController timersListController;
        public SlidingPanelController slidingPanelController;
        
        public void init(IActuatorListController timersList, MissionData.MissionTimerData missionTimerData, DFScriptController scriptController, JALNERO.Core.GameState.State state)
        {
            timersListController = timersList;
            this.missionTimerData = missionTimerData;
            this.scriptController = scriptController;
            this.state = state;

            timerNameTitle.text = missionTimerData.displayName;

            createFields();

            Service<EditorEvents>.GetInstance().FireMissionTimerDataChange(missionTimerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(this.scriptController, null, false);
        }

        public void createFields()
        {            
            // GetType gives the runtime type, so a record of a derived timer type gets that type's
            // form.
            var dataType = missionTimerData.GetType();

            createFormForType(dataType, missionTimerData);
            updateDescription(dataType, missionTimerData);
        }

        /// <summary>
        /// The change events fire once the form values are applied, so listeners see the new
        /// values.
        /// </summary>
        public override void formUpdateHandler()
        {
            base.formUpdateHandler();

            var dataType = missionTimerData.GetType();
            var values = getValuesForType(dataType);
            applyToGameData(values, missionTimerData);

            Service<EditorEvents>.GetInstance().FireMissionTimerDataChange(missionTimerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(this.scriptController);
            // The title is refreshed last so a renamed timer shows its new name.
            timerNameTitle.text = missionTimerData.displayName;
        }

        public void editEventsButtonClick()
        {
            // Parameterless overload that opens the events with no command preselected.
            editEventsButtonClick(null);
        }
        
        public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
        {
            // The event list is rebuilt only when it shows a different timer. Reopening the same
            // timer leaves the list as it is and only opens it, passing along the command to
            // preopen.
            if (eventGroupListController.conditionData != missionTimerData)
            {
                eventGroupListController.init(missionTimerData, scriptController, state, preopen);
            }
            else
            {
                eventGroupListController.onlyOpen(preopen);
            }

            slidingPanelController.slideToSubPanel();
        }

        public void removeSelf()
        {
            // The list controller destroys this editor's GameObject, but Unity's Destroy takes
            // effect at the end of the frame, so the events below still run. With
            // TimersListController, the timer is already out of missionTimers when they fire.
            timersListController.removeActuator(this);
            Service<EditorEvents>.GetInstance().FireMissionTimerDataChange(missionTimerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController);
        }
    }
}
