using JALNERO.Data;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// Receives the pointer events of a drawn tech tree and tells which item is selected.
    /// </summary>
    public interface ITechTreeDataDisplayer
    {
        void techTreeItemClick(TechTreeUIItem techTreeUiItem);
        void techTreeItemRightClick(TechTreeUIItem techTreeUiItem);
        void techTreeItemMouseEnter(TechTreeUIItem techTreeUiItem);
        void techTreeItemMouseExit(TechTreeUIItem techTreeUiItem);
        TechTreeItemData getSelectedItemData();
    }
}
