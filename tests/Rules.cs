// The rules the jobs rest on: the map, digging, battle, scoring, saving and the stats archive.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for map generation, digging, battle, scores, saving and continuing, and stats totals, run
/// against generated maps and scripted play.
/// </summary>
public class Rules
{
	/// <summary>
	/// Unity's random generator is seeded before generation, so the same size, count and seed yield
	/// the same map, which the ToString comparison in MapHolds relies on.
	/// </summary>
	static Map NewMap(Sizes size, int mines, int seed)
	{
		Scenario scenario = ScriptableObject.CreateInstance<Scenario>();
		scenario.mapSize = size;
		scenario.totalMonsters = mines;
		UnityEngine.Random.InitState(seed);
		scenario.GenerateNewMap();
		return scenario.map;
	}

	[Fact]
	public void MapsHoldTheirMonstersTownsAndCastle()
	{
		foreach (var (size, mines, width, height) in new[] { (Sizes.Small, 2, 8, 6), (Sizes.Medium, 8, 10, 8), (Sizes.Large, 12, 12, 10) }) MapHolds(size, mines, width, height);
	}

	static void MapHolds(Sizes size, int mines, int width, int height)
	{
		Map map = NewMap(size, mines, 5);
		Assert.Equal((width, height, mines, width * height), (map.width, map.height, map.Mines, map.tiles.Length));
		Assert.Equal(mines, map.tiles.Count(t => t.isMonster && !t.empty && !t.isTown && !t.isCastle));
		// Towns number a third of the monsters, but at least one: Small has 2 monsters, giving
		// max(1,0) = 1 town; Medium gives 8/3 = 2; Large gives 12/3 = 4.
		Assert.Equal(System.Math.Max(1, mines / 3), map.tiles.Count(t => t.isTown && !t.empty && !t.isCastle));
		Tile castle = map.tiles.Single(t => t.isCastle);
		// The castle sits at the integer centre, (4,3) on the 8 by 6 Small map, and is also the
		// start tile.
		Assert.Equal((new Vector2(width / 2, height / 2), castle), (castle.position, map.startTile));
		Assert.False(castle.empty);
		Assert.DoesNotContain(map.GetNeighbors(castle), t => t.isMonster || t.isTown);
		Assert.Equal(map.tiles.Count(t => !t.empty), map.uncleared);
		for (int i = 0; i < map.tiles.Length; i++) {
			Tile tile = map.tiles[i];
			// Tiles are stored row by row, so on a map 8 wide id 13 sits at (5,1).
			Assert.Equal((i, new Vector2(i % width, i / width)), (tile.id, tile.position));
			// The outer ring of columns and rows is always empty.
			if (i % width == 0 || i % width == width - 1 || i < width || i >= width * (height - 1)) Assert.True(tile.empty);
			// A tile's count equals its monster neighbours; off-map slots are null and skipped.
			Assert.Equal(map.GetNeighbors(tile).Count(t => t != null && t.isMonster), tile.surroundedBy);
		}
		Assert.Equal(map.ToString(), NewMap(size, mines, 5).ToString());
	}

	[Fact]
	public void DigNeighboursAndBrushes()
	{
		Map map = NewMap(Sizes.Small, 4, 3);
		int uncleared = map.uncleared;
		map.Dig(3, 2);
		// The second dig on the same tile is expected to leave uncleared unchanged, so each tile
		// counts only once.
		map.Dig(3, 2);
		Assert.True(map.FindTile(3, 2).visited);
		Assert.Equal(uncleared - 1, map.uncleared);
		// Neighbours come in eight fixed slots: the row above left to right, then left and right,
		// then the row below, with null off the map. For tile 0 at (0,0) only slots 4, 6 and 7
		// exist.
		Assert.Equal(new[] { null, null, null, null, map.tiles[1], null, map.tiles[8], map.tiles[9] }, map.GetNeighbors(map.tiles[0]));
		Assert.Equal(new[] { map.tiles[38], map.tiles[39], null, map.tiles[46], null, null, null, null }, map.GetNeighbors(map.tiles[47]));
		Assert.All(new[] { map.FindTile(-1, 0), map.FindTile(0, -1), map.FindTile(8, 0), map.FindTile(0, 6) }, Assert.Null);
		// An unvisited monster shows brush 1 like a town, whatever its count. A visited clear
		// tile's ID rises with its count, so 0 gives 6 and 3 gives 9.
		var states = new[] {
			new Tile { empty = true }, new Tile { isTown = true }, new Tile { isMonster = true, surroundedBy = 2 }, new Tile { isCastle = true },
			new Tile { isCastle = true, visited = true }, new Tile { isTown = true, visited = true }, new Tile { isMonster = true, visited = true },
			new Tile { isMonster = true, isDead = true, visited = true }, new Tile { visited = true }, new Tile { visited = true, surroundedBy = 3 } };
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 4, 5, 6, 9 }, states.Select(t => t.brushID));
	}

	[Fact]
	public void DiggingFloodsOpenSafeNeighboursAndCountsOneDay()
	{
		var p = new Play(13).Begin(2);
		p.game.activeScenario.randomBattleOdds = 0;
		Map map = p.map;
		// The test starts from the unvisited clear tile with count 0 whose predicted flood is
		// largest.
		Tile start = map.tiles.Where(t => !t.visited && !t.empty && !t.isMonster && !t.isTown && t.surroundedBy == 0).OrderBy(t => -Flood(map, t).Count).First();
		var flood = Flood(map, start);
		// The lone tile has a count and lies outside that flood, so digging it should open nothing
		// but itself.
		Tile lone = map.tiles.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown && t.surroundedBy > 0 && !flood.Contains(t));
		var expected = map.tiles.Where(t => t.visited).Union(flood).OrderBy(t => t.id).ToList();
		Assert.True(flood.Count > 1);
		int days = p.player.days, uncleared = map.uncleared;
		p.Click(start).Do("wait 5");
		Assert.Equal(expected, map.tiles.Where(t => t.visited));
		// One click costs one day however many tiles open, and uncleared drops by the flood's
		// size.
		Assert.Equal((days + 1, uncleared - flood.Count), (p.player.days, map.uncleared));
		p.Click(lone).Do("wait 5");
		Assert.Equal(expected.Append(lone).OrderBy(t => t.id), map.tiles.Where(t => t.visited));
		Assert.Equal(days + 2, p.player.days);
	}

	/// <summary>What a dig opens by the rule: a 0 tile opens its unvisited land neighbours that are no monster or town and have at most 1 monster near.</summary>
	static List<Tile> Flood(Map map, Tile start)
	{
		var open = new List<Tile> { start };
		// The list grows while it is walked, so the index loop also expands tiles added on the
		// way. The Contains check keeps each tile to a single entry, which ends the loop.
		for (int i = 0; i < open.Count; i++) {
			// A tile with a count opens but does not spread any further.
			if (open[i].surroundedBy > 0) continue;
			open.AddRange(map.GetNeighbors(open[i]).Where(n => n != null && !n.visited && !n.empty && !n.isMonster && !n.isTown && n.surroundedBy <= 1 && !open.Contains(n)));
		}
		return open;
	}

	static WoDStatsManager GameStats { get { return SingletonUtil.GetSingleton<WoDStatsManager>(); } }

	static void Miss(Play p)
	{
		BattleWindow b = p.battle;
		// The test waits, for at most 3000 steps of 0.03 seconds, until the battle runs unpaused
		// and the slider slot, ceil(7 * value), holds no icon. A value of 0.5 gives slot 4.
		// Submitting on an empty slot is what the test counts as a miss.
		for (int i = 0; i < 3000 && !(b.active && !b.paused && b.battleIcons.All(c => c.lastLocation != Mathf.CeilToInt(7 * b.sliderManager.currentValue))); i++) p.Do("wait 0.03");
		p.Do("press Submit");
	}

	[Fact]
	public void BattleHitsMissesSpecialsAndTheBossWins()
	{
		var p = new Play(1).Begin(1);
		// With level equal to the mine count, one hit takes exactly level points off the monster.
		p.player.level = p.map.Mines;
		p.Click(p.First(t => t.isMonster)).Do("wait 3").Hit();
		Actor monster = p.battle.monster;
		Assert.Equal((monster.healthMax - p.player.level, 1f), (monster.health, GameStats.GetStatValue("Attacks")));
		int health = p.player.health, monsterHealth = monster.health;
		Miss(p);
		p.Do("wait 0.5");
		Assert.Equal("BOB MISSED!", p.Line("Message"));
		// On this first setting a miss costs neither side health and is counted only under Misses.
		Assert.Equal((health, monsterHealth, 1f, 0f), (p.player.health, monster.health, GameStats.GetStatValue("Misses"), GameStats.GetStatValue("HitsTaken")));
		p.player.magic = 1;
		p.Hit(1).Do("wait 3");
		// The special uses up the single magic point but leaves the monster's health unchanged.
		Assert.Equal((0, 1f, monsterHealth), (p.player.magic, GameStats.GetStatValue("Specials"), monster.health));
		Assert.Equal((true, false), (p.battle.battleIcons[0].gameObject.activeSelf, p.battle.battleIcons[1].gameObject.activeSelf));
		p.Hit().Do("wait 6");
		Assert.Equal((State.Win, false), (p.game.state, monster.alive));

		p = new Play(1).Begin(2);
		p.Click(p.First(t => t.isMonster)).Do("wait 3");
		health = p.player.health;
		Miss(p);
		// On setting 2 the same miss costs the player 1 health.
		Assert.Equal((health - 1, p.battle.monster.healthMax, 1f), (p.player.health, p.battle.monster.health, GameStats.GetStatValue("Misses")));
	}

	[Fact]
	public void ScoresAddUpRankAndPersist()
	{
		Assert.Equal(74200, new Score { kills = 5, town = 2, gold = 10, attacks = 8, misses = 2, specials = 3 }.score);
		Score floors = new Score { kills = 2, attacks = 1, misses = 3, specials = 2 };
		// With more misses than attacks, both bonuses are expected to come out at 1 and the score
		// at 700.
		Assert.Equal((1, 1, 700), (floors.gameBonus, floors.combatBonus, floors.score));
		Engine.Reset();
		PlayerPrefs.UseFile(null);
		ScoreManager scores = new GameObject("Scores").AddComponent<ScoreManager>();
		// AddScore returns the rank at which each score is inserted, highest first: kills 1 goes
		// to 0, then 3 goes above it to 0, 2 goes to 1 and 0 goes to 3.
		Assert.Equal(new[] { 0, 0, 1, 3 }, new[] { 1, 3, 2, 0 }.Select(k => scores.AddScore(new Score { kills = k, gold = k, town = 1, attacks = k, misses = 1, specials = 2, templateID = k, name = "K" + k, timeStamp = "t" + k })));
		// The numeric argument limits how many entries are written, so "Top" keeps only the best
		// two.
		scores.Save("Top", 2);
		scores.Save("All", (int)Streamables.All);
		var all = scores.scores.Select(s => s.ToString()).ToList();
		ScoreManager loaded = new GameObject("Loaded").AddComponent<ScoreManager>();
		loaded.Load("Top");
		Assert.Equal(all.Take(2), loaded.scores.Select(s => s.ToString()));
		loaded.Load("All");
		// Loading a key that was never saved is expected to leave the list from "All" unchanged.
		loaded.Load("None");
		Assert.Equal(all, loaded.scores.Select(s => s.ToString()));
		Assert.Equal(new[] { 3, 2, 1, 0 }, loaded.scores.Select(s => s.kills));
	}

	static string Saved(Play p)
	{
		Actor a = p.player;
		// The fingerprint joins the hero's fields, uncleared, the stats text and every tile's
		// flags, so any difference after continuing makes the strings differ.
		return string.Join(",", a.name, a.health, a.magic, a.level, a.money, a.days, a.kills, p.map.uncleared, GameStats) + string.Concat(p.map.tiles.Select(t => (t.visited, t.isMonster, t.isTown, t.isDead, t.surroundedBy, t.empty, t.isCastle)));
	}

	[Fact]
	public void ContinueRestoresTheSavedHeroMapAndStats()
	{
		var p = new Play(2).Begin(1);
		p.Click(p.First(t => t.isMonster)).Do("wait 3").Hit().Do("wait 3").Hit().Do("wait 6");
		p.player.health = 5;
		p.player.magic = 1;
		p.Click(p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown)).Do("wait 4");
		string saved = Saved(p);
		// These are the hero's name, health 5, magic 1, level 2, money 1, days 4 and kills 1.
		Assert.Contains("BOB,5,1,2,1,4,1,", saved);
		Assert.Contains("\"Kills\":1", saved);
		// The new play keeps the stored prefs, so Continue must rebuild exactly the saved hero,
		// map and stats.
		p = new Play(3, keepPrefs: true).Do("click Continue\nwait 4");
		Assert.Equal(saved, Saved(p));
	}

	[Fact]
	public void StatsArchiveIntoTotalsThatSaveAndLoad()
	{
		Engine.Reset();
		PlayerPrefs.UseFile(null);
		WoDStatsManager stats = new GameObject("Stats").AddComponent<WoDStatsManager>();
		stats.UpdateStatValue("Kills", 2);
		stats.UpdateStatValue("Days", 1.5f);
		// Archiving adds the current game's stats into the totals, and resetting then empties only
		// the game's stats, which is what ToString shows.
		stats.ArchiveGameStats();
		stats.ResetGameStats();
		Assert.Equal("{}", stats.ToString());
		stats.UpdateStatValue("Kills", 1);
		stats.ArchiveGameStats();
		Assert.Equal("{\"Kills\":1}", stats.ToString());
		stats.Save("Totals");
		// The totals are 2 + 1 = 3 kills plus the 1.5 days from the first game.
		Assert.Equal("{\"Kills\":3,\"Days\":1.5}", PlayerPrefs.GetString("Totals"));
		WoDStatsManager other = new GameObject("Other").AddComponent<WoDStatsManager>();
		other.LoadStats("Totals");
		other.Save("Copy");
		Assert.Equal(PlayerPrefs.GetString("Totals"), PlayerPrefs.GetString("Copy"));
		// Unlike ScoreManager, loading a missing key here is expected to empty the stats, so the
		// next save writes "{}".
		other.LoadStats("Nothing");
		other.Save("Copy");
		Assert.Equal("{}", PlayerPrefs.GetString("Copy"));
	}
}
