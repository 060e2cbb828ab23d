namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>
    /// Met once, when the campaign starts.
    /// </summary>
    public class CampaignStartCondition : BaseCampaignCondition
    {
    }
}
