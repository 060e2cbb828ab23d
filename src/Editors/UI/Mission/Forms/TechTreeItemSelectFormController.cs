/*
 * Form element holding one tech unlock reference chosen through the tech editor. init supplies the
 * tech tree, and the button opens the editor on that tree, converted to faction data, with this
 * form as requester. The editor calls recieveTechData, which stores the picked prefab name through
 * setValue and raises the value-changed event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using JALNERO.Data;
using JALNERO.Data.GameState.StateData;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class TechTreeItemSelectFormController: BaseFormElement, ITechRequester
    {
        public  TextMeshProUGUI             formName;
        public  TextMeshProUGUI             requestButtonLabel;

        /// <summary>
        /// Null until a value is set or picked; getValue returns it as it is.
        /// </summary>
        private GameDataTechUnlockReference techData;
        private TechTreeData                currentTechTree;

        [Header("External")]
        public TechEditorController              techEditorController;

        public void Awake()
        {
        }

        public void init(TechTreeData currentTechTree)
        {
            this.currentTechTree        = currentTechTree;
        }

        public GameDataTechUnlockReference getValue()
        {
            return techData;
        }
        
        public void selectTechButtonHandler()
        {
            techEditorController.init
            (
                this, 
                TechTreeEditorManager.convertTechTreeToTechFactionData(currentTechTree),
                null,
                "Select tech", 
                false,
                true,
                true
            );   
        }

        /// <summary>
        /// The label shows the tech's display name; it is cleared for no reference or a name that
        /// is not in GameData.globalTechList (an item with no tech yet).
        /// </summary>
        public void setValue(GameDataTechUnlockReference techData)
        {
            this.techData       = techData;
            IGameDataTechUnlock tech;
            requestButtonLabel.text = techData != null && GameData.globalTechList.TryGetValue(techData.gameDataPrefabName, out tech) ? tech.getDisplayName() : "";
        }

        public void recieveTechData(List<TechFactionData> techFactionData)
        {
            // Only techFactionData[0].levelData[0] is used; any further factions or levels the
            // editor returns are ignored.
            setValue(new GameDataTechUnlockReference() {gameDataPrefabName = techFactionData[0].levelData[0].techPrefabName});
            fireValueChangedEvent();
        }
    }
}
