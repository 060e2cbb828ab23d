/*
 * Dropdown of the campaign's objectives that follows edits. It subscribes to objective data
 * changes on Awake, unsubscribes on destroy, and rebuilds its options on each change event.
 * Options and objectsFromOptions are filled in parallel, so a dropdown index maps directly to an
 * objective, with index 0 a null placeholder.
 */
using System.Collections.Generic;

using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Core.Events.Args;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class CampaignObjectiveSelectorController : DropDownController {
		private CampaignData campaignData;

		private void Awake() {
			EditorEvents.GetInstance().EditorObjectiveDataChange += changeHandler;
		}

		private void OnDestroy() {
			EditorEvents.GetInstance().EditorObjectiveDataChange -= changeHandler;
		}

		public void init(string labelText, CampaignData campaignData) {
			base.init();
			this.campaignData = campaignData;
			label.text = labelText;
			populateOptions();
		}

		private void populateOptions() {
			dropDownField.options.Clear();
			objectsFromOptions.Clear();

			List<string> options = new List<string>();
			options.Add("<none selected>");
			objectsFromOptions.Add(null);

			foreach (var item in campaignData.objectives) {
				options.Add(item.displayName);
				objectsFromOptions.Add(item);
			}

			dropDownField.AddOptions(options);
		}

		public DFScriptController.ObjectiveData getSelection() {
			// Returns null while the placeholder is selected.
			return (DFScriptController.ObjectiveData)objectsFromOptions[dropDownField.value];
		}

		public void changeHandler(object sender, EditorEventArgsObjective e) {
			populateOptions();
		}

		public override void setValue(string stringVersion) {
			DFScriptController.ObjectiveData objective;
			// Matches by objective refName; if nothing matches, the current selection is left as
			// it is.
			for (int i = 0; i < objectsFromOptions.Count; i++) {
				objective = (DFScriptController.ObjectiveData)objectsFromOptions[i];
				if (objective != null && objective.refName == stringVersion) {
					if (dropDownField.value != i) {
						dropDownField.value = i;
					}
				}
			}
		}
	}
}
