using JALNERO.Core.DFScript.Missions.Commands;

namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>
    /// Runs a mission's commands through its parser.
    /// </summary>
    public class CommandScheduler
    {
        public CommandParser commandParser;

        public CommandScheduler(Mission mission)
        {
            commandParser = new CommandParser(mission);
        }
    }
}
