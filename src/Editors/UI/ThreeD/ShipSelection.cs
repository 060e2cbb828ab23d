using UnityEngine;

namespace JALNERO.Editors.UI.ThreeD
{
    /// <summary>
    /// Picks the map object under the pointer. The pointer item is whatever the input side last
    /// put there; with picking off, there is none.
    /// </summary>
    public static class ShipSelection
    {
        public static GameObject pointerItem;
        static bool pointerItemsOn = false;

        public static void setPointerItems(bool on)
        {
            pointerItemsOn = on;
        }

        public static GameObject getPointerItem()
        {
            return pointerItemsOn ? pointerItem : null;
        }
    }
}
