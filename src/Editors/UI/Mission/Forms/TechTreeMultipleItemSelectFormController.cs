/*
 * Form element holding a whole TechFactionData as a set of chosen tech levels. The button opens
 * the tech editor on a list that holds only the current value. The editor calls back
 * recieveTechData, the first returned faction becomes the value, and the value-changed event is
 * raised.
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
    public class TechTreeMultipleItemSelectFormController: BaseFormElement, ITechRequester
    {
        public  TextMeshProUGUI             formName;
        public  TextMeshProUGUI             requestButtonLabel;

        private TechFactionData              techData;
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

        public TechFactionData getValue()
        {
            return techData;
        }
        
        public void selectTechButtonHandler()
        {
            techEditorController.init
            (
                this, 
                new List<TechFactionData> { techData },    
                null,
                "Select tech", 
                false,
                false,
                false
            );   
        }

        public void setValue(TechFactionData techData)
        {
            this.techData           = techData;
            // The label counts the levelData entries: three levels, for example, show "Selected
            // tech: 3". So setValue needs a non-null value that has a level list.
            requestButtonLabel.text = "Selected tech: " + techData.levelData.Count.ToString();
        }

        public void recieveTechData(List<TechFactionData> techFactionData)
        {
            setValue(techFactionData[0]);
            fireValueChangedEvent();
        }
    }
}
