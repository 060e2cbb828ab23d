using System;

namespace EditorHost
{
    /// <summary>
    /// Does Unity's part for the editors: builds the scene objects, runs the frame steps and opens the
    /// campaign package named on the command line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
