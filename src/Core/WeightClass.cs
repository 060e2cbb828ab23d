namespace JALNERO.Core
{
    /// <summary>
    /// Size class of a ship hull.
    /// </summary>
    public enum WeightClass
    {
        Fighter,
        Small,
        Medium,
        Large,
        Capital,
        Battlegroup
    }
}
