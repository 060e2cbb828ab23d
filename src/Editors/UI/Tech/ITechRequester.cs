/*
 * Callback that receives a list of TechFactionData; CampaignDataEditorController stores it as the
 * campaign's starting tech.
 */
using System.Collections.Generic;
using JALNERO.Data;
using JALNERO.Data.GameState.StateData;

namespace JALNERO.Editors.UI.Tech {
	public interface ITechRequester
	{
		void recieveTechData(List<TechFactionData> techFactionData);
	}
}
