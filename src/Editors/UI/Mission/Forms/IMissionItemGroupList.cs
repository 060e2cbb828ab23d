/*
 * Contract for a list that can remove an item group entry and raise its value-changed event.
 */
namespace JALNERO.Editors.UI.Mission.Forms {
	public interface IMissionItemGroupList
	{
		void removeMissionItemGroupFromList(ItemGroupListItem missionItemGroup);
		void fireValueChangedEvent();
	}
}
