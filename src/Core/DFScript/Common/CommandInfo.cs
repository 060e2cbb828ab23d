using System;
using System.Reflection;
using JALNERO.Core.Attributes;
using UnityEngine;
using static JALNERO.Data.DFScript.DFScriptController;

namespace JALNERO.Core.DFScript.Common
{
    /// <summary>
    /// Reads command classes for the editors.
    /// </summary>
    public class CommandInfo
    {
        /// <summary>
        /// Gives every MapsToParameter field of the command's class that commandData has no value
        /// for the class's default, as parameter text. commandPool is the format of the
        /// assembly-qualified class name, {0} being the command name.
        /// </summary>
        public static void fillUnspecifiedFields(CommandData commandData, string commandPool)
        {
            Type commandType = Type.GetType(String.Format(commandPool, commandData.command));
            object defaults = Activator.CreateInstance(commandType);

            foreach (FieldInfo fieldInfo in commandType.GetFields())
            {
                if (fieldInfo.IsDefined(typeof(MapsToParameterAttribute), true) && commandData.parameterData.getValue(fieldInfo.Name) == null)
                {
                    commandData.parameterData.setValue(fieldInfo.Name, toParameterString(fieldInfo.GetValue(defaults)));
                }
            }
        }

        /// <summary>
        /// Same text as the editor forms write: enum names, "True"/"False", "x,y,z"; no object is "".
        /// </summary>
        private static string toParameterString(object value)
        {
            if (value == null)
            {
                return "";
            }

            if (value is Vector3 vector)
            {
                return vector.x + "," + vector.y + "," + vector.z;
            }

            return value.ToString();
        }
    }
}
