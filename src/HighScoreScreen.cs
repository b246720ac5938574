/*
 * Shows the stored high scores for one id in a fixed set of ScoreGroup rows, lighting the row
 * saved by the last game and naming the active scenario in the title. A reset goes through the
 * shared Choice modal: clearing empties the list, writes it back to the same file and reloads it.
 * OnBack picks the next screen from the game state.
 */
using UnityEngine;
using System.Collections.Generic; 
using UnityEngine.UI;
using System; 

public class HighScoreScreen : GenericWindow {
	
	
	public ScoreGroup[] scoreGroups;  
	
	public Text titleLabel; 
	
	public Text noHighScoreLabel; 
	
	
	
	private State lastState; 
	

		
	public void LoadScores(string id) {
		
		LoadScoreData(id); 
		
		// Reads whatever scoreManager holds after the load, so LoadScoreData must run first.
		List<Score> scores = scoreManager.scores; 
		
		int scoreCounter = scores.Count; 
		
		Score currentScore = gameManager.lastScore; 

		int groupCounter = scoreGroups.Length; 
		
		noHighScoreLabel.gameObject.SetActive( scoreCounter == 0);
		
		for(int i = 0; i < groupCounter; i++) {
			
			ScoreGroup scoreGroup = scoreGroups[i]; 
			
			
			// Rows past the score count are hidden; e.g. 3 scores and 5 rows show ranks 1 to 3,
			// and scores beyond the row count are not shown.
			bool active = (i < scoreCounter); 
			
			
			scoreGroup.gameObject.SetActive(active);  
			
			if(scoreGroup.gameObject.activeSelf == true) {
			
			
			Score score = scores[i]; 
			int rank = i+1; 
			
			scoreGroup.UpdateDisplay(score.templateID, rank, score.score, score.name); 
			
				if(currentScore != null) {
				
					// The last game's score is matched by timestamp, so only the entry that game
					// saved is lit.
					UpdateTextColor(i, score.timeStamp == currentScore.timeStamp);
				} else {
					UpdateTextColor(i, false);

				}
			}
		}

		
		
		// The title is only set while a scenario is active; otherwise the previous text stays.
		if(scenario != null) {
			
			string text = textManager.GetText ("HighScoreLabel");
			string scenarioTitle = textManager.GetText(scenario.title);
			 
			titleLabel.text = text + " " +  scenarioTitle; 
		}
		
	}
	
	void LoadScoreData(string id) {
		
		// The file name is the HighScores key name followed by the id; the list is cleared first
		// so the load starts empty.
		string fileName = GamePlayerPrefKeys.HighScores + id; 
		
		
		scoreManager.Clear(); 
		
		scoreManager.Load(fileName); 
		
		// Kept so that a reset saves to and reloads the same file.
		lastFileName = fileName; 
		
	}
	
	
	void UpdateTextColor (int id, bool highlight) {
		
		ScoreGroup scoreGroup = scoreGroups[id]; 
	
		// The current game's row is white and its preview animates at speed 1; other rows are grey
		// with the preview stopped at speed 0.
		Color labelColor = highlight == true ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f); 
	
		scoreGroup.playerPreview.speed = Convert.ToInt32(highlight); 
		
		scoreGroup.rankLabel.color = scoreGroup.scoreLabel.color = labelColor;
		
	} 
	
	// Back button 
	public void OnBack() {
		
		// Decied what previous stae/screen shoudl be 
		
		int screenID = (int)Screens.Start;
		
		// Other states go back to the start screen.
		switch(gameManager.state) {
		
			
		// Picking a scenario goes back to the game screen and a win goes to the game-over screen.
		case State.ScenarioPicker:
			screenID = (int)Screens.Game;
			break; 
		case State.Win: 
			screenID = (int)Screens.GameOver; 
			break;
		
		} 
		
		
		screenManager.Open (screenID);  	
	
	}
	
	
	#region RESET 
	
	enum ResetChoices {
		Cancel, 
	 	Clear, 	
	}
	ChoiceModal choiceModal; 
	
	string lastFileName; 
	public void OnReset() {
		
		choiceModal = modalManager.OpenModal((int) Modals.Choice) as ChoiceModal; 
		choiceModal.title.text = textManager.GetText("ScoreResetLabel"); 
		
		
		string[] optionLabels; 
		
		// With no scores only Cancel is offered, so Clear can't be picked.
		if(scoreManager.scores.Count == 0) {
			optionLabels = new string[] {ResetChoices.Cancel.ToString()}; 
		} else {
		 	optionLabels = Enum.GetNames(typeof(ResetChoices));
		
		}
		
		choiceModal.optionLabels= optionLabels; 

		// Removed again once the choice is made or cancelled, as the choice window is shared.
		choiceModal.OnSelectCallback += OnChoiceSelect;
		choiceModal.OnCancelCallback += ClearChoiceCallbacks;
	}
	
	void ClearChoiceCallbacks() {
		choiceModal.OnSelectCallback -= OnChoiceSelect;
		choiceModal.OnCancelCallback -= ClearChoiceCallbacks;
	}
	
	private void OnChoiceSelect(int id) {
		ClearChoiceCallbacks();
		
		// Labels follow the enum names in order, so id 1 is Clear and id 0 is Cancel, which only
		// unhooks.
		if(id == (int)ResetChoices.Clear) {
			scoreManager.Clear();
			
			// The emptied list is written back before the reload, so the display shows it empty.
			scoreManager.Save(lastFileName, (int) Streamables.All); 
			
			// LoadScores adds the prefix that lastFileName already holds, so it is taken off first.
			LoadScores(lastFileName.Substring(GamePlayerPrefKeys.HighScores.ToString().Length));
		}
		
	}
	
	#endregion
	
	#region GLOBAL SCORES
	
	public void GlobalHighscores() {
		
		Debug.Log ("Link to global high scores"); 
	}
	
	
	#endregion
	 
	
}
