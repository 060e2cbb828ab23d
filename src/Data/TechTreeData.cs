using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// A tech tree file of a campaign package: its name, order and items by level.
    /// </summary>
    public class TechTreeData : GameData
    {
        public int order;
        public List<TechTreeItemData> techTreeItems = new List<TechTreeItemData>();

        private CampaignPackage campaignPackage;

        public void setCampaignPackage(CampaignPackage campaignPackage)
        {
            this.campaignPackage = campaignPackage;
        }
    }
}
