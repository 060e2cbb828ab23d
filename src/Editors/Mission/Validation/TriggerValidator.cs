/*
 * Gives trigger validation the same shape as the other mission validators, with validate checking
 * one trigger and validateGroup checking the whole list. As written, both return a new empty list
 * for any input, so these methods add no errors for any trigger.
 */
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class TriggerValidator
    {
        public List<ValidationError> validate(DFScriptController.TriggerData trigger)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            return errorList;
        }

        List<ValidationError> triggerNameExistCheck(DFScriptController.TriggerData trigger)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            if (trigger.displayName.Trim().Length == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, trigger, "Trigger is missing a display name. This isn't displayed in the game, but recommended for your reference.", false));

            return errorList;
        }

        public List<ValidationError> validateGroup(List<DFScriptController.TriggerData> triggers)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            return errorList;
        }
    }
}
