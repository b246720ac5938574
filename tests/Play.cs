// Drives the scene the example builds, the way a player does, with Random seeded and PlayerPrefs in memory.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public readonly Host host;
	public string shown;

	public Play(int seed = 1, bool keepPrefs = false)
	{
		if (!keepPrefs) PlayerPrefs.UseFile(null);
		UnityEngine.Random.InitState(seed);
		Debug.quiet = true;
		Debug.exceptions.Clear();
		host = new Host(Path.Combine(AppContext.BaseDirectory, "Data"));
		shown = host.Show();
	}

	public GameManager game { get { return host.gameManager; } }
	public Map map { get { return game.activeScenario.map; } }

	/// <summary>Runs the commands, one a line, and keeps what the last one showed.</summary>
	public Play Do(string commands)
	{
		foreach (string line in commands.Split('\n').Where(l => l.Trim().Length > 0)) shown = host.Do(line);
		return this;
	}

	public string Tile(Tile tile) { return "click Tile(" + (int)tile.position.x + "," + -(int)tile.position.y + ")"; }

	/// <summary>A new hero named BOB on the Easy island, tips off, ready to dig.</summary>
	public Play StartEasy()
	{
		PlayerPrefs.SetInt("Tips", 1);
		return Do("click Start\nclick B\nclick O\nclick B\nclick Accept\nwait 2\nclick Play\nwait 3");
	}
}
