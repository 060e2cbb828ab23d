namespace JALNERO.Core.Starmap
{
    /// <summary>
    /// A fleet on the star map. The editors hold none; they only pass empty lists of them.
    /// </summary>
    public class StarFleet
    {
    }
}
