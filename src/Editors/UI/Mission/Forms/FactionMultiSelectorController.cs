/*
 * Lets the user pick several factions: a dropdown offers the ones not yet chosen, and each chosen
 * faction gets a row cloned from a template. init resolves the incoming references against
 * factionData and builds both views. After that, the FactionChange event, a dropdown pick and a
 * row's remove button all run through the same dropdown rebuild and row reconciliation.
 * selectedFactions is the state both views come from, and getValue turns it back into references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO;
using JALNERO.UI;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class FactionMultiSelectorController : BaseFormElement
    {
        public TextMeshProUGUI formName;

        public GBDropdown factionsDropDown;
        /// <summary>
        /// Backs dropdown options 1 and up: option i is dropDownFactions[i - 1], since option 0 is
        /// the "&lt;Select&gt;" placeholder.
        /// </summary>
        List<Faction> dropDownFactions;

        public FactionMultiSelectorListItem factionListItemTemplate;
        List<FactionMultiSelectorListItem> factionList;
        List<Faction> selectedFactions;

        /// <summary>
        /// getValue clears and refills this same list on each call, so a list it returned earlier
        /// changes on the next call.
        /// </summary>
        List<FactionReference> selectedFactionsAsReferences = new List<FactionReference>();

        FactionData factionData;
        Faction myFaction;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().FactionChange += updateFactionsListHandler;

            // The template is hidden so it never shows as a row itself; rows are cloned from it.
            factionListItemTemplate.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().FactionChange -= updateFactionsListHandler;
        }

        public void init(FactionData factionData, List<FactionReference> selectedFactionReferences, Faction myFaction)
        {
            this.factionData = factionData;
            this.myFaction = myFaction;
            // Each reference adds every faction with its factionId. References with no match are
            // dropped, and a repeated reference adds the faction twice.
            selectedFactions = new List<Faction>();
            for (int i = 0; i < selectedFactionReferences.Count; i++)
            {
                for (int j = 0; j < factionData.factions.Count; j++)
                {
                    if (factionData.factions[j].factionId == selectedFactionReferences[i].factionId)
                    {
                        selectedFactions.Add(factionData.factions[j]);
                    }
                }
            }

            // Both lists are replaced, so rows from an earlier init are no longer tracked; the
            // handler call then builds the dropdown and the rows.
            dropDownFactions = new List<Faction>();
            factionList = new List<FactionMultiSelectorListItem>();
            updateFactionsListHandler(null, null);
        }

        public List<FactionReference> getValue()
        {
            selectedFactionsAsReferences.Clear();
            for (int i = 0; i < selectedFactions.Count; i++)
            {
                selectedFactionsAsReferences.Add(new FactionReference
                {
                    factionId = selectedFactions[i].factionId
                });
            }
            return selectedFactionsAsReferences;
        }

        public void updateFactionsListHandler(object sender, EditorEventArgsFaction e)
        {
            // Events that arrive before init are ignored, since there is no faction data yet.
            if (factionData != null)
            {
                updateFactionsDropDownList();
                updateSelectedFactionsList();
            }
        }

        public void updateFactionsDropDownList()
        {
            List<string> factionStrOptions = new List<string>();

            factionStrOptions.Add("<Select>");
            dropDownFactions.Clear();
            for (int i = 0; i < factionData.factions.Count; i++)
            {
                // Offers only active factions that are neither chosen nor myFaction: with A
                // active, B inactive, C chosen and D active, the options are "<Select>", A, D.
                if (!selectedFactions.Contains(factionData.factions[i])
                    && factionData.factions[i].active
                    && factionData.factions[i] != myFaction)
                {
                    dropDownFactions.Add(factionData.factions[i]);
                    factionStrOptions.Add(factionData.factions[i].name);
                }
            }

            factionsDropDown.options.Clear();
            factionsDropDown.AddOptions(factionStrOptions);
            factionsDropDown.value = 0;
        }

        public void updateSelectedFactionsList()
        {
            // Drops chosen factions that are gone from factionData, collects chosen factions that
            // have no row, then removes stale rows and adds the missing ones.
            List<Faction> removeSelectedFactions = new List<Faction>();

            for (int i = 0; i < selectedFactions.Count; i++)
            {
                if (!factionData.factions.Contains(selectedFactions[i]))
                {
                    removeSelectedFactions.Add(selectedFactions[i]);
                }
            }
            for (int i = 0; i < removeSelectedFactions.Count; i++)
            {
                selectedFactions.Remove(removeSelectedFactions[i]);
            }

            List<Faction> existingFactions = new List<Faction>();
            for (int i = 0; i < factionList.Count; i++)
            {
                existingFactions.Add(factionList[i].faction);
            }

            List<Faction> newFactions = new List<Faction>();
            for (int i = 0; i < selectedFactions.Count; i++)
            {
                if (!existingFactions.Contains(selectedFactions[i]))
                {
                    newFactions.Add(selectedFactions[i]);
                }
            }

            for (int i = 0; i < removeSelectedFactions.Count; i++)
            {
                removeFactionFromList(removeSelectedFactions[i]);
            }
            for (int i = 0; i < newFactions.Count; i++)
            {
                addItemToList(newFactions[i]);
            }
        }

        public void factionOnSelect()
        {
            int value = factionsDropDown.value;
            // Index 0 is the placeholder and is ignored; in the example above, value 2 picks
            // dropDownFactions[1], which is D.
            if (value > 0)
            {
                selectedFactions.Add(dropDownFactions[value - 1]);
                // The dropdown is rebuilt first so the pick leaves the options; the reconciliation
                // then adds its row.
                updateFactionsDropDownList();
                updateSelectedFactionsList();

                fireValueChangedEvent();
            }
        }

        void addItemToList(Faction faction)
        {
            FactionMultiSelectorListItem newFactionListItem = UIController.createFromTemplate(factionListItemTemplate.gameObject).GetComponent<FactionMultiSelectorListItem>();
            factionList.Add(newFactionListItem);
            newFactionListItem.init(this, faction);
        }

        /// <summary>
        /// Used by a row's remove button: the faction leaves the selection and reappears in the
        /// dropdown before the row's GameObject is destroyed.
        /// </summary>
        public void removeFactionFromList(FactionMultiSelectorListItem factionListItem)
        {
            factionList.Remove(factionListItem);
            selectedFactions.Remove(factionListItem.faction);
            updateFactionsDropDownList();
            Destroy(factionListItem.gameObject);
        }

        public void removeFactionFromList(Faction faction)
        {
            FactionMultiSelectorListItem factionListItem = null;
            // When several rows hold the faction, the last one found is removed.
            for (int i = 0; i < factionList.Count; i++)
            {
                if (factionList[i].faction == faction)
                {
                    factionListItem = factionList[i];
                }
            }
            removeFactionFromList(factionListItem);
        }

    }
}
