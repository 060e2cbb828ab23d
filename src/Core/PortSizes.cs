namespace JALNERO.Core
{
    /// <summary>
    /// Turret port sizes, ordered by size: a port takes its own size and every smaller one.
    /// BodyMounted turrets never go in a normal port.
    /// </summary>
    public enum PortSizes
    {
        BodyMounted,
        Small,
        Medium,
        Large,
        Huge
    }
}
