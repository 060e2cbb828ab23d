/*
 * Gives asset-picking form elements the editor launcher, whose campaign package holds the asset
 * bundle they load from.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using JALNERO.Editors.UI.Launcher;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class BaseFormElementAsset : BaseFormElement {
		[Header("External")]
		public EditorLauncherManager editorLauncherManager;
	}
}
