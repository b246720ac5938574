using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The island of a scenario: tiles row-major (id = y * width + x, y grows downward).
/// </summary>
[System.Serializable]
public class Map {

	public int width;
	public int height;
	public int Mines;
	public int uncleared;
	public Tile[] tiles;

	/// <summary>
	/// The castle tile; derived, since a loaded game restores only the tiles.
	/// </summary>
	public Tile startTile {
		get {
			return System.Array.Find(tiles, t => t.isCastle);
		}
	}

	public Map() {
	}

	/// <summary>
	/// Land inside the ellipse inscribed in the map less a ring of water; the castle in the centre;
	/// `mines` monsters and max(1, mines / 3) towns on random land not next to the castle.
	/// Uses UnityEngine.Random only, so a seed fixes the map.
	/// </summary>
	public Map(int width, int height, int mines) {
		this.width = width;
		this.height = height;
		Mines = mines;
		tiles = new Tile[width * height];
		float rx = width / 2f - 1;
		float ry = height / 2f - 1;
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				Tile tile = new Tile();
				tile.id = y * width + x;
				tile.position = new Vector2(x, y);
				float dx = (x + 0.5f - width / 2f) / rx;
				float dy = (y + 0.5f - height / 2f) / ry;
				tile.empty = dx * dx + dy * dy > 1;
				if (!tile.empty) {
					uncleared++;
				}
				tiles[tile.id] = tile;
			}
		}

		Tile castle = FindTile(width / 2, height / 2);
		castle.isCastle = true;
		Tile[] castleNeighbors = GetNeighbors(castle);
		List<Tile> free = new List<Tile>();
		foreach (Tile tile in tiles) {
			if (!tile.empty && tile != castle && System.Array.IndexOf(castleNeighbors, tile) < 0) {
				free.Add(tile);
			}
		}
		for (int i = 0; i < mines; i++) {
			TakeRandom(free).isMonster = true;
		}
		for (int i = Mathf.Max(1, mines / 3); i > 0; i--) {
			TakeRandom(free).isTown = true;
		}

		foreach (Tile tile in tiles) {
			foreach (Tile neighbor in GetNeighbors(tile)) {
				if (neighbor != null && neighbor.isMonster) {
					tile.surroundedBy++;
				}
			}
		}
	}

	static Tile TakeRandom(List<Tile> list) {
		int index = Random.Range(0, list.Count);
		Tile tile = list[index];
		list.RemoveAt(index);
		return tile;
	}

	/// <summary>
	/// Marks the tile visited; the first time it also counts down uncleared.
	/// </summary>
	public void Dig(int x, int y) {
		Tile tile = FindTile(x, y);
		if (!tile.visited) {
			tile.visited = true;
			uncleared--;
		}
	}

	/// <summary>
	/// The 8 tiles around, row by row from the top left; null where off the map.
	/// </summary>
	public Tile[] GetNeighbors(Tile tile) {
		Tile[] neighbors = new Tile[8];
		int i = 0;
		for (int dy = -1; dy <= 1; dy++) {
			for (int dx = -1; dx <= 1; dx++) {
				if (dx != 0 || dy != 0) {
					neighbors[i++] = FindTile((int)tile.position.x + dx, (int)tile.position.y + dy);
				}
			}
		}
		return neighbors;
	}

	public Tile FindTile(int x, int y) {
		if (x < 0 || y < 0 || x >= width || y >= height) {
			return null;
		}
		return tiles[y * width + x];
	}

	/// <summary>
	/// JSON with the keys GameManager.LoadGameState reads.
	/// </summary>
	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"Mines\":" + Mines + ",\"uncleared\":" + uncleared + ",\"Width\":" + width + ",\"Height\":" + height + ",\"tiles\":[");
		for (int i = 0; i < tiles.Length; i++) {
			Tile t = tiles[i];
			sb.Append(i > 0 ? ",{" : "{");
			sb.Append("\"id\":" + t.id + ",\"x\":" + (int)t.position.x + ",\"y\":" + (int)t.position.y);
			sb.Append(",\"visited\":" + Json(t.visited) + ",\"isMonster\":" + Json(t.isMonster) + ",\"surroundBy\":" + t.surroundedBy);
			sb.Append(",\"remove\":" + Json(t.remove) + ",\"dead\":" + Json(t.isDead) + ",\"empty\":" + Json(t.empty));
			sb.Append(",\"isTown\":" + Json(t.isTown) + ",\"isCastle\":" + Json(t.isCastle) + "}");
		}
		sb.Append("]}");
		return sb.ToString();
	}

	static string Json(bool value) {
		return value ? "true" : "false";
	}
}
