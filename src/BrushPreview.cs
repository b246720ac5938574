/*
 * Previews a sprite brush on a TileMap. Its footprint in grid cells comes from the sprite's
 * bounds. While the object is selected, the gizmo pass outlines that footprint and fills any cells
 * the map already holds.
 */
using UnityEngine;

public class BrushPreview : MonoBehaviour
{
public string tileId;

public TileMap map;

public bool overlap;

public Vector2 gridPosition = Vector2.zero;

private SpriteRenderer spriteRenderer
{
get
{
return GetComponent<SpriteRenderer>();
}
}

public Vector2 tileArea
{
get
{
Vector3 size = spriteRenderer.sprite.bounds.size;
int gridSize = map.gridSize;
// Rounds up, so a sprite 48 units wide with gridSize 32 spans 2 columns.
return new Vector2(Mathf.CeilToInt(size.x / gridSize), Mathf.CeilToInt(size.y / gridSize));
}
}

private void OnDrawGizmosSelected()
{
int gridSize = map.gridSize;
Vector2 size = new Vector2(tileArea.x * gridSize, tileArea.y * gridSize);
Gizmos.color = Color.red;
Gizmos.DrawWireCube(transform.position, size);
Color color = Color.red;
color.a *= 0.5f;
Gizmos.color = color;
// Reset on every gizmo pass, so it reflects only the latest draw.
overlap = false;
TilePosition tilePosition = new TilePosition(map);
tilePosition.column = (int)gridPosition.x;
tilePosition.row = (int)gridPosition.y;
tilePosition.tileArea = tileArea;
foreach (TilePosition tile in tilePosition.allTiles)
{
if (map.FindTile(tile) != null)
{
overlap = true;
Gizmos.DrawCube(tile.pos, new Vector2(gridSize, gridSize));
}
}
}

public void Destroy()
{
Object.DestroyImmediate(gameObject);
}
}
