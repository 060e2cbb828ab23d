/*
 * Checks mission rewards for the editor by choosing a check from each reward's AwardType. Turret,
 * Ship and Module rewards share the blueprint-name check, Resource rewards get the amount check,
 * and SpecificShip rewards get the ship-preset check. validateGroup returns a new empty list for
 * any input.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class RewardValidator
    {
        public List<ValidationError> validate(MissionData.MissionRewardData reward)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // The switch has no default, so any award type not listed here passes with an empty
            // list.
            switch (reward.rewardType)
            {
                case (AwardFactory.AwardType.Turret):
                errorList.AddRange(blueprintExistCheck(reward));
                break;

                case (AwardFactory.AwardType.Ship):
                errorList.AddRange(blueprintExistCheck(reward));
                break;

                case (AwardFactory.AwardType.Module):
                errorList.AddRange(blueprintExistCheck(reward));
                break;

                case (AwardFactory.AwardType.Resource):
                errorList.AddRange(resourceExistCheck(reward));
                break;

                case (AwardFactory.AwardType.SpecificShip):
                errorList.AddRange(shipExistCheck(reward));
                break;
            }

            return errorList;
        }

        List<ValidationError> blueprintExistCheck(MissionData.MissionRewardData reward)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Because of the trim, prefab names made only of whitespace count as missing.
            if (reward.rewardPrefabName.Trim().Length == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission blueprint reward is missing blueprint type.", false));

            return errorList;
        }

        List<ValidationError> resourceExistCheck(MissionData.MissionRewardData reward)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Only exactly zero is reported; any nonzero value passes this check.
            if (reward.value == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission resource reward is set to zero.", false));

            return errorList;
        }

        List<ValidationError> shipExistCheck(MissionData.MissionRewardData reward)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // The name is read through shipPresetData, so a reward whose preset is null throws
            // here, and MissionValidator records an uncategorised rewards error instead.
            if (reward.shipPresetData.shipPrefabName.Trim().Length == 0)
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission ship reward is missing ship type.", false));

            return errorList;
        }

        /// <summary>
        /// Takes the whole list for rules that span several rewards; none are checked, so the
        /// result is always empty.
        /// </summary>
        public List<ValidationError> validateGroup(List<MissionData.MissionRewardData> reward)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            return errorList;
        }
    }
}
