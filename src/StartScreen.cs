/*
 * Prepares the start screen: sets the state, loads total stats and picks the theme. The continue
 * button shows only when a saved game string is non-empty, and it then gets first focus; otherwise
 * start does. Continuing resets per-game stats before loading the save and opening the game
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScreen : GenericWindow
{
public Button continueButton;

public Button startButton;

public override void Open()
{
gameManager.state = State.Start;
statsManager.LoadStats(GamePlayerPrefKeys.TotalStats.ToString());
backgroundSound.sound = Sounds.WarriorTheme;
continueButton.gameObject.SetActive(PlayerPrefs.GetString(GamePlayerPrefKeys.SavedGame.ToString(), string.Empty) != string.Empty);
if (continueButton.gameObject.activeSelf)
{
firstSelected = continueButton.gameObject;
}
else
{
firstSelected = startButton.gameObject;
}
base.Open();
}

public void NewGame()
{
gameManager.activeScenario = null;
screenManager.Open((int)Screens.Keyboard);
soundManager.PlayClip((int)Sounds.Select);
}

public void ContinueGame()
{
statsManager.ResetGameStats();
gameManager.LoadGameState(GamePlayerPrefKeys.SavedGame.ToString());
screenManager.Open((int)Screens.Game);
soundManager.PlayClip((int)Sounds.Select);
}
}
