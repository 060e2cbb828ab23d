/*
 * Validates a whole mission for the editor by running a fixed sequence of sections (mission
 * details, objectives, item groups, triggers, timers, commands, rewards and startup) and merging
 * their errors into one list. Each section hands off to a per-type validator that checks single
 * items and, for every type but commands, then the list as a whole. Every section runs in its own
 * try/catch, so an exception in one section becomes a single Uncategorised error tied to the
 * mission and the remaining sections still run. The validators are created fresh on each call and
 * share no state.
 */
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class MissionValidator
    {
        /// <summary>
        /// Errors appear in section order. For example, a mission with no star system and no active
        /// objective or trigger gives the star-system error first and the startup error last.
        /// </summary>
        public List<ValidationError> validate(MissionData missionData)
        {
            List<ValidationError> errorList = new List<ValidationError>();
            try
            {
                errorList.AddRange(validateMissionData(missionData)); // Mission details.
            }
            catch (System.Exception ex)
            {
                // Concatenating the exception uses its ToString, so the message carries the
                // exception type, text and stack trace of the failing section.
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating mission data. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateObjectives(missionData.objectives));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Objectives. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateItemGroups(missionData.itemGroups));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Item Groups. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateTriggers(missionData.triggers));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Triggers. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateTimers(missionData.missionTimers));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Timers. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateCommands(missionData.commands));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Commands. Exception: " + ex, false));
            }

            try
            {
                errorList.AddRange(validateRewards(missionData.rewards));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating Rewards. Exception: " + ex, false));
            }

            try
            {
                // Startup needs both lists together because it passes if any objective or trigger
                // is active at start.
                errorList.AddRange(validateStartup(missionData.objectives, missionData.triggers));
            }
            catch (System.Exception ex)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Uncategorised, missionData, "ERROR when validating startup. Exception: " + ex, false));
            }

            return errorList;
        }

        public List<ValidationError> validateObjectives( List<DFScriptController.ObjectiveData> objectives )
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Each objective is checked alone first, then the full list goes to validateGroup for
            // rules that span several objectives.
            ObjectiveValidator objectiveValidator = new ObjectiveValidator();
            // A null list throws on Count, which validate reports as that section's Uncategorised
            // error.
            for (int i = 0; i < objectives.Count; i++)
                errorList.AddRange(objectiveValidator.validate( objectives[i] ));

            errorList.AddRange(objectiveValidator.validateGroup(objectives));

            return errorList;
        }

        public List<ValidationError> validateItemGroups( List<ItemGroupData> itemGroups )
        {
            List<ValidationError> errorList = new List<ValidationError>();

            ItemGroupValidator itemGroupValidator = new ItemGroupValidator();
            for (int i = 0; i < itemGroups.Count; i++)
                errorList.AddRange(itemGroupValidator.validate(itemGroups[i]));

            // This runs even when the loop did nothing, which is how a mission with zero item
            // groups gets its single at-least-one error.
            errorList.AddRange(itemGroupValidator.validateGroup(itemGroups));

            return errorList;
        }

        public List<ValidationError> validateTriggers(List<DFScriptController.TriggerData> triggers)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            TriggerValidator triggerValidator = new TriggerValidator();
            for (int i = 0; i < triggers.Count; i++)
                errorList.AddRange(triggerValidator.validate(triggers[i]));

            errorList.AddRange(triggerValidator.validateGroup(triggers));

            return errorList;
        }

        public List<ValidationError> validateTimers(List<MissionData.MissionTimerData> timers)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            TimerValidator timerValidator = new TimerValidator();
            for (int i = 0; i < timers.Count; i++)
                errorList.AddRange(timerValidator.validate(timers[i]));

            errorList.AddRange(timerValidator.validateGroup(timers));

            return errorList;
        }

        public List<ValidationError> validateCommands(List<DFScriptController.CommandData> commands)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            CommandValidator commandValidator = new CommandValidator();
            // Commands get only per-item checks; no group pass follows.
            for (int i = 0; i < commands.Count; i++)
                errorList.AddRange(commandValidator.validate(commands[i]));

            return errorList;
        }

        public List<ValidationError> validateRewards(List<MissionData.MissionRewardData> rewards)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // RewardValidator picks its checks from each reward's type, so rewards of unchecked
            // types add nothing here.
            RewardValidator rewardValidator = new RewardValidator();
            for (int i = 0; i < rewards.Count; i++)
                errorList.AddRange(rewardValidator.validate(rewards[i]));

            errorList.AddRange(rewardValidator.validateGroup(rewards));

            return errorList;
        }


        private List<ValidationError> validateMissionData( MissionData missionData )
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // The comparison does not trim, so only an exactly empty name is reported; a null star
            // system is not equal to "" under string equality and adds no error.
            if (missionData.starSystem == "")
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.MissionDataError, null, "No star system has been selected. Select a star system in MISSION DETAILS.", false));

            return errorList;
        }

        /// <summary>
        /// Scans both lists and sets the flag when any entry has activeAtStart; once set, the flag
        /// is never cleared. For example, three inactive objectives plus one active trigger leave
        /// the flag true and add no error, while two empty lists leave it false and add the error.
        /// </summary>
        private List<ValidationError> validateStartup(List<DFScriptController.ObjectiveData> objectives, List<DFScriptController.TriggerData> triggers )
        {
            List<ValidationError> errorList = new List<ValidationError>();

            bool atLeastOneObjectOrTriggerIsActive = false;

            for (int i = 0; i < objectives.Count; i++)
            {
                if (objectives[i].activeAtStart)
                    atLeastOneObjectOrTriggerIsActive = true;
            }

            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].activeAtStart)
                    atLeastOneObjectOrTriggerIsActive = true;
            }

            // Reported under the Nodes code with no source object, since no single objective or
            // trigger is at fault.
            if (atLeastOneObjectOrTriggerIsActive == false)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.Nodes, null, "No objectives/truggers are active at start. At least one objective/trigger should be active at the start of a mission.", false));

            return errorList;
        }
    }
}
