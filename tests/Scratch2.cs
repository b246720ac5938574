using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch2
{
	readonly ITestOutputHelper output;
	public Scratch2(ITestOutputHelper output) { this.output = output; }
	void W(Play p, string c = null) { if (c != null) p.Do(c); output.WriteLine("--- " + c + "\n" + string.Join("\n", p.shown.Split('\n').Where(l => !l.StartsWith("map") && !l.StartsWith("Stat") && !l.StartsWith("Hero")))); }

	[Fact]
	public void LoseContinueQuick()
	{
		var p = new Play();
		PlayerPrefs.SetInt("Tips", 1);
		p.Do("click Start\nclick Accept\nwait 2\nclick NextScenario\nwait 3");
		W(p); W(p, "click Play"); W(p, "wait 6");
		p.game.player.health = 1;
		var monster = p.map.tiles.First(t => t.isMonster);
		W(p, p.Tile(monster)); W(p, "wait 3");
		for (int i = 0; i < 40 && p.game.player.alive; i++) p.Do("wait 1");
		W(p, "wait 0.1"); W(p, "wait 1"); W(p, "wait 1"); W(p, "wait 1"); 
		W(p, "click ActionButton"); W(p, "wait 3");
		W(p, "key Escape"); W(p, "click Quit"); W(p, "click QuickGame"); W(p, "wait 3");
		output.WriteLine(p.game.player.name + p.game.activeScenario.name);
		foreach (var e in UnityEngine.Debug.exceptions) output.WriteLine(e.ToString());
	}
}
