// Stand-in for the game's 3D tactical scene: the space is a blank object.
using JALNERO.Data.Pages.Space;
using UnityEngine;

namespace JALNERO.Core.Tactical
{
    public class TacticalSceneService : Service<TacticalSceneService>
    {
        /// <summary>The scene's one space; a new one replaces it.</summary>
        public GameObject space;

        public GameObject createSpace(SpaceData spaceData)
        {
            if (space != null)
            {
                Object.DestroyImmediate(space);
            }
            space = new GameObject(spaceData != null ? spaceData.prefabName : "Space");
            return space;
        }
    }
}
