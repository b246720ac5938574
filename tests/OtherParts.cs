// The parts of src/ outside the game's scene (JOBS.md 17-21), each on its own small objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for the map preview brush, texture helpers, array helpers, hierarchy list merging and the
/// GUI demo, each built on fresh objects.
/// </summary>
public class OtherParts
{
	[Fact]
	public void BrushPreviewMarksTheCellsItWouldCoverThatHoldATile()
	{
		// Reset comes first so that Engine.AllObjects, checked at the end, holds only what this
		// test creates.
		Engine.Reset();
		TileMap map = new GameObject("Map").AddComponent<TileMap>();
		map.transform.position = new Vector3(8, 8, 0);
		SpriteBrush brush = ScriptableObject.CreateInstance<SpriteBrush>();
		brush.prefab = new GameObject("Prefab");
		brush.prefab.AddComponent<SpriteRenderer>();
		map.brushes = new List<SpriteBrush> { brush };
		map.AddTile(new TilePosition(map) { column = 4, row = -3 }, 0);
		map.AddTile(new TilePosition(map) { column = 5, row = -2 }, 0);
		GameObject go = new GameObject("Preview");
		go.transform.position = new Vector3(1, 2, 0);
		go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(40, 20), new Rect(0, 0, 40, 20), Vector2.zero, 1);
		BrushPreview preview = go.AddComponent<BrushPreview>();
		preview.map = map;
		// A 40 by 20 sprite at one pixel per unit spans 3 by 2 cells of 16 units, rounding up.
		// From grid cell (2,-2) it covers columns 2 to 4 and rows -2 and -3, so the tile at (4,-3)
		// falls inside and the one at (5,-2) lies one column outside.
		preview.gridPosition = new Vector2(2, -2);
		Assert.Equal(new Vector2(3, 2), preview.tileArea);
		Engine.DrawGizmosSelected(go);
		// The wire box is that 48 by 32 area at the preview's position. The half-alpha red cube
		// marks the covered tile at the map origin plus 16 per cell: 8 + 4*16 = 72 and 8 - 3*16 =
		// -40.
		Assert.Equal(new[] { ("wire", new Vector3(1, 2, 0), new Vector3(48, 32, 0), Color.red), ("cube", new Vector3(72, -40, 0), new Vector3(16, 16, 0), new Color(1, 0, 0, 0.5f)) }, Gizmos.drawn);
		Assert.True(preview.overlap);
		// From (0,0) the covered cells hold neither tile, so only the wire box is drawn and the
		// overlap flag clears.
		preview.gridPosition = new Vector2(0, 0);
		Engine.DrawGizmosSelected(go);
		Assert.Equal("wire", Gizmos.drawn.Single().shape);
		Assert.False(preview.overlap);
		preview.Destroy();
		// This comparison uses Unity's overloaded equality, which is true for a destroyed object
		// even though the reference remains.
		Assert.True(go == null);
		Assert.DoesNotContain(Engine.AllObjects, o => o.name == "Preview");
	}

	[Fact]
	public void TexturesAreCroppedResizedAndCloned()
	{
		Texture2D sheet = new Texture2D(6, 5);
		// Each pixel records its own coordinates (red x/10, green y/10), so any copied pixel shows
		// where on the sheet it came from.
		for (int x = 0; x < 6; x++) for (int y = 0; y < 5; y++) sheet.SetPixel(x, y, new Color(x / 10f, y / 10f, 0));
		Sprite sprite = Sprite.Create(sheet, new Rect(2, 1, 4, 4), Vector2.zero, 1);
		Texture2D crop = Texture2DUtility.TextureFromSprite(sprite);
		Assert.Equal((4, 4), (crop.width, crop.height));
		// The crop starts at the sprite rect's origin (2,1), so crop pixel (x,y) must match sheet
		// pixel (x+2,y+1).
		for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) Assert.Equal(sheet.GetPixel(x + 2, y + 1), crop.GetPixel(x, y));
		// A non-square strip checks width and height separately: rect (0,2,6,2) maps row pixel
		// (1,1) to sheet pixel (1,3).
		Texture2D row = Texture2DUtility.TextureFromSprite(Sprite.Create(sheet, new Rect(0, 2, 6, 2), Vector2.zero, 1));
		Assert.Equal((6, 2, sheet.GetPixel(1, 3)), (row.width, row.height, row.GetPixel(1, 1)));
		Texture2D half = Texture2DUtility.TextureFromSprite(sprite, 0.5f);
		Assert.Equal((2, 2), (half.width, half.height));
		// At half scale the 4 by 4 crop becomes 2 by 2. Pixel (1,1) is expected to equal the mean
		// of the whole crop: red over columns 2 to 5 averages 0.35, green over rows 1 to 4
		// averages 0.25, and alpha stays 1 from the three-argument Color.
		Color mean = half.GetPixel(1, 1);
		// Rounding to five places absorbs float error in the averaged channels.
		Assert.Equal(new[] { 0.35, 0.25, 0, 1 }, new double[] { mean.r, mean.g, mean.b, mean.a }.Select(v => System.Math.Round(v, 5)));
		Texture2D copy = Texture2DUtility.Clone(crop);
		Assert.Equal(crop.GetPixels(), copy.GetPixels());
		// Writing to the clone shows it owns its pixels, because the crop still holds the sheet's
		// colour afterwards.
		copy.SetPixel(0, 0, Color.white);
		Assert.Equal(sheet.GetPixel(2, 1), crop.GetPixel(0, 0));
	}

	[Fact]
	public void ArrayExtBuildsTheChangedArray()
	{
		string[] array = { "a", "b" };
		// Add appends even a value that is already present.
		ProGroups.ArrayExt.Add(ref array, "a");
		ProGroups.ArrayExt.AddRange(ref array, new[] { "c", "d", "b" });
		Assert.Equal(new[] { "a", "b", "a", "c", "d", "b" }, array);
		// Removing by value drops every match, so both "a" entries go.
		ProGroups.ArrayExt.Remove(ref array, "a");
		Assert.Equal(new[] { "b", "c", "d", "b" }, array);
		// The array form removes each listed value wherever it occurs and ignores "x", which is
		// absent.
		ProGroups.ArrayExt.Remove(ref array, new[] { "b", "x" });
		Assert.Equal(new[] { "c", "d" }, array);
		ProGroups.ArrayExt.RemoveAt(ref array, 0);
		Assert.Equal(new[] { "d" }, array);
	}

	[Fact]
	public void QObjectListMergeAppendsTheOtherListsAndLeavesThemAlone()
	{
		Engine.Reset();
		GameObject a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
		var mine = a.AddComponent<weldatix.qhierarchy.QObjectList>();
		var other = b.AddComponent<weldatix.qhierarchy.QObjectList>();
		mine.lockedObjects.Add(a);
		mine.editModeInvisibleObjects.Add(b);
		other.lockedObjects.Add(a);
		other.editModeVisibileObjects.Add(b);
		other.editModeInvisibleObjects.AddRange(new[] { c, a });
		// Merge appends the other list's entries after this list's own, in order and without
		// dropping duplicates, which is why a appears twice in the locked list.
		mine.merge(other);
		Assert.Equal(new[] { a, a }, mine.lockedObjects);
		Assert.Equal(new[] { b }, mine.editModeVisibileObjects);
		Assert.Equal(new[] { b, c, a }, mine.editModeInvisibleObjects);
		// The other list keeps its original counts, so merging only reads from it.
		Assert.Equal((1, 1, 2), (other.lockedObjects.Count, other.editModeVisibileObjects.Count, other.editModeInvisibleObjects.Count));
	}

	[Fact]
	public void Demo2LabelsEveryGuiPass()
	{
		Engine.Reset();
		new GameObject("Demo").AddComponent<Demo2>();
		Engine.StartScene();
		var label = new[] { (new Rect(5, 5, 200, 22), "Hello scene 2") };
		// Checking after each of two frames shows that every GUI pass records exactly this one
		// label rather than an accumulating list.
		Engine.Frame();
		Assert.Equal(label, GUI.labels);
		Engine.Frame();
		Assert.Equal(label, GUI.labels);
	}
}
