/*
 * Callback that receives an edited fleet as ItemGroupData; CampaignDataEditorController implements
 * it.
 */
using JALNERO.Data;

namespace JALNERO.Editors.UI.Fleet {
	public interface IFleetRequester
	{
		void recieveFleetData(ItemGroupData ships);
	}
}
