using UnityEngine;

/// <summary>
/// A tile placed on a TileMap.
/// </summary>
public class TileReference {

	public GameObject instance;
	public TilePosition position;
	public int brushID;
}
