/*
 * Checks mission timers for the editor: validate reports a timer whose display name is blank, and
 * validateGroup returns a new empty list for any input.
 */
using JALNERO.Data;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class TimerValidator
    {
        public List<ValidationError> validate(MissionData.MissionTimerData timer)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            errorList.AddRange(timerNameExistCheck(timer));

            return errorList;
        }

        List<ValidationError> timerNameExistCheck(MissionData.MissionTimerData timer)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Trimming makes a whitespace-only name count as missing; the error uses the
            // MissingInfo code and points at the timer itself.
            if (timer.displayName.Trim().Length == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, timer, "Timer is missing a display name.", false));

            return errorList;
        }

        public List<ValidationError> validateGroup(List<MissionData.MissionTimerData> timers)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            return errorList;
        }
    }
}
