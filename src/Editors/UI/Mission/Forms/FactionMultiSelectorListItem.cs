/*
 * Shows one faction as a row in the faction multi-selector, keeps its name current when that
 * faction changes, and hands its removal back to the controller that created it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO.UI;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class FactionMultiSelectorListItem : MonoBehaviour
    {
        public Faction faction;
        public TextMeshProUGUI factionName;

        public FactionMultiSelectorController listController;

        void Awake()
        {
            // Stays subscribed for the row's whole lifetime and is dropped in OnDestroy, which
            // runs when the controller destroys the row.
            Service<EditorEvents>.GetInstance().FactionChange += updateFactionListHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().FactionChange -= updateFactionListHandler;
        }

        public void init(FactionMultiSelectorController newController, Faction newFaction)
        {
            listController = newController;
            faction = newFaction;
            factionName.text = newFaction.name;
        }

        public void remove()
        {
            // The controller drops and destroys the row first; the value-changed event then
            // reports the smaller selection.
            listController.removeFactionFromList(this);
            listController.fireValueChangedEvent();
        }

        public void updateFactionListHandler(object sender, EditorEventArgsFaction e)
        {
            // Only the row holding the changed faction updates its label.
            if (e.factionData == faction)
            {
                factionName.text = faction.name;
            }
        }
    }
}
