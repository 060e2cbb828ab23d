/*
 * Fills one thumbnail for an item in a group: the ship found by the item's preset prefab name
 * supplies the sprite, and the item count is shown as text.
 */
using JALNERO.Data;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    public class ItemGroupsListItemThumbnail:MonoBehaviour
    {
        public void init(ItemGroupData.ItemData missionItemData)
        {
            ShipData sd = GameDataGlobal.find<ShipData>(missionItemData.shipPresetData.shipPrefabName);
            this.thumbnail.sprite = sd.renderedSprite;
            this.count.text = missionItemData.count.ToString();
        }

        public Image thumbnail;
        public Text count;
    }
}
