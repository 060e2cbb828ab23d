// Part of the engine stand-in: Defective.JSON's JSONObject, handing parsing and writing to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Defective.JSON
{
    /// <summary>A parsed JSON value: an object, array, string, number, bool or null.</summary>
    public class JSONObject
    {
        private static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly JsonNode node;
        private List<JSONObject> items;

        public JSONObject(string json) : this(JsonNode.Parse(json)) { }

        private JSONObject(JsonNode node) { this.node = node; }

        /// <summary>The elements of an array, or the values of an object in order; null for other values.</summary>
        public List<JSONObject> list
        {
            get
            {
                if (items == null && node is JsonArray array) items = array.Select(n => new JSONObject(n)).ToList();
                if (items == null && node is JsonObject obj) items = obj.Select(p => new JSONObject(p.Value)).ToList();
                return items;
            }
        }

        /// <summary>The field's value, or null when this is not an object or has no such field.</summary>
        public JSONObject GetField(string name)
        {
            return node is JsonObject obj && obj.TryGetPropertyValue(name, out JsonNode value) ? new JSONObject(value) : null;
        }

        /// <summary>Compact JSON text.</summary>
        public override string ToString() { return node == null ? "null" : node.ToJsonString(writeOptions); }
    }
}
