using Defective.JSON;

namespace JALNERO.Data
{
    /// <summary>
    /// Data that is written to and read from JSON files.
    /// </summary>
    public interface IJSON
    {
        JSONObject getJSONObject(bool bare);
        void parse(JSONObject json);
    }
}
