/*
 * Keeps one TimerEditorController per mission timer and finds timers by command. init rebuilds the
 * editors from missionData.missionTimers, passing the mission itself as each editor's script
 * controller. Adding creates a timer record and its editor. removeActuator, called by an editor's
 * removeSelf, drops the editor and its record. getEditorForCommand lets other views check for, or
 * open, the timer that owns a given command.
 */
using System.Collections.Generic;
using JALNERO.UI;
using UnityEngine;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission
{
    public class TimersListController : MonoBehaviour, IActuatorListController
    {
        public TimerEditorController timerEditorTemplate;
        public GameObject addTimerButtonContainer;
        public List<TimerEditorController> timerEditors;
        public MissionData missionData;
        public State state;

        void Start()
        {
            timerEditorTemplate.gameObject.SetActive(false);

            // fix for scroll rects not generating mesh... 
            ScrollRect[] scrollRects = gameObject.GetComponentsInChildren<ScrollRect>();
            foreach (ScrollRect rect in scrollRects)
            {
                rect.viewport.gameObject.SetActive(false);
                rect.viewport.gameObject.SetActive(true);
            }
        }
        
        public void init(MissionData missionData, State state)
        {
            // A null list is created before removeAllEditors reads it.
            if (timerEditors == null)
            {
                timerEditors = new List<TimerEditorController>();
            }
            this.missionData = missionData;
            this.state = state;

            removeAllEditors();

            for (int i = 0; i < missionData.missionTimers.Count; i++)
            {
                addTimerEditor(missionData.missionTimers[i]);
            }
        }

        public void addTimerButtonClick()
        {
            MissionData.MissionTimerData mt = new MissionData.MissionTimerData();
            missionData.missionTimers.Add(mt);
            addTimerEditor(mt);
        }

        private void addTimerEditor(MissionData.MissionTimerData mt)
        {
            TimerEditorController e = UIController.createFromTemplate(timerEditorTemplate.gameObject).GetComponent<TimerEditorController>();
            // The mission is passed where a script controller is expected.
            e.init(this, mt, missionData, state);
            timerEditors.Add(e);
            
            addTimerButtonContainer.transform.SetAsLastSibling();
        }

        public void removeActuator(BaseEditor tec)
        {
            // The cast throws for any editor that is not a TimerEditorController.
            removeEditor((TimerEditorController)tec);
            missionData.missionTimers.Remove(((TimerEditorController)tec).missionTimerData);
        }

        public void removeEditor(TimerEditorController tec)
        {
            // Removes only the editor, not the timer record; init relies on this when it clears
            // editors before rebuilding.
            timerEditors.Remove(tec);
            Destroy(tec.gameObject);
        }

        public void removeAllEditors()
        {
            // Iterates over a copy because removeEditor takes entries out of timerEditors; looping
            // over the live list would skip items.
            var timersTemp = new List<TimerEditorController>(timerEditors);
            for (int i = 0; i < timersTemp.Count; i++)
            {
                removeEditor(timersTemp[i]);
            }
        }

        TimerEditorController getEditorForCommand(DFScriptController.CommandData commandData)
        {
            for (int i = 0; i < timerEditors.Count; i++)
            {
                // The first editor whose timer holds a command with this refName is returned; null
                // is returned when none does.
                if (timerEditors[i].missionTimerData.hasCommand(commandData.refName))
                {
                    return timerEditors[i];
                }
            }

            return null;
        }

        public bool containsCommand(DFScriptController.CommandData commandData)
        {
            return getEditorForCommand(commandData) != null ? true : false;
        }

        public void openEventEditor(DFScriptController.CommandData commandData)
        {
            var editor = getEditorForCommand(commandData);
            // Does nothing when no timer holds the command; otherwise opens that timer's events
            // with the command preselected.
            if(editor != null) editor.editEventsButtonClick(commandData);
        }
    }
}
