/*
 * Holds a Toggle and its label; toggleGroup is write-only and forwards to toggle.group.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {

	public Text label;
	public Toggle toggle;

	public ToggleGroup toggleGroup {
		set { toggle.group = value; }
	}
}
