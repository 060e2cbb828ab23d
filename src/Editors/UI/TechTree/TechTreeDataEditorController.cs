using UnityEngine;
using UnityEngine.UI;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Files;
using JALNERO.Sys;
using JALNERO.Editors.UI.CommonFormElements;

namespace JALNERO.Editors.UI.TechTree {
	/// <summary>
	/// Form for a tech tree entry's display name and order.
	/// </summary>
	public class TechTreeDataEditorController : MonoBehaviour {

		public TechTreeEditorManager techTreeEditorManager;
		public GameObject formContainer;

		private bool _formEventsAdded = false;
		/// <summary>
		/// Set while init fills the fields, so the change events those assignments raise are not
		/// written back as edits.
		/// </summary>
		private bool _formIsBeingManaged = false;




		public TechTreeData techTreeData;

		[Header("Form elements")]
		public InputField nameField; 
		public InputField orderField; 


		void Awake()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange += techDataChangeHandler;
		}

		void OnDestroy()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange -= techDataChangeHandler;
		}


		private void techDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
		{
			// The cast result is not used, so this handler has no effect on the form.
			CampaignData data = e.scriptController as CampaignData;
		}

		// Use this for initialization
		void Start()
		{

			formContainer.SetActive(true);

			// Add event handlers.
			addEventsToForm();

			if(techTreeEditorManager.editorLauncherManager.campaignPackage.campaignData == null)
			{
				// Hide the container
				formContainer.SetActive(false);
			}
		}


		private void addEventsToForm()
		{
			if(!_formEventsAdded){
				// InputFields
				InputField[] inputFields = formContainer.GetComponentsInChildren<InputField>();
				foreach (var field in inputFields) {
					// Handler signature expects a string parameter usually.
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>();
				foreach (var field in toggles) {
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				Dropdown[] dropdowns = formContainer.GetComponentsInChildren<Dropdown>();
				foreach (var field in dropdowns) {
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				_formEventsAdded = true;
			}
		}


		/// <summary>
		/// When the edit form is changed we then set our techTreeData instance variable's
		/// data.
		/// </summary>
		public void formChangeDelegate()
		{
			if(techTreeEditorManager.techTreeData != null && !_formIsBeingManaged )
			{
				techTreeEditorManager.techTreeData.displayName 				= nameField.text;

				int result;
				// Order text that does not parse, including an empty field, becomes order 0
				// instead of keeping the old value.
				if (int.TryParse(orderField.text, out result))
				{
					techTreeEditorManager.techTreeData.order = result;
				}
				else
				{
					techTreeEditorManager.techTreeData.order    = 0;
				}

				techTreeEditorManager.setFileDirty(true);
			}
		}

		/// <summary>
		/// There is no OnPointerDown event for the InputField, but you can turn one on.
		/// Just remember that you might not want these receveing events yet.
		/// Example: void Start () 
		/// {
		///		EventTrigger trigger = nameField.gameObject.AddComponent<EventTrigger>();
		///		var pointerDown = new EventTrigger.Entry();
		///		pointerDown.eventID = EventTriggerType.PointerDown;
		///		pointerDown.callback.AddListener(OnPointerDownDelegate);
		///
		///		trigger.triggers.Add(pointerDown);
		///}
		/// </summary>
		/// <param name="data">Data.</param>
		public void OnPointerDownDelegate(UnityEngine.EventSystems.PointerEventData data)
		{
			UnityEngine.Debug.Log("OnPointerDownDelegate called.");
		}



		public void init(TechTreeData newTechTreeData)
		{
			if(newTechTreeData != null)
			{
				techTreeData = newTechTreeData;
				formContainer.SetActive(true);
				_formIsBeingManaged = true;
				nameField.text 			= newTechTreeData.displayName;
				orderField.text 		= newTechTreeData.order.ToString();

				_formIsBeingManaged = false;

			}else{
				// Clearing the fields here leaves _formIsBeingManaged false; formChangeDelegate
				// then does nothing only because the manager's techTreeData is checked for null.
				techTreeData = null;
				nameField.text = "";
				orderField.text = "0";
			}
		}

		public void registerChange()
		{
			techTreeEditorManager.setFileDirty(true);
		}
	}
}
