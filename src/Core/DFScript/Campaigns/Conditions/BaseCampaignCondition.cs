namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>
    /// Base of the conditions a campaign's objectives and triggers can use.
    /// </summary>
    public abstract class BaseCampaignCondition
    {
    }
}
