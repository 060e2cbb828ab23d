/*
 * Reflection helpers that list the types, in assemblies whose names start with "DFCore", deriving
 * directly from a given base class. Their results fill the add-condition and add-command
 * dropdowns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.DFScript.Common;
using JALNERO.Data.DFScript;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    /// <summary>
    /// Finds actuator types by reflection. Only assemblies whose name starts with "DFCore" are
    /// scanned.
    /// </summary>
    public class DFScriptHelper
    {
        public static List<Type> getActuatorTypesForBase(Type baseType, DFScriptController scriptController = null)
        {
            List<Type> conditionsList = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => x.GetName().Name.StartsWith("DFCore")).ToList())
            {
                foreach (var type in assembly.GetTypes())
                {
                    // Only direct subclasses match. A type deriving from baseType through an
                    // intermediate class is not listed.
                    if (type.BaseType == baseType)
                    {
                        // The availability check uses the name before its last "Condition", so
                        // "KillShipsCondition" is checked as "KillShips". Without a
                        // scriptController, every direct subclass is kept.
                        if (scriptController == null || scriptController.isConditionAvailable(type.Name.Substring(0, type.Name.LastIndexOf("Condition"))))
                        {
                            conditionsList.Add(type);    
                        }                        
                    }
                }
            }

            return conditionsList;
        }

        public static List<Type> getCommandTypesForPool(string commandPool)
        {
            List<Type> commandsList = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => x.GetName().Name.StartsWith("DFCore")).ToList())
            {
                // The namespace must equal the pool exactly, using ordinal comparison, so types in
                // nested namespaces are excluded.
                foreach (var type in assembly.GetTypes().Where(t => String.Equals(t.Namespace, commandPool, StringComparison.Ordinal)).ToArray())
                {
                    if (type.BaseType == typeof(BaseCommand))
                    {
                        commandsList.Add(type);    
                    }
                }
            }

            return commandsList;
        }
    }
}
