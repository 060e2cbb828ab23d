namespace JALNERO.Core.DFScript.Common.ProxyTypes
{
    /// <summary>
    /// Field type standing for any star system of the map (a StarSystem field offers only the
    /// systems linked to the mission's own). The parameter holds the system's refName.
    /// </summary>
    public class StarSystemAny
    {
    }
}
