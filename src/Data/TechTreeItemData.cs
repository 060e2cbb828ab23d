using System.Collections.Generic;
using JALNERO.Core.Attributes;

namespace JALNERO.Data
{
    /// <summary>
    /// One tech on a tree level, or a blank spacer; parentItems holds the parents' tech prefab
    /// names.
    /// </summary>
    public class TechTreeItemData : GameData
    {
        [ExposeInEditor]
        public GameDataTechUnlockReference techReference = new GameDataTechUnlockReference();
        [ExposeInEditor]
        public int treeLevel;
        [ExposeInEditor]
        public bool isSpacer;
        public List<string> parentItems = new List<string>();
    }
}
