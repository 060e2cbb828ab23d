using System;
using System.Collections.Generic;
using System.Reflection;
using JALNERO.Core.Attributes;

namespace JALNERO.Data.DFScript
{
    /// <summary>
    /// A script: objectives and triggers whose events run commands through Outputs, plus the item
    /// groups the commands use. Commands and conditions are classes found by name in the DFCore
    /// assembly, in the namespaces each kind of script names.
    /// </summary>
    public abstract class DFScriptController : GameData
    {
        public List<ObjectiveData> objectives = new List<ObjectiveData>();
        public List<TriggerData> triggers = new List<TriggerData>();
        public List<ItemGroupData> itemGroups = new List<ItemGroupData>();
        public List<CommandData> commands = new List<CommandData>();

        private CampaignPackage campaignPackage;

        /// <summary>Namespace of this script's command classes.</summary>
        public abstract string getCommandPoolNamespace();

        /// <summary>Namespace of this script's condition classes.</summary>
        protected abstract string getConditionNamespace();

        /// <summary>Conditions that can only start active.</summary>
        public abstract bool isConditionAlwaysActiveAtStart(string conditionType);

        public CampaignPackage getCampaignPackage()
        {
            return campaignPackage;
        }

        public void setCampaignPackage(CampaignPackage campaignPackage)
        {
            this.campaignPackage = campaignPackage;
        }

        /// <summary>Assembly-qualified name format; {0} is the command class name.</summary>
        public string getCommandPool()
        {
            return getCommandPoolNamespace() + ".{0}, DFCore";
        }

        public string getFullyQualifiedCommandName(string command)
        {
            return String.Format(getCommandPool(), command);
        }

        /// <summary>conditionType is the class name without its "Condition" suffix.</summary>
        public string getFullyQualifiedConditionName(string conditionType)
        {
            return getConditionNamespace() + "." + conditionType + "Condition, DFCore";
        }

        public bool isConditionAvailable(string conditionType)
        {
            return Type.GetType(getFullyQualifiedConditionName(conditionType)) != null;
        }

        /// <summary>Member names left off the condition's form and event list.</summary>
        public List<string> getConditionFieldsToHide(string conditionType)
        {
            return new List<string>();
        }

        /// <summary>Member names left off the command's form.</summary>
        public List<string> getCommandFieldsToHide(string command)
        {
            return new List<string>();
        }

        /// <summary>The command with this refName, or null.</summary>
        public CommandData GetCommand(string refName)
        {
            return commands.Find(c => c.refName == refName);
        }

        public List<CommandData> getAllCommands()
        {
            return commands;
        }

        /// <summary>
        /// Base of the script items that are edited in a form. A new item gets a unique refName.
        /// </summary>
        public class DFScriptItemBase : GameData
        {
            public DFScriptItemBase()
            {
                refName = Guid.NewGuid().ToString("N");
            }

            /// <summary>True if any event Output of this item targets the command.</summary>
            public bool hasCommand(string refName)
            {
                foreach (FieldInfo field in GetType().GetFields())
                {
                    if (field.GetValue(this) is List<Output> outputs && outputs.Exists(o => o.targetRefName == refName))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public interface IHasParameters
        {
            ParameterData getParameterData();
        }

        /// <summary>String values by key; the settings of a command or condition class.</summary>
        public class ParameterData
        {
            public List<KVPData> parameters = new List<KVPData>();

            /// <summary>The value for key, or null when there is none.</summary>
            public string getValue(string key)
            {
                KVPData kvp = parameters.Find(p => p.key == key);
                return kvp == null ? null : kvp.value;
            }

            public void setValue(string key, string value)
            {
                KVPData kvp = parameters.Find(p => p.key == key);
                if (kvp == null)
                {
                    parameters.Add(new KVPData { key = key, value = value });
                }
                else
                {
                    kvp.value = value;
                }
            }

            public bool IsNullOrEmpty(string key)
            {
                return String.IsNullOrEmpty(getValue(key));
            }
        }

        public class KVPData
        {
            public string key;
            public string value;
        }

        /// <summary>An event's link to a command input.</summary>
        public class Output
        {
            public string targetRefName = "";
            public string targetInputName = "";
        }

        /// <summary>Field type of an input port.</summary>
        public class Input
        {
        }

        /// <summary>
        /// An item ruled by a condition class; conditionType is the class name without
        /// "Condition", its settings live in parameterData.
        /// </summary>
        public class ConditionData : DFScriptItemBase, IHasParameters
        {
            public string conditionType = "";
            [ExposeInEditor]
            public bool activeAtStart = false;
            public ParameterData parameterData = new ParameterData();
            public List<string> itemGroups = new List<string>();

            public ParameterData getParameterData()
            {
                return parameterData;
            }
        }

        public class ObjectiveData : ConditionData
        {
            [EditorEventList]
            public List<Output> onActivate = new List<Output>();
            [EditorEventList]
            public List<Output> onComplete = new List<Output>();
        }

        public class TriggerData : ConditionData
        {
            [EditorEventList]
            public List<Output> onActivate = new List<Output>();
        }

        /// <summary>
        /// One run of a command class (named by command) with its settings in parameterData,
        /// after delay seconds.
        /// </summary>
        public class CommandData : DFScriptItemBase, IHasParameters
        {
            public string command = "";
            [ExposeInEditor]
            public float delay = 0;
            public ParameterData parameterData = new ParameterData();

            public ParameterData getParameterData()
            {
                return parameterData;
            }
        }
    }
}
