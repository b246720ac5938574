using UnityEngine;

/// <summary>
/// A cell of a TileMap; rows go negative downward.
/// </summary>
public class TilePosition {

	public int column;
	public int row;
	public Vector2 tileArea = new Vector2(1, 1);

	private TileMap map;

	public TilePosition(TileMap map) {
		this.map = map;
	}

	/// <summary>
	/// Each cell of tileArea from this one: columns to the right, rows downward.
	/// </summary>
	public TilePosition[] allTiles {
		get {
			int columns = (int)tileArea.x;
			int rows = (int)tileArea.y;
			TilePosition[] cells = new TilePosition[columns * rows];
			for (int r = 0; r < rows; r++) {
				for (int c = 0; c < columns; c++) {
					TilePosition cell = new TilePosition(map);
					cell.column = column + c;
					cell.row = row - r;
					cells[r * columns + c] = cell;
				}
			}
			return cells;
		}
	}

	/// <summary>
	/// World position of the cell.
	/// </summary>
	public Vector3 pos {
		get {
			return map.transform.position + new Vector3(column * map.gridSize, row * map.gridSize, 0);
		}
	}
}
