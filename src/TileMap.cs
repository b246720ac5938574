/*
 * Keeps a grid's tile objects under this transform in a dictionary keyed by (column, row), one
 * TileReference per cell. AddTile copies a brush's prefab into a cell and records it; FindTile,
 * RemoveTile and ClearMap read or destroy those records. brushes must hold an entry at every
 * brushID passed in.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid of tile instances, children of this object, drawn with the brushes.
/// </summary>
public class TileMap : MonoBehaviour {

	public int gridSize = 16;
	public List<SpriteBrush> brushes;

	private Dictionary<(int, int), TileReference> tiles = new Dictionary<(int, int), TileReference>();

	/// <summary>
	/// Places the brush's prefab at the cell, named after the cell, e.g. "Tile(3,-2)".
	/// </summary>
	public TileReference AddTile(TilePosition position, int brushID) {
		SpriteBrush brush = brushes[brushID];
		GameObject instance = GameObjectUtil.Instantiate(brush.prefab, Vector3.zero, true);
		// Parented first, so the next line's world position becomes an offset from this map.
		instance.transform.SetParent(transform);
		instance.transform.position = position.pos;
		instance.name = "Tile(" + position.column + "," + position.row + ")";
		instance.GetComponent<SpriteRenderer>().sprite = brush.sprite;

		TileReference tileRef = new TileReference();
		tileRef.instance = instance;
		tileRef.position = position;
		tileRef.brushID = brushID;
		// A second tile at an occupied cell replaces the stored reference; the earlier object
		// stays under the map, out of reach of FindTile.
		tiles[(position.column, position.row)] = tileRef;
		return tileRef;
	}

	public void RemoveTile(TilePosition position, bool immediate) {
		TileReference tileRef = FindTile(position);
		if (tileRef == null) {
			return;
		}
		if (immediate) {
			DestroyImmediate(tileRef.instance);
		} else {
			Destroy(tileRef.instance);
		}
		tiles.Remove((position.column, position.row));
	}

	public TileReference FindTile(TilePosition position) {
		TileReference tileRef;
		tiles.TryGetValue((position.column, position.row), out tileRef);
		return tileRef;
	}

	public void ClearMap() {
		// Objects go with the deferred Destroy, but the records are cleared at once.
		foreach (TileReference tileRef in tiles.Values) {
			Destroy(tileRef.instance);
		}
		tiles.Clear();
	}
}
