// The host's input and output: runs a player's typed commands on the scene as frames, and tells what
// the active windows show, the map as drawn, and each sound started.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	/// <summary>Frames an input is held for: just over the scripts' 0.2 s input delay, so a held axis moves once.</summary>
	const int inputFrames = 7;

	public readonly GameManager gameManager;

	public Host(string dataDir) { gameManager = Scene.Build(dataDir); }

	/// <summary>Runs one command (click NAME, press BUTTON, key KEY, axis NAME VALUE, wait SECONDS) and tells the result.</summary>
	public string Do(string command)
	{
		string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length < 2) return "commands: click NAME, press BUTTON, key KEY, axis NAME VALUE, wait SECONDS\n";
		switch (words[0]) {
			case "click":
				GameObject target = Find(words[1]);
				if (target == null) return "nothing active is named " + words[1] + "\n";
				Engine.Click(target);
				break;
			case "press":
				Input.PressButton(words[1]);
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				break;
			case "axis":
				Input.SetAxis(words[1], float.Parse(words[2]));
				break;
			case "wait":
				Engine.Run(float.Parse(words[1]));
				return Show();
			default:
				return "unknown command " + words[0] + "\n";
		}
		Engine.Run(inputFrames * Engine.step);
		if (words[0] == "axis") Input.SetAxis(words[1], 0);
		return Show();
	}

	public static GameObject Find(string name)
	{
		return Engine.AllObjects.LastOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	/// <summary>Each active text as "name: text", the map rows, the buttons to click, then the sounds started since last time.</summary>
	public string Show()
	{
		var sb = new StringBuilder();
		foreach (Text text in Engine.AllObjects.Where(o => o.transform.parent == null).SelectMany(o => o.GetComponentsInChildren<Text>())) {
			if (text.text.Length > 0) sb.Append(text.name + ": " + text.text.Replace("\n", " | ") + "\n");
		}
		TileMap map = Engine.AllObjects.Select(o => o.GetComponent<TileMap>()).FirstOrDefault(m => m != null && m.gameObject.activeInHierarchy);
		if (map != null) ShowMap(map, sb);
		var buttons = Engine.AllObjects.Where(o => o.activeInHierarchy && (o.GetComponent<Button>() != null || o.GetComponent<Toggle>() != null)).Select(o => o.name);
		sb.Append("buttons: " + string.Join(" ", buttons) + "\n");
		foreach (string sound in AudioSource.started) sb.Append("sound: " + sound + "\n");
		AudioSource.started.Clear();
		return sb.ToString();
	}

	/// <summary>A row a line, labelled with the row of the tile names Tile(column,row); each tile is its brush's first letter, the selection marked with '>'.</summary>
	static void ShowMap(TileMap map, StringBuilder sb)
	{
		var cells = map.GetComponentsInChildren<SpriteRenderer>()
			.Select(r => (x: Mathf.RoundToInt(r.transform.localPosition.x / map.gridSize), y: Mathf.RoundToInt(r.transform.localPosition.y / map.gridSize), r))
			.ToList();
		var tiles = cells.Where(c => c.r.GetComponent<TileButton>() != null || c.r.sprite.name == "Water").ToList();
		if (tiles.Count == 0) return;
		var selected = cells.FirstOrDefault(c => c.r.sprite.name == "Selection");
		for (int y = 0; y >= tiles.Min(c => c.y); y--) {
			sb.Append("map " + y.ToString().PadLeft(3) + ":");
			for (int x = 0; x <= tiles.Max(c => c.x); x++) {
				var tile = tiles.FirstOrDefault(c => c.x == x && c.y == y);
				sb.Append(selected.r != null && selected.x == x && selected.y == y ? '>' : ' ');
				sb.Append(tile.r == null ? ' ' : tile.r.sprite.name[0]);
			}
			sb.Append("\n");
		}
	}
}
