// One test for each job of the game (JOBS.md 1-16), driven through the scene the example builds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameJobs
{
	[Fact]
	public void StartScreenPlaysThemeAndOffersContinueOnlyWithASave()
	{
		// A first run has no save, so Continue is missing and Start is selected; after Begin, a
		// Play made with keepPrefs true lists Continue and selects it.
		var p = new Play();
		Assert.Contains("sound: WarriorTheme (loop)", p.shown);
		Assert.DoesNotContain("Continue", p.buttons);
		Assert.Equal("Start", p.game.eventSystem.currentSelectedGameObject.name);
		p.Begin();
		p = new Play(1, keepPrefs: true);
		Assert.Contains("Continue", p.buttons);
		Assert.Equal("Continue", p.game.eventSystem.currentSelectedGameObject.name);
	}

	[Fact]
	public void PlayerSelectTypesPicksClassAndAccepts()
	{
		var p = new Play().Do("click Start\nclick Cancel");
		Assert.Equal("Dungeon Isle", p.Line("GameTitle"));
		// Eight letters go in but the name shows seven, ABCDEFG: the H is dropped.
		p.Do("click Start\nclick A\nclick B\nclick C\nclick D\nclick E\nclick F\nclick G\nclick H");
		Assert.Equal("Knight - ABCDEFG", p.Line("PlayerName"));
		// Delete drops G; PreviousClass moves from the Knight to the Cleric and stores
		// SelectedPlayer 2, and NextClass goes back, so Accept makes template 0.
		p.Do("click Delete\nclick PreviousClass");
		Assert.StartsWith("Cleric - ABCDEF", p.Line("PlayerName"));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedPlayer"));
		p.Do("click NextClass\nclick Accept");
		Assert.Equal(("ABCDEF", 0), (p.player.name, p.player.templateID));
		Assert.NotNull(p.Line("ScenarioTitle"));
		p = new Play().Do("click Start\nclick Accept");
		Assert.Equal("noname", p.player.name);
	}

	[Fact]
	public void ScenarioPickerPreviewsBrowsesAndPlays()
	{
		var p = new Play().Do("click Start\nclick Accept");
		// Read right after Accept, before any wait, so the progress bar is caught part way.
		float progress = SingletonUtil.GetSingleton<ProgressBarWindow>().slider.value;
		Assert.InRange(progress, 0.01f, 0.9f);
		p.Do("wait 3");
		Assert.Equal("Easy: Mossy Isle", p.Line("ScenarioTitle"));
		Assert.Equal(6, p.shown.Split('\n').Count(l => l.StartsWith("map")));
		// Previous from the Easy scenario lands on Hard, whose description must have every ${...}
		// key filled in.
		p.Do("click PreviousScenario\nwait 5");
		Assert.StartsWith("Hard", p.Line("ScenarioTitle"));
		Assert.Contains("ghosts and trolls, ruled by the Dragon", p.Line("ScenarioDescription"));
		Assert.DoesNotContain("${", p.Line("ScenarioDescription"));
		// Maps are compared by their ToString text, here to see RandomMap build a different one.
		string map = p.map.ToString();
		p.Do("click RandomMap\nwait 4");
		Assert.NotEqual(map, p.map.ToString());
		p.Do("click ScenarioScores");
		Assert.StartsWith("High scores Hard", p.Line("HighScoreTitle"));
		// Back from the scores, Next from Hard returns to Easy, and Play starts it in State.Game.
		p.Do("click ScoresBack\nwait 4\nclick NextScenario\nwait 3\nclick Play\nwait 1");
		Assert.Equal(("Easy", State.Game), (p.game.activeScenario.name, p.game.state));
		p.Do("key Escape\nclick Quit\nclick Start\nclick Accept\nclick ScenarioBack");
		Assert.Equal("Dungeon Isle", p.Line("GameTitle"));
	}

	[Fact]
	public void ExploringDigsMovesAndSaves()
	{
		var p = new Play().Begin();
		Assert.True(p.map.startTile.visited);
		// Begin leaves the start tile dug at day 2; one dig on an unvisited tile that is not
		// empty, monster or town moves to day 3.
		Assert.Equal(2, p.player.days);
		Tile safe = p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown);
		p.Click(safe).Do("wait 1");
		Assert.Equal(3, p.player.days);
		Assert.Equal("01 | 06 | 02 | 00 | 03", p.Line("StatValues"));
		p.Do("wait 3");
		Assert.Contains("\"days\":3", PlayerPrefs.GetString("SavedGame"));
		// Clicking an empty tile and then the already visited safe tile again costs no day.
		p.Click(p.First(t => t.empty)).Click(safe).Do("wait 1");
		Assert.Equal(3, p.player.days);
		Assert.NotNull(p.Line("StatValues"));
		// Picks an undug tile whose left neighbour is visited, selects that neighbour, then moves
		// right with the Horizontal axis and digs with Submit.
		Tile next = p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown && p.map.FindTile((int)t.position.x - 1, (int)t.position.y).visited);
		p.Click(p.map.FindTile((int)next.position.x - 1, (int)next.position.y)).Do("axis Horizontal 1\npress Submit\nwait 1");
		Assert.True(next.visited);
		// Odds of 100 make the next dig start a random battle.
		p.game.activeScenario.randomBattleOdds = 100;
		p.Do("wait 3").Click(p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown)).Do("wait 4");
		Assert.Equal(State.RandomBattle, p.game.state);
		Assert.True(p.battle.gameObject.activeSelf);
	}

	[Fact]
	public void TownRestoresTheChosenStat()
	{
		var p = new Play().Begin();
		// With health 2 and magic 0, Option1 restores magic to 2 and leaves health at 2, and the
		// save holds the new magic.
		p.player.health = 2;
		p.player.magic = 0;
		p.Click(p.First(t => t.isTown)).Do("wait 3");
		Assert.Equal("Rest at the town", p.Line("ChoiceTitle"));
		p.Do("click Option1\nwait 2");
		Assert.Contains("RESTORE MAGIC TO 02", p.Line("Message"));
		p.Do("click ChoiceOK");
		Assert.Equal((2, 2), (p.player.health, p.player.magic));
		Assert.Equal(State.Game, p.game.state);
		Assert.Contains("\"magic\":2", PlayerPrefs.GetString("SavedGame"));
		p = new Play().Begin();
		p.player.magic = 0;
		p.Click(p.First(t => t.isTown)).Do("wait 3\nclick ChoiceCancel\nkey Escape");
		Assert.Contains("Resume", p.buttons);
		// Without lowering any stat, the town only says ALREADY RESTED and shows no choice.
		p = new Play().Begin();
		p.Click(p.First(t => t.isTown)).Do("wait 2");
		Assert.Contains("ALREADY RESTED", p.Line("Message"));
		Assert.Null(p.Line("ChoiceTitle"));
		p.Do("wait 4\nkey Escape");
		Assert.Contains("Resume", p.buttons);
	}

	[Fact]
	public void BattleHitsMissesAndKills()
	{
		// With tips on, the battle help appears first and the battle stays inactive until
		// CloseHelp.
		var p = new Play().Begin(1, tips: true);
		p.Do("click CloseHelp\nwait 4").Click(p.First(t => t.isMonster)).Do("wait 6");
		Assert.Contains("Press Submit when the marker", p.Line("HelpText"));
		Assert.False(p.battle.active);
		p.Do("click CloseHelp\nwait 0.1");
		Assert.Equal("FIGHT!", p.Line("Message"));
		p.Do("wait 3");
		Assert.True(p.battle.active);
		// Waiting the monster's attackDelay lets it attack and Hit(1) blocks it; of the two plain
		// Hit calls after that, the first shows 1 on the hit text and the second ends the fight.
		p.Do("wait " + p.battle.monster.attackDelay);
		Assert.StartsWith("SKELETON", p.Line("Message"));
		Assert.Equal(6, p.battle.battleIcons[1].lastLocation);
		p.Hit(1);
		Assert.Contains("sound: Block", p.shown);
		p.Do("wait 3").Hit();
		Assert.Equal("1", p.Line("HitText"));
		Assert.Contains("sound: HitHurt", p.shown);
		p.Do("wait 3").Hit().Do("wait 5");
		// The killed monster's tile is the single dead one and now uses brush 5; the player
		// reaches level 2 with one kill.
		Tile tile = p.map.tiles.Single(t => t.isDead);
		Assert.Equal((2, 1, State.Game), (p.player.level, p.player.kills, p.game.state));
		Assert.Equal(5, tile.brushID);
	}

	[Fact]
	public void GameOverScoresAWinAndOffersRetryAfterALoss()
	{
		// A win puts BOB first in the Easy table and one EasyWin in TotalStats, and looking at the
		// scores does not count the win again.
		var p = new Play().Win();
		Assert.Equal(State.Win, p.game.state);
		Assert.Equal("New high score #01", p.Line("ScoreLabel"));
		Assert.Equal("High scores", p.Line("ActionLabel"));
		Assert.Contains("\"name\": \"BOB\"", PlayerPrefs.GetString("HighScoresEasyTitle"));
		Assert.Contains("\"EasyWins\":1", PlayerPrefs.GetString("TotalStats"));
		p.Do("click ActionButton\nclick ScoresBack");
		Assert.Contains("\"EasyWins\":1", PlayerPrefs.GetString("TotalStats"));
		p.Do("click NewGame");
		Assert.Equal("Dungeon Isle", p.Line("GameTitle"));

		p = new Play().Lose();
		Assert.Equal(State.Lose, p.game.state);
		Assert.Equal("Retry", p.Line("ActionLabel"));
		// A loss deletes the save; Retry replays as BOB at full health on a new map.
		Assert.False(PlayerPrefs.HasKey("SavedGame"));
		string map = p.map.ToString();
		p.Do("click ActionButton");
		Assert.Equal(("BOB", State.Game), (p.player.name, p.game.state));
		Assert.Equal(p.player.healthMax, p.player.health);
		Assert.NotEqual(map, p.map.ToString());
	}

	[Fact]
	public void HighScoresListLightAndReset()
	{
		var p = new Play().Win().Do("click ActionButton");
		Assert.Equal(("01", "BOB"), (p.Line("Rank1"), p.Line("Name1")));
		var scores = (HighScoreScreen)p.game.screenManager.screens[(int)Screens.HighScores];
		// The only entry's rank is white and Rank2 shows nothing; Option1 then ChoiceOK empties
		// the table to {}, after which the game-over label reads Final score.
		Assert.Equal(Color.white, scores.scoreGroups[0].rankLabel.color);
		Assert.Null(p.Line("Rank2"));
		p.Do("click ResetScores\nclick Option1\nclick ChoiceOK");
		Assert.Equal("No scores yet", p.Line("NoHighScoresLabel"));
		Assert.Equal("{}", PlayerPrefs.GetString("HighScoresEasyTitle"));
		p.Do("click ScoresBack");
		Assert.Equal("Final score", p.Line("ScoreLabel"));
		// Cancelling the reset keeps BOB's score through a later game that uses the town.
		p = new Play().Win().Do("click ActionButton\nclick ResetScores\nclick ChoiceCancel\nclick ScoresBack\nclick NewGame").Begin();
		p.player.magic = 0;
		p.player.health = 2;
		p.Click(p.First(t => t.isTown)).Do("wait 3\nclick Option1\nclick ChoiceOK");
		Assert.Equal(2, p.player.magic);
		Assert.Contains("\"name\": \"BOB\"", PlayerPrefs.GetString("HighScoresEasyTitle"));
	}

	[Fact]
	public void StoryTellsTheStartAndGoesOnByState()
	{
		// The story opens from the title, from a loss, where the text mentions fallen, and from a
		// win, where StoryContinue leads to the Easy high scores.
		var p = new Play().Do("click StartStory\nwait 10");
		Assert.StartsWith("Monsters have taken", p.Line("StoryText"));
		p.Do("click StoryContinue");
		Assert.Equal("Dungeon Isle", p.Line("GameTitle"));
		p = new Play().Lose().Do("click GameOverStory\nwait 10");
		Assert.Contains("fallen", p.Line("StoryText"));
		p = new Play().Win().Do("click GameOverStory\nwait 5\nclick StoryContinue");
		Assert.Equal(("BOB", "High scores Easy: Mossy Isle"), (p.Line("Name1"), p.Line("HighScoreTitle")));
	}

	[Fact]
	public void ContinueResumesTheSavedGame()
	{
		var p = new Play().Begin();
		p.Click(p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown)).Do("wait 4");
		string map = p.map.ToString();
		// A fresh Play with keepPrefs true continues as BOB on day 3 with the same map, and the
		// stats manager reports 3 days too.
		p = new Play(7, keepPrefs: true).Do("click Continue\nwait 4");
		Assert.Equal(("BOB", 3, State.Game), (p.player.name, p.player.days, p.game.state));
		Assert.Equal(map, p.map.ToString());
		Assert.Equal(3, (int)SingletonUtil.GetSingleton<WoDStatsManager>().GetStatValue("Days"));
		Assert.Contains("map", p.shown);
	}

	[Fact]
	public void QuickGameStartsSpeedyAtOnce()
	{
		var p = new Play().Do("click QuickGame\nwait 1");
		Assert.Equal("Speedy", p.player.name);
		// Quick game picks scenario 1 or 2, and the map holds exactly its totalMonsters monster
		// tiles.
		Assert.InRange(p.game.activeScenario.id, 1, 2);
		Assert.Equal(State.Game, p.game.state);
		Assert.Equal(p.game.activeScenario.totalMonsters, p.map.tiles.Count(t => t.isMonster));
	}

	[Fact]
	public void MenuTogglesSoundAndTipsPausesAndQuits()
	{
		// On the title, Escape opens the menu without Quit and a second Escape closes it.
		var p = new Play().Do("key Escape");
		Assert.Contains("Resume", p.buttons);
		Assert.DoesNotContain("Quit", p.buttons);
		p.Do("key Escape");
		Assert.DoesNotContain("Resume", p.buttons);
		// Escape during the dig message pauses it: the message is still up five seconds later and
		// goes only after Resume.
		p.Begin().Click(p.First(t => !t.visited && !t.empty && !t.isMonster && !t.isTown)).Do("wait 1\nkey Escape\nwait 5");
		Assert.NotNull(p.Line("Message"));
		// Clicking Tips shows Hide tips: Off and stores Tips as 0.
		p.Do("click Sound\nclick Tips");
		Assert.Equal(("Mute: On", "Hide tips: Off"), (p.Line("SoundButtonLabel"), p.Line("TipsButtonLabel")));
		Assert.Equal(0, PlayerPrefs.GetInt("Tips"));
		p.Do("click Resume\nwait 4");
		Assert.Null(p.Line("Message"));
		p.Do("key Escape\nclick Quit");
		Assert.Equal("Dungeon Isle", p.Line("GameTitle"));
		Assert.DoesNotContain("sound:", p.shown);
	}

	[Fact]
	public void HelpTipsShowUntilHidden()
	{
		var p = new Play();
		// Tips 0 means tips are shown; HideTips sets it to 1 and no more help appears.
		PlayerPrefs.SetInt("Tips", 0);
		p.Do("click Start\nwait 3");
		Assert.StartsWith("Type a name", p.Line("HelpText"));
		p.Do("click HideTips\nclick Accept\nwait 3");
		Assert.Null(p.Line("HelpText"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tips"));
		p = new Play();
		PlayerPrefs.SetInt("Tips", 0);
		p.Do("click Start\nclick CloseHelp\nclick Accept\nwait 3\nclick Play\nwait 3");
		Assert.StartsWith("Dig", p.Line("HelpText"));
		// After the Dig tip is closed, Submit digs the start tile, and nothing logged an
		// exception.
		p.Do("click CloseHelp\npress Submit\nwait 1");
		Assert.True(p.map.startTile.visited);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void MessagesTypeOutAndFinishEarly()
	{
		var p = new Play().Begin();
		var message = SingletonUtil.GetSingleton<MessageWindow>();
		// 112 characters: 28 per repeat, four repeats.
		string text = string.Concat(Enumerable.Repeat("one two three four five six ", 4));
		message.Open(text, 0, 4);
		// Submit 0.2 s in still leaves fewer than 20 characters; Submit after the longer wait
		// shows the whole text in capitals, as does a click once 1.1 s have passed.
		p.Do("wait 0.2\npress Submit");
		Assert.True(p.Line("Message").Length < 20);
		p.Do("wait 1\npress Submit");
		Assert.Equal(text.ToUpper(), p.Line("Message"));
		message.Open(text, 0, 4);
		p.Do("wait 1.1\nclick MessageWindow");
		Assert.Equal(text.ToUpper(), p.Line("Message"));
		// With 0.5 as the second argument, a click 0.2 s in does not complete it: 0.6 s after
		// opening, under 20 characters show.
		message.Open(text, 0.5f, 4);
		p.Do("wait 0.2\nclick MessageWindow\nwait 0.4");
		Assert.True(p.Line("Message").Length < 20);
	}

	[Fact]
	public void InstructionsPageThroughAndBackToTheMenu()
	{
		// Three pages: NextPage is gone on the last, and BackPage from the first returns to the
		// menu.
		var p = new Play().Do("key Escape\nclick Instructions");
		Assert.NotNull(p.Line("InstructionsPage1"));
		p.Do("click NextPage\nclick NextPage");
		Assert.NotNull(p.Line("InstructionsPage3"));
		Assert.DoesNotContain("NextPage", p.buttons);
		p.Do("click BackPage\nclick BackPage");
		Assert.NotNull(p.Line("InstructionsPage1"));
		p.Do("click BackPage");
		Assert.Contains("Resume", p.buttons);
	}

	[Fact]
	public void TextsComeFromTheBundles()
	{
		var p = new Play();
		var texts = SingletonUtil.GetSingleton<TextManager>();
		// Missing keys read Undefined, and ${days} is replaced inside NewTurnMessage.
		Assert.Equal("Undefined", texts.GetText("NoSuchKey"));
		Assert.Equal("3 DAYS ON THE ISLAND", texts.GetText("NewTurnMessage", new Dictionary<string, string> { { "${days}", "3 days" } }).ToUpper());
		var second = ScriptableObject.CreateInstance<TextBundle>();
		second.collection = new List<TextReference> { new TextReference { key = "GameTitle", text = "Isle Two" } };
		// A second bundle overrides GameTitle; unloading it leaves GameTitle undefined until Reset
		// brings back Dungeon Isle.
		texts.Load(second, false);
		texts.RefreshTextInstances();
		Assert.Equal("GameTitle: Isle Two", p.host.Show().Split('\n').First());
		texts.Unload(second);
		Assert.Equal("Undefined", texts.GetText("GameTitle"));
		texts.Reset();
		Assert.Equal("GameTitle: Dungeon Isle", p.host.Show().Split('\n').First());
	}
}
