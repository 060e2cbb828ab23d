namespace JALNERO.Core.DFScript.Common
{
    /// <summary>
    /// Base of the command classes. A command class sits in its script's command pool namespace
    /// and describes, through its attributed fields, the parameters a CommandData holds.
    /// </summary>
    public abstract class BaseCommand
    {
    }
}
