/*
 * Drives the mission map in the editor. It builds the star system scene for a mission, spawns a
 * scene object for each SpawnItemGroupAtPosition command, and keeps those objects, the commands'
 * position and rotation parameters and a 3D positioning handle in step. Editor events drive later
 * changes: script edits respawn or delete groups, item-group edits reconcile the mission's groups,
 * and a selectSpawn function selects a command. Each frame, a click can select a group, and a
 * moved handle writes its transform back into the selected command, which is then respawned.
 * spawnedItemGroups, mapping each command to its root handle object, is the record the other
 * methods share.
 */
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.DFScript.Missions.Commands;
using JALNERO.Core.DFScript.Missions.Items;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.GameState.Stock;
using JALNERO.Core.GBInput;
using JALNERO.Core.Starmap;
using JALNERO.Core.Tactical;
using JALNERO.Data;
using static JALNERO.Data.DFScript.DFScriptController;
using static JALNERO.Data.StarmapData;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.ThreeD.Axis;
using JALNERO.Export.UnitPrefab;
using JALNERO.Core.Attributes;
using UnityEngine;
using CommandData=JALNERO.Data.DFScript.DFScriptController.CommandData;
using JALNERO.UI;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.ThreeD;
using JALNERO.Core;
using System;
using System.Collections.Generic;
using System.Globalization;

#pragma warning disable CS0108, CS0114 // field hides inherited member (missing new keyword)

namespace JALNERO.Editors.Unity.Mission
{
	public class MissionMapEditorManager : MonoBehaviour
	{
		public State state;
		public List<GameObject> spawnedWormholes;
		public GameObject mapHub;
		public List<GameObject> spawnedMapObjects;
		/// <summary>
		/// Set by setupStarSystem and cleared by cleanUp. Both data-change handlers do nothing
		/// while it is null.
		/// </summary>
		private MissionData missionData;

		/// <summary>
		/// The command the handle edits, or null when nothing is selected.
		/// </summary>
		public CommandData selectedSpawn;
		public ThreeDAxisHandle positionerHandle;

		public ThreeDEditorController threeDEditorController;
		public global::CameraPosition cameraPosition;
		public MapLabel mapLabelTemplate;
		public JALNERO.Core.DFScript.Missions.Mission mission;

		/// <summary>
		/// One label per unpacked wormhole, keyed by the wormhole object. cleanUp destroys the
		/// labels together with the wormholes.
		/// </summary>
		public Dictionary<GameObject, MapLabel> mapLabels = new Dictionary<GameObject, MapLabel>();

		public Dictionary<CommandData, GameObject> spawnedItemGroups = new Dictionary<CommandData, GameObject>();
		/// <summary>
		/// Scratch lists that are cleared and refilled on each handled script change.
		/// </summary>
		private List<CommandData> commandsToUpdate = new List<CommandData>();
		private List<CommandData> commandsDeleted = new List<CommandData>();
		/// <summary>
		/// Last handle transform seen. handleHasMoved compares against these values to detect a
		/// drag.
		/// </summary>
		Vector3 lastHandlePosition = Vector3.zero;
		Vector3 lastHandleRotation = Vector3.zero;
		/// <summary>
		/// Hides the template so that only the label clones made from it show.
		/// </summary>
		public void Awake()
		{
			mapLabelTemplate.gameObject.SetActive(false);
		}

		public void OnDestroy()
		{

		}
		/// <summary>
		/// OnDisable removes the same three handlers, so a disabled manager receives no editor
		/// events.
		/// </summary>
		public void OnEnable()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange += editorDataChangeHandler;
			EditorEvents.GetInstance().MissionItemGroupDataChange += itemGroupChangeHandler;
			EditorEvents.GetInstance().EditorFunction += editorFunctionHandler;
		}
		public void OnDisable()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange -= editorDataChangeHandler;
			EditorEvents.GetInstance().MissionItemGroupDataChange -= itemGroupChangeHandler;
			EditorEvents.GetInstance().EditorFunction -= editorFunctionHandler;
		}
		
		private void editorFunctionHandler(object sender, EditorEventArgsFunction e)
		{
			// Only selectSpawn is handled. Its target must be a CommandData, or the cast throws.
			// The camera moves after selectItemGroup has placed the handle at the command's
			// position.
			if (e.attr.functionInternalName == "selectSpawn")
			{
				Debug.Log(((CommandData)e.targetObject).command);
				selectItemGroup((CommandData)e.targetObject);
				cameraPosition.setCameraPosition(positionerHandle.transform.position);
				cameraPosition.setCameraDistanceByFraction(1.0f);
				

			}
		}

		private void itemGroupChangeHandler(object sender, EditorEventArgsItemGroup e)
		{
			// Item groups are reconciled by refName: new ones are added, existing ones get default
			// presets, and any group the mission holds that missionData no longer lists is deleted
			// with its ships. With no star system set up there is no map to reconcile.
			if (this.missionData == null)
			{
				return;
			}

			List<string> missionItemGroupsFromFirstSource = new List<string>();
			// Each group in missionData is added or refreshed, and its refName is recorded for the
			// delete pass below.
			for (int i = 0; i < missionData.itemGroups.Count; i++)
			{
				if (!mission.missionItemGroups.ContainsKey(missionData.itemGroups[i].refName))
				{
					mission.addMissionItemGroup(missionData.itemGroups[i]);
				}
				else
				{
					mission.missionItemGroups[missionData.itemGroups[i].refName].updatePresetsToIncludeDefaults();
				}

				missionItemGroupsFromFirstSource.Add(missionData.itemGroups[i].refName);
			}

			// Deletions are gathered first and done afterwards because
			// deleteSpawnedMissionItemGroup removes entries from the dictionary being enumerated
			// here.
			List<string> missionItemGroupToDelete = new List<string>();
			foreach (KeyValuePair<string, MissionItemGroup> missionItemGroupRef in mission.missionItemGroups)
			{
				if (!missionItemGroupsFromFirstSource.Contains(missionItemGroupRef.Key))
				{
					missionItemGroupToDelete.Add(missionItemGroupRef.Key);
				}
			}

			for (int i = 0; i < missionItemGroupToDelete.Count; i++)
			{
				deleteSpawnedMissionItemGroup(missionItemGroupToDelete[i]);
			}
		}

		public void Update()
		{
			// Input runs first, so a click that selects a group resets the last-known transform
			// before the move test, and the selection jump is not treated as a drag.
			checkInputs();
			if (selectedSpawn != null && handleHasMoved())
			{
				// Stored as "x,y,z" text with invariant numbers; rotation is Euler angles in degrees,
				// e.g. (0, 90, 0) becomes "0,90,0".
				CultureInfo ic = CultureInfo.InvariantCulture;
				selectedSpawn.parameterData.setValue("position", lastHandlePosition.x.ToString(ic) + "," + lastHandlePosition.y.ToString(ic) + "," + lastHandlePosition.z.ToString(ic));
				selectedSpawn.parameterData.setValue("rotation", lastHandleRotation.x.ToString(ic) + "," + lastHandleRotation.y.ToString(ic) + "," + lastHandleRotation.z.ToString(ic));

				// The group is respawned at the new transform, and the change is announced so
				// other editor views receive the new values.
				updateSpawnedItemPositionFromForm(selectedSpawn);
				
				EditorEvents.GetInstance().FireCommandChangeExternal(selectedSpawn);
			}
		}


		/// <summary>
		/// Runs only when the event asks for spawn checks and a star system is set up. Updating a
		/// group means deleting and respawning it.
		/// </summary>
		private void editorDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
		{
			if (e.checkSpawns && this.missionData != null)
			{
				commandsToUpdate.Clear();
				commandsDeleted.Clear();

				List<CommandData> allCommands = e.scriptController.getAllCommands();
				if (e.commandData != null)
				{
					// Only SpawnItemGroupAtPosition commands are handled. A spawned command that
					// is no longer in the script is deleted, a spawned command still in the script
					// is respawned, and any other is spawned now.
					if(e.commandData.command == "SpawnItemGroupAtPosition")
						if (!allCommands.Contains(e.commandData) && spawnedItemGroups.ContainsKey(e.commandData))
						{
							commandsDeleted.Add(e.commandData);
						}
						else if (spawnedItemGroups.ContainsKey(e.commandData))
						{
							commandsToUpdate.Add(e.commandData);
						}
						else
						{
							spawnItemGroup(e.commandData);
						}
				}
				else
				{
					// Without a single command, each spawned command still in the script is
					// respawned and the rest are deleted. Script commands that were never spawned
					// are not spawned here.
					foreach (KeyValuePair<CommandData, GameObject> spawnedItemGroupPair in spawnedItemGroups)
					{
						for (int i = 0; i < allCommands.Count; i++)
						{
							if (spawnedItemGroupPair.Key == allCommands[i])
							{
								commandsToUpdate.Add(allCommands[i]);
							}
						}
						if (!allCommands.Contains(spawnedItemGroupPair.Key))
						{
							commandsDeleted.Add(spawnedItemGroupPair.Key);
						}
					}
				}

				// Updates and deletions run after the scan so that spawnedItemGroups is not
				// changed while it is being enumerated.
				for (int i = 0; i < commandsToUpdate.Count; i++)
				{
					updateSpawnedItemPositionFromForm(commandsToUpdate[i]);
				}
				for (int i = 0; i < commandsDeleted.Count; i++)
				{
					deleteSpawnedItem(commandsDeleted[i]);
					// A deleted command cannot stay selected, or a drag would write to it and respawn it.
					if (commandsDeleted[i] == selectedSpawn)
					{
						deselectItemGroup();
					}
				}
			}
		}

		/// <summary>
		/// Creates the environment variables needed for the editor to emulate the game.
		/// </summary>
		public void setupStarSystem(State state, MissionData missionData, StarSystemData starSystemData )
		{
			// The selection is dropped before the objects it refers to are destroyed.
			deselectItemGroup();

			// cleanUp also sets missionData to null, so the new value must be assigned after it.
			cleanUp();

			this.missionData = missionData;

			StarSystem starSystem = null;

			starSystem = state.starMap.findByRefName(starSystemData.refName);
			
			// The unpacked wormhole objects each get a label named after the object.
			spawnedWormholes = starSystem.unpack();
			
			mapHub = starSystem.hub;
			for (int i = 0; i < spawnedWormholes.Count; i++)
			{
				MapLabel label = UIController.createFromTemplate<MapLabel>(mapLabelTemplate.gameObject, true, true);
				label.init(spawnedWormholes[i], spawnedWormholes[i].name);
				mapLabels.Add(spawnedWormholes[i], label);
			}

			
			// The space and the Mission object must exist before spawnAll, which parses commands
			// through mission.commandScheduler.
			TacticalSceneService.GetInstance().createSpace(starSystem.spaceData);
			mission = new JALNERO.Core.DFScript.Missions.Mission(missionData, starSystem, state);
			spawnAll();

		}

		/// <summary>
		/// Destroys wormholes, labels, the hub, every spawned group with its ship stock, and any
		/// leftover ItemGroupParent object in the scene. It then clears missionData, which makes
		/// the event handlers ignore changes until the next setup.
		/// </summary>
		public void cleanUp()
		{
			
			if (spawnedWormholes != null)
			{
				for (int i = 0; i < spawnedWormholes.Count; i++)
				{
					Destroy(mapLabels[spawnedWormholes[i]].gameObject);
					DestroyImmediate(spawnedWormholes[i]);
				}
				spawnedWormholes.Clear();
				mapLabels.Clear();
				if (mapHub != null)
				{
					DestroyImmediate(mapHub);
				}
			}
			foreach (KeyValuePair<CommandData, GameObject> handleItem in spawnedItemGroups)
			{
				destroySpawnedShipStock(handleItem.Key);
				DestroyImmediate(handleItem.Value);
			}
			spawnedItemGroups.Clear();

			// This also removes handles that are not listed in spawnedItemGroups.
			ItemGroupParent[] itemGroupParents = FindObjectsOfType<ItemGroupParent>();
			foreach (ItemGroupParent item in itemGroupParents)
			{
				DestroyImmediate(item.gameObject);
			}
	
			missionData = null;
		}
		/// <summary>
		/// Parses the command to create its ships, then records one root object as the command's
		/// handle and places it at the command's position, with its rotation given as Euler
		/// degrees.
		/// </summary>
		public void spawnItemGroup(CommandData command)
		{
			// Check the source Missions list for item group metadata
			

			ItemGroupData missionItemGroupData = getMissionItemGroupData(command.parameterData.getValue("itemGroup"));
			if (missionItemGroupData != null) // missionItemGroupData==null likely means the script is referring to an item group in the parent/root directory (which is resolved in the editor using a reference to the root missions.json)
			{

				mission.commandScheduler.commandParser.parse(command, false);

				// The item(s) are now associated with the GameObject, and no item can be attached to two GameObject.
				List<GameObject> gameObjects = mission.missionItemGroups[missionItemGroupData.refName].getGameObjects();

				// Needed to a list to build from because you can't add items to a list being iterated over.
				List<GameObject> rootItemObjectList = new List<GameObject>();

				for (int i = 0; i < gameObjects.Count; i++)
				{
					// Top-level objects that are not already handles become roots. Objects that
					// already have a parent move with that parent.
					if (gameObjects[i].transform.parent == null && gameObjects[i].GetComponent<ItemGroupParent>() == null)
					{
						rootItemObjectList.Add(gameObjects[i]);
					}
				}
				// A single root becomes the handle itself, named "Handle (S) for" plus the group's
				// name. Several roots get a new empty handle, and they are reparented under it
				// keeping their world positions, so moving the handle later moves them all.
				if (rootItemObjectList.Count == 1)
				{
					rootItemObjectList[0].AddComponent<ItemGroupParent>();
					rootItemObjectList[0].name = "Handle (S) for " + missionItemGroupData.displayName;
					spawnedItemGroups.Add(command, rootItemObjectList[0]);
					spawnedItemGroups[command].transform.position = CommandParser.paramToVector3(command.parameterData.getValue("position"));
					spawnedItemGroups[command].transform.rotation = Quaternion.Euler(CommandParser.paramToVector3(command.parameterData.getValue("rotation")));
				}
				else
				{
					GameObject itemGroupParent = new GameObject("Handle for " + missionItemGroupData.displayName);

					itemGroupParent.AddComponent<ItemGroupParent>();
					spawnedItemGroups.Add(command, itemGroupParent);
					spawnedItemGroups[command].transform.position = CommandParser.paramToVector3(command.parameterData.getValue("position"));
					spawnedItemGroups[command].transform.rotation = Quaternion.Euler(CommandParser.paramToVector3(command.parameterData.getValue("rotation")));
					for (int i = 0; i < rootItemObjectList.Count; i++)
					{
						rootItemObjectList[i].transform.SetParent(itemGroupParent.transform, true);
					}

				}
			}
		}

		/// <summary>
		/// Linear search by refName through the mission's own item group list. Returns null when
		/// nothing matches.
		/// </summary>
		private ItemGroupData getMissionItemGroupData(string refName)
		{
			for (int i = 0; i < mission.missionData.itemGroups.Count; i++)
			{
				if (mission.missionData.itemGroups[i].refName == refName)
				{
					return mission.missionData.itemGroups[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Destroys and erases each created ship that has a scene object, then empties the list and
		/// removes the group from the mission. The dictionary indexer throws if migdRefName is not
		/// a mission group.
		/// </summary>
		private void deleteSpawnedMissionItemGroup(string migdRefName)
		{
			MissionItemGroup missionItemGroup = mission.missionItemGroups[migdRefName];
			for (int i = 0; i < missionItemGroup.createdShips.Count; i++)
			{
				if (missionItemGroup.createdShips[i].createdGameObject != null)
				{
					missionItemGroup.createdShips[i].destroy();
					missionItemGroup.createdShips[i].erase();
					DestroyImmediate(missionItemGroup.createdShips[i].createdGameObject);
				}
			}
			missionItemGroup.createdShips.Clear();
			mission.missionItemGroups.Remove(migdRefName);
		}

		private void deleteSpawnedItem(CommandData command)
		{
			// Ships go first, while the handle still exists, because destroySpawnedShipStock finds
			// them through the handle's transform.
			destroySpawnedShipStock(command);
			DestroyImmediate(spawnedItemGroups[command]);
			spawnedItemGroups.Remove(command);
		}
		/// <summary>
		/// Searches every mission group for created ships whose object is the command's handle or a
		/// direct child of it. Each such ship is destroyed, erased and removed from its group. If
		/// the handle entry compares equal to null, as a destroyed Unity object does, every ship
		/// that has an object matches.
		/// </summary>
		private void destroySpawnedShipStock(CommandData command)
		{
			if (spawnedItemGroups.ContainsKey(command))
			{
				List<ShipStock> itemsToRemove = new List<ShipStock>();
				foreach (MissionItemGroup missionItemGroup in new List<MissionItemGroup>(mission.missionItemGroups.Values))
				{
					itemsToRemove.Clear();

					for (int j = 0; j < missionItemGroup.createdShips.Count; j++)
					{
						if (missionItemGroup.createdShips[j].createdGameObject != null)
						{
							if (spawnedItemGroups[command] == null || missionItemGroup.createdShips[j].createdGameObject.transform.parent == spawnedItemGroups[command].transform || missionItemGroup.createdShips[j].createdGameObject.transform == spawnedItemGroups[command].transform)
							{
								missionItemGroup.createdShips[j].destroy();
								missionItemGroup.createdShips[j].erase();
								itemsToRemove.Add(missionItemGroup.createdShips[j]);
							}
						}
					}

					// Removal waits until the index loop ends so that no entries are skipped.
					for (int i = 0; i < itemsToRemove.Count; i++)
					{
						missionItemGroup.createdShips.Remove(itemsToRemove[i]);
					}
				}
			}
		}
		/// <summary>
		/// Spawns the SpawnItemGroupAtPosition commands in missionData order. Other commands are
		/// skipped.
		/// </summary>
		private void spawnAll()
		{
			// This spawns the item groups!
			for (int i = 0; i < missionData.commands.Count; i++)
			{
				CommandData command = missionData.commands[i];

				if (command.command == "SpawnItemGroupAtPosition")
				{
					spawnItemGroup(command);

				}
			}
		}

		/// <summary>
		/// Applies a change by deleting and respawning the group, not by moving it. When something
		/// is selected, the handle and the last-known transform are reset to the selected command's
		/// values, so the reposition is not read as a drag on the next frame.
		/// </summary>
		private void updateSpawnedItemPositionFromForm(CommandData command)
		{
			if (spawnedItemGroups.ContainsKey(command))
			{
				deleteSpawnedItem(command);
			}
			if (!spawnedItemGroups.ContainsKey(command))
			{
				spawnItemGroup(command);
				if (selectedSpawn != null)
				{
					positionerHandle.transform.position = CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("position"));
					positionerHandle.rotationReadout = CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("rotation"));
					lastHandlePosition = positionerHandle.transform.position; // don't let it unselect after being moved by tde
					lastHandleRotation = positionerHandle.rotationReadout;
				}
			}
		}

		private void checkInputs()
		{
			ShipSelection.setPointerItems(true);

			// A released Select picks the group under the pointer, unless a handle drag is running
			// or the pointer is over the GUI.
			if (GBInputManager.getUp("Select") && !threeDEditorController.dragInProgress() && !GBInputManager.isOverGUI)
			{
				selectItemGroup(ShipSelection.getPointerItem());
			}
			
		}
		/// <summary>
		/// Selects the command whose spawned hierarchy contains the UnitPrefabInfo owner of the
		/// clicked object. A click on nothing that was spawned keeps the current selection, and the
		/// handle moves only when some command is selected.
		/// </summary>
		private void selectItemGroup(GameObject selectedItem)
		{
			if (selectedItem != null)
			{
				UnitPrefabInfo unitPrefabInfo = selectedItem.GetComponentInParent<UnitPrefabInfo>();
				
				foreach (KeyValuePair<CommandData, GameObject> spawnedItemGroup in spawnedItemGroups)
				{
					UnitPrefabInfo[] unitPrefabInfosInItemGroup = spawnedItemGroup.Value.GetComponentsInChildren<UnitPrefabInfo>();
					for (int i = 0; i < unitPrefabInfosInItemGroup.Length; i++)
					{
						if(unitPrefabInfo.gameObject == unitPrefabInfosInItemGroup[i].gameObject)
						{
							selectedSpawn = spawnedItemGroup.Key;
						}
					}
					
				}
				
				if (selectedSpawn != null)
				{
					MoveHandleToSelectedSpawn();
				}
			}
		}
		
		private void selectItemGroup(CommandData fromCommand)
		{
			selectedSpawn = fromCommand;
			MoveHandleToSelectedSpawn();
		}
		/// <summary>
		/// Shows the handle at the selected command's saved transform and syncs the last-known
		/// values so this jump is not taken for a drag, then announces the selection.
		/// </summary>
		private void MoveHandleToSelectedSpawn()
		{
			positionerHandle.gameObject.SetActive(true);
			positionerHandle.transform.position = CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("position"));
			positionerHandle.rotationReadout = CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("rotation"));
			lastHandlePosition = positionerHandle.transform.position; // don't let it unselect after being moved by tde
			lastHandleRotation = positionerHandle.rotationReadout;

			EditorEvents.GetInstance().FireCommandSelectExternal(selectedSpawn);
		}

		
	
		/// <summary>
		/// With selectedSpawn cleared, Update writes handle moves into no command.
		/// </summary>
		public void deselectItemGroup()
		{
			positionerHandle.gameObject.SetActive(false); 
			selectedSpawn = null;
		}

		/// <summary>
		/// Compares and refreshes the stored transform in a single call, so each change is reported
		/// once. A change in either position or rotation counts, using Unity's approximate Vector3
		/// equality.
		/// </summary>
		private bool handleHasMoved()
		{
			bool changed = false;
			if (lastHandlePosition != positionerHandle.transform.position)
			{
				lastHandlePosition = positionerHandle.transform.position;
				changed = true;
			}
			if(lastHandleRotation != positionerHandle.rotationReadout)
			{
				lastHandleRotation = positionerHandle.rotationReadout;
				changed = true;
			}
			return changed;
		}
	}
}
