/*
 * Converts game data to JSON and back by reflection over public writable instance fields. Writing
 * walks values recursively into System.Text.Json nodes and hands the text to a JSONObject. Reading
 * parses that text again and fills the fields of an existing instance, building nested lists,
 * arrays, dictionaries and plain objects through their parameterless constructors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Defective.JSON;
using JALNERO.Core.Attributes;

namespace JALNERO.Data
{
    /// <summary>
    /// Base of all game data. Public instance fields are written to and read from JSON by
    /// reflection; a file holds {"TypeName":[{...}, ...]}.
    /// </summary>
    public class GameData : IJSON
    {
        /// <summary>
        /// CampaignPackage picks mission files with the pattern made from this, *.json.
        /// </summary>
        public static string extension = "json";

        /// <summary>Every tech unlock item by prefab name.</summary>
        public static Dictionary<string, IGameDataTechUnlock> globalTechList = new Dictionary<string, IGameDataTechUnlock>();

        public string refName = "";
        [ExposeInEditor]
        public string displayName = "";

        /// <summary>
        /// bare: the fields as one object; otherwise that object wrapped as {"TypeName":[{...}]}.
        /// </summary>
        public JSONObject getJSONObject(bool bare)
        {
            JsonNode node = toNode(this);
            if (!bare)
            {
                // For a MissionData this gives {"MissionData":[{...}]}, the layout load reads
                // back.
                node = new JsonObject { [GetType().Name] = new JsonArray(node) };
            }
            // Goes through text because callers work with the Defective.JSON JSONObject, not a
            // System.Text.Json node.
            return new JSONObject(node.ToJsonString());
        }

        /// <summary>
        /// Reads one entry (a bare object) into this instance. Fields absent or null in the JSON
        /// keep their current values.
        /// </summary>
        public void parse(JSONObject json)
        {
            readFields(JsonNode.Parse(json.ToString()) as JsonObject, this);
        }

        /// <summary>
        /// The entries listed under typeof(T).Name in the file; empty if there are none.
        /// </summary>
        public static List<JSONObject> load<T>(FileInfo file)
        {
            List<JSONObject> result = new List<JSONObject>();
            // A missing file throws from File.ReadAllText and malformed text throws from
            // JsonNode.Parse; a root that is not an object or lacks the type's key yields an empty
            // list.
            JsonObject root = JsonNode.Parse(File.ReadAllText(file.FullName)) as JsonObject;
            if (root != null && root[typeof(T).Name] is JsonArray entries)
            {
                foreach (JsonNode entry in entries)
                {
                    result.Add(new JSONObject(entry.ToJsonString()));
                }
            }
            return result;
        }

        private static IEnumerable<FieldInfo> dataFields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips NonSerialized and readonly fields; Unity object references and delegates
                // are never written or read.
                if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    yield return field;
                }
            }
        }

        private static JsonNode toNode(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string text)
            {
                return JsonValue.Create(text);
            }
            if (value is bool flag)
            {
                return JsonValue.Create(flag);
            }
            if (value is Enum)
            {
                return JsonValue.Create(value.ToString());
            }
            // Checked before the general numeric case so a float keeps its own precision: 0.1f is
            // written as 0.1, whereas widening to double would write 0.10000000149011612.
            if (value is float single)
            {
                return JsonValue.Create(single);
            }
            if (value.GetType().IsPrimitive || value is decimal)
            {
                // Other numbers pass through double, e.g. int 5 is written as 5.
                return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            if (value is IDictionary dictionary)
            {
                JsonObject obj = new JsonObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Keys become strings through ToString, so an enum key is written by its name.
                    obj[entry.Key.ToString()] = toNode(entry.Value);
                }
                return obj;
            }
            if (value is IList list)
            {
                JsonArray array = new JsonArray();
                foreach (object item in list)
                {
                    // Null list items are kept as JSON null.
                    array.Add(toNode(item));
                }
                return array;
            }
            JsonObject fields = new JsonObject();
            foreach (FieldInfo field in dataFields(value.GetType()))
            {
                // Null fields are written as JSON null, which readFields then skips.
                fields[field.Name] = toNode(field.GetValue(value));
            }
            return fields;
        }

        private static Type elementType(Type type, int argument)
        {
            // Argument 0 is the list item or dictionary key type, 1 the dictionary value type;
            // arrays ignore it.
            return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[argument];
        }

        private static void readFields(JsonObject json, object target)
        {
            foreach (FieldInfo field in dataFields(target.GetType()))
            {
                JsonNode node = json[field.Name];
                if (node != null)
                {
                    field.SetValue(target, fromNode(node, field.FieldType));
                }
            }
        }

        private static object fromNode(JsonNode node, Type type)
        {
            if (node == null)
            {
                // Reached for null items inside arrays, lists and dictionaries: value types get
                // their default, e.g. 0 for int, references get null.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                // A non-string node is kept as its raw JSON text, e.g. the number 42 becomes "42".
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                // Takes an enum by number or by name ignoring case, so both 1 and "player" read as
                // FactionUniqueType.Player.
                return node.GetValueKind() == JsonValueKind.Number ? Enum.ToObject(type, node.GetValue<int>()) : Enum.Parse(type, node.GetValue<string>(), true);
            }
            if (type == typeof(bool))
            {
                // Accepts a boolean also written as a string such as "true".
                return node.GetValueKind() == JsonValueKind.String ? bool.Parse(node.GetValue<string>()) : node.GetValue<bool>();
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                // Numbers stored as strings parse with the invariant culture, so "2.5" is 2.5 on
                // any locale; ChangeType then rounds half to even for an int field (2.5 to 2, 3.5
                // to 4) and throws OverflowException when the value does not fit.
                double number = node.GetValueKind() == JsonValueKind.String ? double.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture) : node.GetValue<double>();
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                // Sized to the JSON array up front because arrays cannot grow.
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(fromNode(items[i], type.GetElementType()), i);
                }
                return array;
            }
            // A fresh instance replaces the field's old value, so nested objects are rebuilt from
            // constructor defaults, not merged into the previous object.
            object result = Activator.CreateInstance(type);
            if (result is IDictionary dictionary)
            {
                Type keyType = elementType(type, 0);
                foreach (KeyValuePair<string, JsonNode> entry in node.AsObject())
                {
                    // Keys come back from strings: enum names through a case-sensitive Enum.Parse,
                    // other types through ChangeType, e.g. "3" to int key 3.
                    object key = keyType.IsEnum ? Enum.Parse(keyType, entry.Key) : Convert.ChangeType(entry.Key, keyType, CultureInfo.InvariantCulture);
                    dictionary[key] = fromNode(entry.Value, elementType(type, 1));
                }
            }
            else if (result is IList list)
            {
                foreach (JsonNode item in node.AsArray())
                {
                    // Items go into the newly constructed list, so the field ends up holding only
                    // what the JSON lists.
                    list.Add(fromNode(item, elementType(type, 0)));
                }
            }
            else
            {
                // Plain objects are filled field by field with the same rules as the top level.
                readFields(node.AsObject(), result);
            }
            return result;
        }
    }
}
