/*
 * Provides a modal panel for editing which tech items each faction has, over a
 * List<TechFactionData> supplied by the caller and changed in place. init fills an optional
 * faction dropdown and calls initForFaction, which builds one TechUnlockItem per tech-tree-visible
 * entry of GameData.globalTechList, sorted into ship, turret and module lists. Each item asks
 * isLocked for its state. A click either toggles the item through setLockedStatus or, in
 * single-select mode, submits that item alone. submitTech or submitTechSingle passes the result to
 * the ITechRequester and hides the panel.
 */
using JALNERO.Data;
using JALNERO.Data.GameState.StateData;
using JALNERO.UI;
using JALNERO.UI.Animation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Tech
{
    public class TechEditorController : MonoBehaviour, IModalView
    {
        private ITechRequester techRequester;
        /// <summary>
        /// Held by reference from init; initForFaction and setLockedStatus edit this list, and
        /// submitTech sends it as is.
        /// </summary>
        private List<TechFactionData> techFactionData;
        public JALNERO.Core.GameState.State state;
        private bool allowFactionSelect = true;

        private bool selectSingle;
        /// <summary>
        /// Flips what a listed entry means: when false, listed tech is unlocked and the rest
        /// locked; when true, listed tech shows as locked and the rest as unlocked.
        /// </summary>
        private bool showExistingTechAsLocked = false;
        /// <summary>
        /// Maps dropdown option index to the faction id; only active factions get an option.
        /// </summary>
        private Dictionary<int, int> indexToFactionId = new Dictionary<int, int>();

        //UI classes
        [Header("UI elements")]
        public GameObject shipList;
        public GameObject turretList;
        public GameObject moduleList;
        public List<TechUnlockItem> techUnlockItems;
        public TechUnlockItem templateItem;
        public TextPrinter title;
        public Dropdown factionSelector;
        public GameObject doneButton;
        public GameObject cancelButton;

        /// <summary>
        /// The template is hidden so only its clones appear; the item list is created here when
        /// none was assigned.
        /// </summary>
        private void Awake()
        {
            if (techUnlockItems == null)
            {
                techUnlockItems = new List<TechUnlockItem>();
            }
            templateItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// isLocked reads techFactionData and showExistingTechAsLocked, so these are stored before
        /// initForFaction builds the items.
        /// </summary>
        public void init(ITechRequester techRequester, List<TechFactionData> existingTech, JALNERO.Core.GameState.State state, string titleText, bool allowFactionSelect = true, bool selectSingle = false, bool showExistingTechAsLocked = false)
        {
            this.techFactionData = existingTech;
            title.setText(titleText);
            this.techRequester = techRequester;
            this.state = state;
            this.selectSingle = selectSingle;
            this.showExistingTechAsLocked = showExistingTechAsLocked;
            this.allowFactionSelect = allowFactionSelect;

            if (allowFactionSelect)
            {
                // Option indices count only active factions, e.g. factions [id 4 active, id 7
                // inactive, id 9 active] give option 0 for id 4 and option 1 for id 9.
                indexToFactionId.Clear();
                factionSelector.ClearOptions();
                List<string> names = new List<string>();
                for (int i = 0; i < state.factionStates.factionDataCollection.factions.Count; i++)
                {
                    if (state.factionStates.factionDataCollection.factions[i].active)
                    {
                        indexToFactionId.Add(names.Count, state.factionStates.factionDataCollection.factions[i].factionId);
                        names.Add(state.factionStates.factionDataCollection.factions[i].name);
                    }
                }
                factionSelector.gameObject.SetActive(true);
                factionSelector.AddOptions(names);
                // Opens on the local player's faction, with the dropdown showing its option.
                factionSelector.SetValueWithoutNotify(indexToFactionId.FirstOrDefault(x => x.Value == state.factionStates.localPlayerFaction.factionId).Key);
                // Items are built for the local faction's id even when it has no option; in that
                // case FirstOrDefault above yields key 0 and the first option is shown.
                initForFaction(state.factionStates.localPlayerFaction.factionId);
            }
            else
            {
                // Without faction selection, all edits go to faction id 0.
                initForFaction(0);
                factionSelector.gameObject.SetActive(false);
            }


            // In single-select mode an item click submits at once, so only the cancel button is
            // offered.
            if (selectSingle)
            {
                doneButton.SetActive(false);
                cancelButton.SetActive(true);
            }
            else
            {
                doneButton.SetActive(true);
                cancelButton.SetActive(false);
            }

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Dropdown callback; menuIndex is an option index, turned into a faction id through
        /// indexToFactionId.
        /// </summary>
        public void selectFaction(int menuIndex)
        {
            initForFaction(indexToFactionId[menuIndex]);
        }

        /// <summary>
        /// Rebuilds every item for one faction. A faction with no entry gets an empty one added to
        /// techFactionData, so merely viewing a faction makes it part of the submitted data.
        /// </summary>
        public void initForFaction(int factionId)
        {
            for (int i = 0; i < techUnlockItems.Count; i++)
            {
                GameObject.Destroy(techUnlockItems[i].gameObject);
                Debug.Log("Destroy");
            }
            techUnlockItems.Clear();

            List<TechLevelData> factionTech = null;

            //Find faction
            for (int j = 0; j < techFactionData.Count; j++)
            {
                if (techFactionData[j].factionId == factionId)
                {
                    factionTech = techFactionData[j].levelData;
                }
            }

            if (factionTech == null)
            {
                TechFactionData newFactionData = new TechFactionData();
                newFactionData.factionId = factionId;
                newFactionData.levelData = new List<TechLevelData>();
                techFactionData.Add(newFactionData);
            }

            // Only items whose getVisibleOnTechTree is true get a row; each is set up before being
            // moved into the list for its type, and types other than turret, ship or module are
            // not moved into any of the three lists.
            List<IGameDataTechUnlock> items = GameData.globalTechList.Values.ToList();

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].getVisibleOnTechTree())
                {
                    TechUnlockItem newItem = UIController.createFromTemplate<TechUnlockItem>(templateItem.gameObject, true, true);
                    newItem.init((GameDataGlobal)items[i], factionId, selectSingle, allowFactionSelect);
                    techUnlockItems.Add(newItem);
                    if (items[i] is TurretData)
                    {
                        newItem.transform.SetParent(turretList.transform);
                    }
                    else if (items[i] is ShipData)
                    {
                        newItem.transform.SetParent(shipList.transform);
                    }
                    else if (items[i] is ModuleData)
                    {
                        newItem.transform.SetParent(moduleList.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Example with faction 3 listing X: normally isLocked(3, X) is false and isLocked(3, Y)
        /// true, and with showExistingTechAsLocked the answers swap. An unknown faction id gives
        /// the default: locked normally, unlocked in that mode.
        /// </summary>
        public bool isLocked(int factionId, GameDataGlobal item)
        {
            bool isLocked;
            if (showExistingTechAsLocked)
            {
                isLocked = false;
            }
            else
            {
                isLocked = true;
            }

            for (int j = 0; j < techFactionData.Count; j++)
            {
                if (techFactionData[j].factionId == factionId)
                {
                    for (int i = 0; i < techFactionData[j].levelData.Count; i++)
                    {
                        if (techFactionData[j].levelData[i].techPrefabName == item.prefabName)
                        {
                            Debug.Log("item found");
                            if (showExistingTechAsLocked)
                            {
                                isLocked = true;
                            }
                            else
                            {
                                isLocked = false;
                            }
                            Debug.Log("Locked: " + isLocked.ToString());
                        }
                    }
                }
            }

            return isLocked;
        }

        /// <summary>
        /// lockIt true removes the item from every entry with this faction id, one matching record
        /// per entry; false adds a level 1 record unless one is already present. Both only touch
        /// entries that exist, which initForFaction ensures for the faction on display.
        /// </summary>
        public void setLockedStatus(int factionId, GameDataGlobal item, bool lockIt)
        {
            int willBeRemoved = -1;

            if (lockIt)
            {
                willBeRemoved = -1;
                for (int j = 0; j < techFactionData.Count; j++)
                {
                    if (techFactionData[j].factionId == factionId)
                    {
                        for (int i = 0; i < techFactionData[j].levelData.Count; i++)
                        {
                            if (techFactionData[j].levelData[i].techPrefabName == item.prefabName)
                            {
                                willBeRemoved = i;
                            }

                        }

                        if (willBeRemoved != -1)
                        {
                            techFactionData[j].levelData.RemoveAt(willBeRemoved);
                            willBeRemoved = -1;
                        }
                    }
                }
            }
            else
            {
                bool found = false;

                for (int j = 0; j < techFactionData.Count; j++)
                {
                    if (techFactionData[j].factionId == factionId)
                    {
                        for (int i = 0; i < techFactionData[j].levelData.Count; i++)
                        {
                            if (techFactionData[j].levelData[i].techPrefabName == item.prefabName)
                            {
                                found = true;
                            }
                        }

                        if (!found)
                        {
                            TechLevelData newTechLevelData = new TechLevelData();
                            newTechLevelData.level = 1;
                            newTechLevelData.techPrefabName = item.prefabName;
                            techFactionData[j].levelData.Add(newTechLevelData);
                            found = false;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sends the whole list, including any empty faction entries added while browsing.
        /// </summary>
        public void submitTech()
        {
            techRequester.recieveTechData(techFactionData);
            this.gameObject.SetActive(false);
        }
        /// <summary>
        /// Used by single-select items, which pass a one-record list built on the spot instead of
        /// the edited data.
        /// </summary>
        public void submitTechSingle(List<TechFactionData> techFactionData)
        {
            techRequester.recieveTechData(techFactionData);
            this.gameObject.SetActive(false);
        }

        public GameObject getModalGameObject()
        {
            return this.gameObject;
        }

        public GameObject getMyGameObject()
        {
            return this.gameObject;
        }
    }

    /// <summary>
    /// One clickable tech entry; its lock state is cached in isUnlocked and refreshed from the
    /// controller after each toggle.
    /// </summary>
    public class TechUnlockItem : MonoBehaviour, IPointerClickHandler
    {

        public Image icon;
        public Text nameLabel;
        public Text markLevel;
        public GameObject markContainer;
        public GameObject lockedIcon;
        public TechEditorController techEditorController;

        private GameDataGlobal gameData;
        private bool isUnlocked;
        private bool useFactions = true;
        private int techLevel;
        private int factionId;
        private bool selectSingle;

        /// <summary>
        /// The lock state is read from the controller before updateLockUi. The icon comes from a
        /// different field per type: largeIcon for turrets, renderedSprite for ships and icon for
        /// modules; other types keep the template's sprite.
        /// </summary>
        public void init(GameDataGlobal newGameData, int factionId, bool selectSingle = false, bool useFactions = true)
        {
            this.gameData = newGameData;
            this.factionId = factionId;
            this.selectSingle = selectSingle;
            this.useFactions = useFactions;
            isUnlocked = !techEditorController.isLocked(factionId, newGameData);

            updateLockUi();

            nameLabel.text = gameData.displayName;
            if (gameData is TurretData)
            {
                TurretData item = (TurretData)gameData;
                this.icon.sprite = item.largeIcon;
            }
            else if(gameData is ShipData)
            {
                ShipData item = (ShipData)gameData;
                icon.sprite = item.renderedSprite;
            }
            else if (gameData is ModuleData)
            {
                ModuleData item = (ModuleData)gameData;
                this.icon.sprite = item.icon;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!selectSingle)
            {
                if (isUnlocked)
                {
                    techEditorController.setLockedStatus(factionId, gameData, true);
                    isUnlocked = false;
                }
                else
                {
                    techEditorController.setLockedStatus(factionId, gameData, false);
                    isUnlocked = true;
                }

                // Recomputed from the data, overriding the toggle just made, so the icon always
                // shows what the list now holds.
                isUnlocked = !techEditorController.isLocked(factionId, gameData);

                updateLockUi();
            }
            else
            {
                // Only unlocked items can be picked; the record sent carries the prefab name only,
                // with faction id and level left at their defaults.
                if (isUnlocked)
                {
                    List<TechFactionData> tfd = new List<TechFactionData>();
                    tfd.Add(
                        new TechFactionData()
                        {
                            levelData = new List<TechLevelData>()
                            {
                                new TechLevelData()
                                {
                                    techPrefabName = this.gameData.prefabName
                                }
                            }
                        }
                    );

                    techEditorController.submitTechSingle(tfd);
                }
            }
        }

        /// <summary>
        /// The locked icon is visible exactly when the item is not unlocked.
        /// </summary>
        public void updateLockUi()
        {
            if (isUnlocked)
            {
                lockedIcon.SetActive(false);
            }
            else
            {
                lockedIcon.SetActive(true);
            }
        }
    }
}
