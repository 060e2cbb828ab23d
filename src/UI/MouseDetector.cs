using UnityEngine;

namespace JALNERO.UI
{
    /// <summary>
    /// Marks an object that catches the mouse, such as a dropdown's click blocker.
    /// </summary>
    public class MouseDetector : MonoBehaviour
    {
    }
}
