using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Makes a map tile clickable: a click presses tile id on the game screen.
/// </summary>
public class TileButton : MonoBehaviour, IPointerClickHandler {

	public int id;
	public GameScreen gameScreen;

	public void OnPointerClick(PointerEventData eventData) {
		gameScreen.ButtonPress(id);
	}
}
