using System.Collections.Generic;
using JALNERO.Core.Starmap;

namespace JALNERO.UI.Common.Starmap
{
    /// <summary>
    /// A panel that a starmap reports clicked star systems to.
    /// </summary>
    public interface IHubDataDisplayer
    {
        void selectStarSystem(StarSystem starSystem, bool isChangedSelection = false);
        void registerChange();
        List<StarFleet> getSelectedFleets();
    }
}
