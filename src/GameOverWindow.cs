/*
 * Builds the end-of-game screen. It fills two columns of stat labels and values, appends the game
 * and combat bonus lines, and shows the score. On a win it records the score in the scenario's
 * high-score table; on a loss it offers a retry. The score is created once and cached in
 * gameManager.lastScore, so showing the screen again redisplays the same result without archiving
 * stats or adding the score twice. Total stats are saved on every open.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Displayed when the game ends and allows user to return to the start settings screen
public class GameOverWindow : GenericWindow {
	
	public Sprite dragon;
	public Sprite hero;
	
	public Text statsLabel1;
	public Text statsLabel2;

	public Text statsValue1;
	public Text statsValue2;

	public Text scoreLabelInstance;
	public Text scoreValueInstance;

	public Text actionButtonLabel;

	public override void Open () {
		base.Open ();
		
		// Setup output text
		Stats[] left = { Stats.Gold, Stats.TownsVisited, Stats.Kills };
		// Stats are printed zero-padded, one per line, with labels looked up from the text key of
		// the stat name plus "Label".
		UpdateStatText (left, statsLabel1, statsValue1);

		Stats[] right = { Stats.Attacks, Stats.Specials, Stats.Misses };
		UpdateStatText (right, statsLabel2, statsValue2);

		State type = gameManager.state;
		Score score = gameManager.lastScore;
		// A score already stored means the screen is being shown again, so the score is neither
		// rebuilt nor re-added to the table, and the game's stats are not archived again.
		bool newScore = score == null;

		// If its a new score, create it here
		if (newScore) {
			statsManager.ArchiveGameStats ();
			score = new Score();
			score.templateID = gameManager.player.templateID;
			score.kills = (int)statsManager.GetStatValue (Stats.Kills.ToString());
			score.gold = (int)statsManager.GetStatValue (Stats.Gold.ToString ());
			score.town = (int)statsManager.GetStatValue (Stats.TownsVisited.ToString ());
			score.attacks = (int)statsManager.GetStatValue (Stats.Attacks.ToString ());
			score.specials = (int)statsManager.GetStatValue (Stats.Specials.ToString ());
			score.misses = (int)statsManager.GetStatValue (Stats.Misses.ToString ());
			score.name = gameManager.player.name;

			gameManager.lastScore = score;
		}

		// Update bonus section
		UpdateStatBonusText (score.gameBonus, statsLabel1, statsValue1, "GameBonusLabel");
		UpdateStatBonusText (score.combatBonus, statsLabel2, statsValue2, "CombatBonusLabel");

		// The score is padded to 12 digits.
		scoreValueInstance.text = score.score.ToString ("D12");

		string scoreLabel = textManager.GetText ("FinalScoreLabel");
		if (type == State.Lose) {
			backgroundSound.sound = Sounds.None;
			soundManager.PlayClip((int)Sounds.WarriorDeath);
			actionButtonLabel.text = textManager.GetText ("RetryLabel");

		} else {
			backgroundSound.sound = Sounds.None;
			soundManager.PlayClip((int)Sounds.WarriorWin);

			actionButtonLabel.text = textManager.GetText ("HighScoreLabel");

			// High scores are kept per scenario by appending its title to the key.
			string scoreKey = GamePlayerPrefKeys.HighScores.ToString () + scenario.title;

			scoreManager.Load (scoreKey);
			if (newScore) {
				int rank = scoreManager.AddScore (score);
				// AddScore's rank is zero-based, so rank 0 is shown as #01, and a label appears
				// only for the top ten.
				if (rank < 10) {
					scoreLabel = textManager.GetText ("RankScoreLabel") + " #" + (rank + 1).ToString("D2");
				}
			}
			// The table is saved with a limit of 10 even when no score was added.
			scoreManager.Save(scoreKey, 10);
		}

		scoreLabelInstance.text = scoreLabel;

		statsManager.Save (GamePlayerPrefKeys.TotalStats.ToString ());
	}

	private void UpdateStatText(Stats[] stats, Text labelTextInstance, Text valueTextInstance) {
		StringBuilder label = new StringBuilder ();
		StringBuilder value = new StringBuilder ();

		for (int i = 0, maxStats = stats.Length; i < maxStats;  ++i) {
			string statName = stats [i].ToString ();
			string statText = textManager.GetText (statName + "Label");
			label.Append (statText + "\n");
			value.Append (((int)statsManager.GetStatValue (statName)).ToString ("D2") + "\n");
		}
		labelTextInstance.text = label.ToString ();
		valueTextInstance.text = value.ToString ();
	}

	private void UpdateStatBonusText(int bonus, Text labelTextInstance, Text valueTextInstance, string labelName) {
		StringBuilder labelInner = new StringBuilder (labelTextInstance.text);
		StringBuilder valueInner = new StringBuilder (valueTextInstance.text);
		
		labelInner.Append ("\n" + textManager.GetText (labelName));
		// The bonus is shown as a multiplier padded to four digits, for example X0012.
		valueInner.Append ("\nX" + bonus.ToString ("D4"));
		
		labelTextInstance.text = labelInner.ToString ();
		valueTextInstance.text = valueInner.ToString ();
	}

	public void OnActionButton() {
		soundManager.PlayClip ((int)Sounds.Select);

		State state = gameManager.state;
		// The one button restarts after a loss and shows the high-score list after a win, matching
		// the label set in Open.
		if (state == State.Lose) {
			// Start over a new game
			gameManager.RestartGame();
		} else {
			// Display highscores
			gameManager.DisplayHighScores();
		}
	}

	public void OnNewGame() {
		screenManager.Open ((int)Screens.Start);
	}
}
