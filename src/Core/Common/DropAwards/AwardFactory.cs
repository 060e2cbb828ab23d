namespace JALNERO.Core.Common.DropAwards
{
    /// <summary>
    /// Kinds of award a mission can give.
    /// </summary>
    public class AwardFactory
    {
        public enum AwardType
        {
            Random,
            Turret,
            Ship,
            Module,
            Resource,
            Research,
            Protomatter,
            SpecificShip
        }
    }
}
