using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An action's icon on the battle slider; lastLocation is its last slot.
/// </summary>
public class BattleIcon : MonoBehaviour {

	public BattleAction action;
	public int lastLocation;

	public Sprite sprite {
		get { return GetComponent<Image>().sprite; }
		set { GetComponent<Image>().sprite = value; }
	}
}
