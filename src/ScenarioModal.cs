/*
 * Lets the player browse the game manager's scenarios. The selected index wraps at both ends and
 * is saved to player prefs. Each assignment installs a clone as the active scenario, asks scenario
 * for a new map and fires the change callback. Opening restores the last saved index. The first
 * display after opening writes the text at once; later ones blank it and reveal the title, then
 * the description half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioModal : GenericModalWindow
{
	public delegate void OnChangeScenario();

	public delegate void OnSelectedScenario();

	public MessageBox title;

	public MessageBox subTitle;

	private bool firstRun = true;

	private int _currentScenario = -1;

	private Scenario[] scenarios
	{
		get
		{
			return gameManager.scenarios;
		}
	}

	public int currentScenarioID
	{
		get
		{
			return _currentScenario;
		}
		set
		{
			// Wraps out-of-range ids: with 3 scenarios, 3 becomes 0 and -1 becomes 2, so Next and
			// Previous cycle.
			if (value >= scenarios.Length)
			{
				value = 0;
			}
			else if (value < 0)
			{
				value = scenarios.Length - 1;
			}
			int lastScenarioID = _currentScenario;
			_currentScenario = value;
			PlayerPrefs.SetInt(GamePlayerPrefKeys.LastSelectedScenario.ToString(), value);
			gameManager.activeScenario = gameManager.scenarios[_currentScenario].Clone<Scenario>();
			scenario.GenerateNewMap();
			// Only a changed id redraws the text, while the map and callback run on every
			// assignment.
			if (lastScenarioID != _currentScenario)
			{
				StartCoroutine(UpdateDisplay());
			}
			if (ChangeScenarioCallback != null)
			{
				ChangeScenarioCallback();
			}
		}
	}

	public Scenario currentScenario
	{
		get
		{
			return scenarios[currentScenarioID].Clone<Scenario>();
		}
	}

	public event OnChangeScenario ChangeScenarioCallback;

	public event OnSelectedScenario ScenarioSelecetdCallback;

	public override void Open()
	{
		firstRun = true;
		gameManager.state = State.ScenarioPicker;
		base.Open();
		currentScenarioID = PlayerPrefs.GetInt(GamePlayerPrefKeys.LastSelectedScenario.ToString(), 0);
		// The setter redraws only a changed id, and that first display clears firstRun.
		if (firstRun)
		{
			StartCoroutine(UpdateDisplay());
		}
	}

	public void OnScenarioSelected()
	{
		soundManager.PlayClip((int)Sounds.Select);
		if (this.ScenarioSelecetdCallback != null)
		{
			this.ScenarioSelecetdCallback();
		}
	}

	public void Back()
	{
		// Clears the clone that the setter installed as the active scenario.
		gameManager.activeScenario = null;
		screenManager.Open((int)Screens.Start);
		Close();
	}

	public void GenerateRandomMap()
	{
		// Reassigning the same id reruns the setter, which regenerates the map and fires the
		// callback without redrawing the text.
		currentScenarioID = currentScenarioID;
	}

	private IEnumerator UpdateDisplay()
	{
		Scenario scenario = currentScenario;
		StringBuilder monstersSB = new StringBuilder();
		// Lists all templates but the last. With four templates, i runs 0 to 2, giving "A, B" plus
		// the joining text and "C"; the joining text follows index total-2.
		int total = scenario.monsterTemplates.Length - 1;
		for (int i = 0; i < total; i++)
		{
			Actor template = scenario.monsterTemplates[i];
			monstersSB.Append(textManager.GetText(template.className + "Plural"));
			if (i == total - 2)
			{
				monstersSB.Append(" " + textManager.GetText("JoiningText") + " ");
			}
			else if (i < total - 2)
			{
				monstersSB.Append(", ");
			}
		}
		bool monsterAttack = scenario.monsterAttack;
		bool missPenatlty = scenario.missPenatlty;
		Dictionary<string, string> tokens = new Dictionary<string, string>();
		tokens["${monsters}"] = monstersSB.ToString();
		tokens.Add("${monsterAttack}", textManager.GetText(monsterAttack ? "MonsterAttackDescription" : "MonsterNoAttackDescription"));
		tokens.Add("${missPenatlty}", textManager.GetText(missPenatlty ? "MissPenatltyDescription" : "MissNoPenatltyDescription"));
		tokens.Add("${size}", textManager.GetText("Island" + scenario.mapSize + "Label"));
		string titleTxt = textManager.GetText(scenario.title);
		string descriptionTxt = textManager.GetText(scenario.description, tokens);
		if (firstRun)
		{
			title.FinishText(titleTxt);
			subTitle.FinishText(descriptionTxt);
			firstRun = false;
		}
		else
		{
			ClearDisplay();
			title.text = titleTxt;
			yield return new WaitForSeconds(0.5f);
			subTitle.text = descriptionTxt;
		}
	}

	private void ClearDisplay()
	{
		title.text = string.Empty;
		subTitle.text = string.Empty;
	}

	public void Next()
	{
		currentScenarioID++;
	}

	public void Previous()
	{
		currentScenarioID--;
	}

	public void OnShowHighScores()
	{
		Close();
		gameManager.DisplayHighScores();
		gameManager.activeScenario = null;
	}
}
