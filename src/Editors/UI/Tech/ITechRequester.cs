using System.Collections.Generic;
using DF.Data;
using DF.Data.GameState.StateData;

namespace JALNERO.Editors.UI.Tech {
	/// <summary>
	/// Callback for the tech editor, which returns the chosen per-faction tech.
	/// </summary>
	public interface ITechRequester
	{
		void recieveTechData(List<TechFactionData> techFactionData);
	}
}
