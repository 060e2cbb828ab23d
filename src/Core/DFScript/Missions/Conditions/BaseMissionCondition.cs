namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>
    /// Base of the conditions a mission's objectives and triggers can use.
    /// </summary>
    public abstract class BaseMissionCondition
    {
    }
}
