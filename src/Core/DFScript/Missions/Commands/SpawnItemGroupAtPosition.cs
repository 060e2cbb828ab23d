using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using JALNERO.Data;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>
    /// Places an item group at position, turned by rotation (Euler degrees); the map editor shows
    /// and moves it.
    /// </summary>
    [EditorFunction("Select spawn", "selectSpawn")]
    public class SpawnItemGroupAtPosition : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName("Item group")]
        public ItemGroupData itemGroup;

        [ExposeInEditor, MapsToParameter, EditorFieldName("Position")]
        public Vector3 position;

        [ExposeInEditor, MapsToParameter]
        public Vector3 rotation;
    }
}
