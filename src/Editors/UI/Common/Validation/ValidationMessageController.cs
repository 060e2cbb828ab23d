/*
 * Displays one validation message and, when clicked, brings up the editor window that matches its
 * error code. init copies the error's fields and fetches the node editor helper from the node
 * editor window, so that window must be assigned before init runs. Every click also toggles the
 * owning message list.
 */
using JALNERO.Data;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.UI;
using JALNERO.UI.WindowTools.Window;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationMessageController:MonoBehaviour
    {
        public TextMeshProUGUI messageText;
        public GameData item;
        public ValidationError.ErrorCodes code;
        public bool persist;
        public WindowController nodeEditorWindow;
        public WindowController missionDetailsWindow;
        public WindowController rewardsWindow;
        public WindowController itemGroupsWindow;

        public NodeEditorHelper nodeEditorHelper;
        public ValidationMessageListController listController;

        public void init(ValidationError validationError)
        {
            messageText.text = validationError.Description;
            this.item = validationError.ErrorItem;
            this.persist = validationError.Persist;
            this.code = validationError.ErrorCode;

            nodeEditorHelper = (NodeEditorHelper)nodeEditorWindow.GetWindowHelper();
        }
        
        public void OnClick()
        {
            // Window codes minimise and then restore their window; MissingInfo instead scrolls the
            // node editor to the item. Exception, FactionDataError, Uncategorised, CRITICAL and
            // SEMANTIC have no case and only toggle the list.
            switch (code)
            {
                case ValidationError.ErrorCodes.MissionDataError:
                    missionDetailsWindow.minimise();
                    missionDetailsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.MissingInfo:
                    nodeEditorHelper.scrollTo(item,false,true);
                    break;
                case ValidationError.ErrorCodes.RewardError:
                    rewardsWindow.minimise();
                    rewardsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.ItemGroupError:
                    itemGroupsWindow.minimise();
                    itemGroupsWindow.restore();
                    break;
                case ValidationError.ErrorCodes.Nodes:
                    nodeEditorWindow.minimise();
                    nodeEditorWindow.restore();
                    break;
            }
            // Runs for every code, flipping the list the message sits in between shown and hidden.
            listController.toggle();
        }
    }
}
