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

	/// <summary>A new run of the program; keepPrefs keeps what the last run saved.</summary>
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
	public Actor player { get { return game.player; } }
	public BattleWindow battle { get { return (BattleWindow)game.screenManager.modalManager.modals[(int)Modals.Battle]; } }
	public string[] buttons { get { return Line("buttons").Split(' '); } }

	/// <summary>What the named text shows, or null when it shows nothing.</summary>
	public string Line(string name)
	{
		return shown.Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();
	}

	/// <summary>Runs the commands, one a line, and keeps what the last one showed.</summary>
	public Play Do(string commands)
	{
		foreach (string line in commands.Split('\n').Where(l => l.Trim().Length > 0)) shown = host.Do(line);
		return this;
	}

	public Play Click(Tile tile) { return Do("click Tile(" + (int)tile.position.x + "," + -(int)tile.position.y + ")"); }

	public Tile First(Func<Tile, bool> which) { return map.tiles.First(which); }

	/// <summary>A new hero named BOB on the scenario picked with NextScenario, tips off, the castle dug.</summary>
	public Play Begin(int scenario = 0, bool tips = false)
	{
		PlayerPrefs.SetInt("Tips", tips ? 0 : 1);
		Do("click Start\nclick B\nclick O\nclick B\nclick Accept\nwait 2");
		for (int i = 0; i < scenario; i++) Do("click NextScenario\nwait 2");
		return Do("click Play\nwait 6");
	}

	/// <summary>BOB slays the Easy island's boss and wins.</summary>
	public Play Win()
	{
		Begin();
		player.level = map.Mines;
		return Click(First(t => t.isMonster)).Do("wait 3").Hit().Do("wait 3").Hit().Do("wait 6");
	}

	/// <summary>BOB, at 1 health, falls to a Medium island's monster.</summary>
	public Play Lose()
	{
		Begin(1);
		player.health = 1;
		return Click(First(t => t.isMonster)).Do("wait 12");
	}

	/// <summary>Waits for the marker to reach the icon, then presses Submit.</summary>
	public Play Hit(int icon = 0)
	{
		for (int frame = 0; frame < 3000; frame++) {
			if (battle.active && !battle.paused && Mathf.CeilToInt(7 * battle.sliderManager.currentValue) == battle.battleIcons[icon].lastLocation) return Do("press Submit");
			Do("wait 0.03");
		}
		throw new Exception("the battle never let the hero hit");
	}
}
