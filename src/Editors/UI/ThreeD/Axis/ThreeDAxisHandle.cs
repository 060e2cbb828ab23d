using UnityEngine;

namespace JALNERO.Editors.UI.ThreeD.Axis
{
    /// <summary>
    /// The move and rotate handle of the 3D map. Its position is the object's own; the rotation
    /// it shows and edits is held as Euler angles in degrees.
    /// </summary>
    public class ThreeDAxisHandle : MonoBehaviour
    {
        public Vector3 rotationReadout = Vector3.zero;
    }
}
