using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.Starmap;
using JALNERO.Data;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>
    /// Brings an item group into the mission, through sourceWormhole when spawnMethod is Wormhole.
    /// </summary>
    public class SpawnItemGroup : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName("Item group")]
        public ItemGroupData itemGroup;

        [ExposeInEditor, MapsToParameter, EditorFieldName("Spawn method")]
        public CommandSpawnMethod spawnMethod;

        /// <summary>
        /// The linked system whose wormhole the group comes through; the validator requires it
        /// while spawnMethod is Wormhole.
        /// </summary>
        [ExposeInEditor, MapsToParameter]
        [EditorShowIf("spawnMethod", "Wormhole", ShowIfOperation.Equals, false, false)]
        public StarSystem sourceWormhole;
    }
}
