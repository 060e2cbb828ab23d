/*
 * Keeps the editor settings, the last campaign path and the last mission path, in
 * editorsettings.json under Unity's persistentDataPath. The service constructor loads them once if
 * that file exists, and save rewrites the whole file from the current values.
 */
using System.IO;
using UnityEngine;
using Defective.JSON;

using JALNERO.Sys;
using JALNERO.Data;

namespace JALNERO.Editors.Settings
{
    public class EditorSettings : global::JALNERO.Data.GameData, IJSON
    {
        public string lastCampaignPath = "";
        public string lastMissionPath = "";
    }

    public class EditorSettingsService : Service<EditorSettingsService>
    {
        public EditorSettings editorSettings;

        public EditorSettingsService() : base()
        {
            editorSettings = new EditorSettings();
            if (File.Exists(Application.persistentDataPath + "/editorsettings.json"))
            {
                string jtext = File.ReadAllText(Application.persistentDataPath + "/editorsettings.json");
                JSONObject jb = new JSONObject(jtext);
                // Only the first entry in the EditorSettings field's list is parsed. When there is
                // no file, both paths keep their empty defaults.
                editorSettings.parse(jb.GetField("EditorSettings").list[0]);
            }
        }

        public void save()
        {
            File.WriteAllText(Application.persistentDataPath + "/editorsettings.json", editorSettings.getJSONObject(false).ToString());
        }
    }
}
