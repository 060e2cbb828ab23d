// Stand-in for the game's device input: there is no input, so nothing is ever pressed.
namespace JALNERO.Core.GBInput
{
    public static class GBInputManager
    {
        /// <summary>True while the pointer is over the user interface.</summary>
        public static bool isOverGUI = false;

        /// <summary>True in the frame the named button is released.</summary>
        public static bool getUp(string buttonName)
        {
            return false;
        }
    }
}
