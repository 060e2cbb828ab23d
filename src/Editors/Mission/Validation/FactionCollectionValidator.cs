/*
 * Checks that a faction collection has exactly one active faction for each unique faction type,
 * and reports each type that breaks this rule. validate wraps the check, so any exception becomes
 * a single CRITICAL error instead of propagating.
 */
using System;
using System.Collections.Generic;
using JALNERO.Data;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation
{
	public class FactionCollectionValidator
	{
		
		public List<ValidationError> validate(FactionData factionData)
		{
			List<ValidationError> validationError = new List<ValidationError>();
			try
			{
				validationError.AddRange(validateCollectionData(factionData));
			}
			catch (Exception e)
			{
				validationError.Add(new ValidationError(ValidationError.ErrorCodes.CRITICAL, factionData, "ERROR when validating faction collection data. Exception: " + e, false));
			}
			return validationError;
		}
		private List<ValidationError> validateCollectionData(FactionData factionData)
		{
			List<ValidationError> validationError = new List<ValidationError>();
			Dictionary<FactionUniqueType, int> counter = new Dictionary<FactionUniqueType, int>();
			// Each enum value above zero gets a counter starting at 0, and values of zero or below
			// are never counted.
			foreach (int i in Enum.GetValues(typeof(FactionUniqueType)))
			{
				if (i > 0)
				{
					counter.Add((FactionUniqueType)i, 0);
				}
			}
			for (int i = 0; i < factionData.factions.Count; i++)
			{
				// Inactive factions and factions of type Unknown are ignored.
				if (factionData.factions[i].uniqueType != FactionUniqueType.Unknown && factionData.factions[i].active)
				{
					counter[factionData.factions[i].uniqueType]++;
				}
			}
			foreach (KeyValuePair<FactionUniqueType, int> countItem in counter)
			{
				// Both zero and several active factions fail. For example, two active factions of
				// one type give one error for that type, and the error has no source object.
				if (countItem.Value != 1)
				{
					validationError.Add(new ValidationError(ValidationError.ErrorCodes.SEMANTIC, null, "There must be one active faction of type '" + countItem.Key + "'." , false));
				}
			}
			return validationError;
		}
	}
}
