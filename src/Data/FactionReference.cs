namespace JALNERO.Data
{
    /// <summary>
    /// Names a faction by id.
    /// </summary>
    public class FactionReference
    {
        public int factionId;
    }
}
