/*
 * Checks mission item groups for the mission editor and returns ValidationError lists instead of
 * throwing. validate runs the per-group checks on one group and joins their results, while
 * validateGroup judges the list as a whole. MissionValidator calls validate on each group and then
 * calls validateGroup once. Each check builds its own list, so an empty list means that check
 * passed.
 */
using JALNERO.Data;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;

namespace JALNERO.Editors.Mission.Validation
{
    public class ItemGroupValidator
    {
        /// <summary>
        /// The emptiness check runs before the name check, so a group with no items and a blank
        /// name yields two errors in that order.
        /// </summary>
        public List<ValidationError> validate(ItemGroupData missionItemGroup)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            errorList.AddRange(itemGroupIsNotEmptyCheck(missionItemGroup));
            errorList.AddRange(itemGroupHasNameCheck(missionItemGroup));

            return errorList;
        }

        public List<ValidationError> itemGroupIsNotEmptyCheck(ItemGroupData missionItemGroup)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // A null group or null items list throws here rather than being reported;
            // MissionValidator catches that as one uncategorised item-group error.
            if (missionItemGroup.items.Count == 0)
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, missionItemGroup, "Item group does not contain any items.", false));
            }

            return errorList;
        }

        public List<ValidationError> itemGroupHasNameCheck(ItemGroupData missionItemGroup)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Trimming first means a name made only of spaces counts as missing.
            if (missionItemGroup.displayName.Trim() == "")
            {
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, missionItemGroup, "Item group does not have a display name.", false));
            }

            return errorList;
        }


        public List<ValidationError> validateGroup(List<ItemGroupData> itemGroups)
        {
            List<ValidationError> errorList = new List<ValidationError>();

            errorList.AddRange(itemGroupAtLeastOneExistsCheck( itemGroups ));

            return errorList;
        }

        private List<ValidationError> itemGroupAtLeastOneExistsCheck( List<ItemGroupData> itemGroups )
        {
            List<ValidationError> errorList = new List<ValidationError>();

            if (itemGroups.Count == 0)
            {
                // The error has no source object because it concerns the list as a whole, not any
                // one group.
                errorList.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, null, "No item groups have been created. There should be least one item group.", false));
            }

            return errorList;
        }
    }
}
