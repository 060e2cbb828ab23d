/*
 * Checks one mission script command for missing input and returns every problem found as a
 * ValidationError list rather than stopping at the first. validate always runs the required-field
 * check, and for a SpawnItemGroup command it first checks that a wormhole spawn names its source
 * wormhole. Both checks find the command's class by reflection, building the type name from the
 * command string in the Commands namespace of the DFCore assembly. An unknown command throws
 * UnknownCommandException. A member counts as a parameter only when it carries
 * MapsToParameterAttribute, and its value is read from command.parameterData by the member's name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Exceptions;
using JALNERO.Core.DFScript.Missions.Commands;
using static JALNERO.Data.DFScript.DFScriptController;
using JALNERO.Editors.UI.Common.Validation;
using UnityEngine;
using JALNERO.Core.DFScript.Missions;

namespace JALNERO.Editors.Mission.Validation
{
	public class CommandValidator
	{

		/// <summary>
		/// The wormhole error, if any, comes before the required-field errors in the returned list.
		/// </summary>
		public List<ValidationError> validate(CommandData command)
		{
			List<ValidationError> validationError = new List<ValidationError>();
			if(command.command == "SpawnItemGroup")
			{
				validationError.AddRange(wormHoleDestinationValidCheck(command));
			}

			validationError.AddRange(validateRequiredFields(command));
				
			return validationError;
		}

		/// <summary>
		/// Adds at most one MissingInfo error: when spawnMethod equals the Wormhole name and
		/// sourceWormhole is null or empty. If either name is not a mapped parameter,
		/// getParameterByName logs and returns null, and the check is skipped.
		/// </summary>
		private List<ValidationError> wormHoleDestinationValidCheck(CommandData command)
		{
			List<ValidationError> errors = new List<ValidationError>();
			string spawnMethodParamName = getParameterByName(command.command, "spawnMethod");
			if (spawnMethodParamName != null) {
				// The stored value is compared with the enum member's name as text, so the
				// parameter must hold exactly "Wormhole".
				if (command.parameterData.getValue(spawnMethodParamName) == CommandSpawnMethod.Wormhole.ToString()) {
					string sourceWormholeParamName = getParameterByName(command.command, "sourceWormhole");
					if (sourceWormholeParamName != null && command.parameterData.IsNullOrEmpty(sourceWormholeParamName))
					{
						errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, command, "Unspecified source wormhole.", false));
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Adds one MissingInfo error for each member that has both MapsToParameter and
		/// ValidationIsRequiredField, is currently shown by its show-if conditions, and has a null
		/// or empty value. All these errors carry the same message, so two empty fields give two
		/// identical entries.
		/// </summary>
		private List<ValidationError> validateRequiredFields(CommandData command)
		{
			List<ValidationError> errors = new List<ValidationError>();
			string commandType = command.command.ToString();// Example "AddItemGroup" or "Events"
			Type commandClassType = Type.GetType("JALNERO.Core.DFScript.Missions.Commands." + commandType + ", DFCore");
			if (commandClassType == null)
			{
				throw new UnknownCommandException("Unknown command: JALNERO.Core.DFScript.Missions.Commands." + commandType + ", DFCore");
			}
			// GetMembers() without binding flags returns public members only, so non-public
			// members are never checked.
			MemberInfo[] memberInfos = commandClassType.GetMembers();
			for (int i = 0; i < memberInfos.Length; i++)
			{
				object[] attributes = memberInfos[i].GetCustomAttributes(true); // get meta data / custom attribute "MapsToParameterAttribute"
				ValidationIsRequiredFieldAttribute parameterIsRequiredValueAttribute = null;
				MapsToParameterAttribute parameterIsValueAttribute = null;
				List<EditorShowIfAttribute> editorShowIfAttributes = new List<EditorShowIfAttribute>();
				// Only the first MapsToParameter and the first ValidationIsRequiredField attribute
				// are kept, while every EditorShowIf attribute is collected.
				foreach (Attribute attribute in attributes)
				{
					
					if (parameterIsValueAttribute == null)
					{
						parameterIsValueAttribute = attribute as MapsToParameterAttribute;
					}
					if (parameterIsRequiredValueAttribute == null)
					{
						parameterIsRequiredValueAttribute = attribute as ValidationIsRequiredFieldAttribute;
					}

					if (attribute is EditorShowIfAttribute)
						editorShowIfAttributes.Add(attribute as EditorShowIfAttribute);
				}
				// A required field that its show-if conditions hide is not reported.
				if(parameterIsValueAttribute != null && parameterIsRequiredValueAttribute != null && evaluateShowIfs(command, editorShowIfAttributes) &&
					command.parameterData.IsNullOrEmpty(memberInfos[i].Name))
				{
					errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, command, commandType + ": Not all fields have been filled in.", false));
				}
			}
			return errors;
		}
		/// <summary>
		/// Show-if conditions are combined with OR. No conditions means the field is shown, and any
		/// single passing doOp on its field's current value shows it. For example, if conditions
		/// exist on A and B and only B's passes, the result is true.
		/// </summary>
		private bool evaluateShowIfs(CommandData command, List<EditorShowIfAttribute> showIfAttribute)
		{
			if (showIfAttribute.Count == 0)
			{
				return true;
			}
			for (int i = 0; i < showIfAttribute.Count; i++)
			{
				if (showIfAttribute[i].doOp(command.parameterData.getValue(showIfAttribute[i].field)))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns parameterName unchanged when the command class has a public member of that
		/// exact, case-sensitive name carrying MapsToParameterAttribute. Otherwise it logs and
		/// returns null. The first member whose name matches decides the result.
		/// </summary>
		private string getParameterByName(string commandName, string parameterName)
		{
			Type commandClassType = Type.GetType("JALNERO.Core.DFScript.Missions.Commands." + commandName + ", DFCore");
			if (commandClassType == null)
			{
				throw new UnknownCommandException("Unknown command: JALNERO.Core.DFScript.Missions.Commands." + commandName + ", DFCore");
			}
			MemberInfo[] memberInfos = commandClassType.GetMembers();
			for (int i = 0; i < memberInfos.Length; i++)
			{
				if (parameterName == memberInfos[i].Name)
				{
					
					object[] attributes = memberInfos[i].GetCustomAttributes(true); // get meta data / custom attribute "MapsToParameterAttribute"
					MapsToParameterAttribute parameterIsValueAttribute = null;
					foreach (Attribute attribute in attributes)
					{
						
						if (parameterIsValueAttribute == null)
						{
							parameterIsValueAttribute = attribute as MapsToParameterAttribute;
						}
					}
					if (parameterIsValueAttribute != null)
						return memberInfos[i].Name;
					else
					{
						Debug.LogError("Could not find parameter index for MissionCommand " + commandName + " and member '" + parameterName + "'");
						return null;
					}
				}
			}
			Debug.LogError("Could not find member field for MissionCommand " + commandName + " and member '" + parameterName + "'");
			return null;
		}
	}
}
