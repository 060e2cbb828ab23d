/*
 * Marker component tagging a GameObject as a spawned item group's root handle.
 */
using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
	public class ItemGroupParent : MonoBehaviour
	{

	}
}
