using UnityEngine;

/// <summary>
/// What a TileMap draws for a brush id: the tile prefab (with a SpriteRenderer) and its sprite.
/// </summary>
public class SpriteBrush : ScriptableObject {

	public GameObject prefab;
	public Sprite sprite;
}
