/*
 * Checks mission objectives for the editor. validate runs the single-objective check, which tests
 * that the display name is not blank. validateGroup returns a new empty list for any input, so a
 * list of objectives adds no group errors.
 */
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class ObjectiveValidator
    {
        public List<ValidationError> validate(DFScriptController.ObjectiveData objective)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            errorList.AddRange(objectiveNameExistCheck(objective));

            return errorList;
        }

        List<ValidationError> objectiveNameExistCheck(DFScriptController.ObjectiveData objective)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Trimming first treats a name of only whitespace as missing; a null name throws, and
            // MissionValidator catches that.
            if (objective.displayName.Trim().Length == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, objective, "Objective is missing a display name.", false));

            return errorList;
        }

        public List<ValidationError> validateGroup(List<DFScriptController.ObjectiveData> objectives)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            return errorList;
        }
    }
}
