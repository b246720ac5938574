/*
 * Runs the map screen of a scenario game. Open either opens the scenario picker, whose changes
 * rebuild the map, or rebuilds an already active scenario's map to play it at once. Update builds
 * the map a few tiles per frame behind a progress bar, then starts play or gives focus back to the
 * picker. In play, axis input moves a highlight between tiles and Submit presses the selected
 * tile, digging unvisited tiles with coroutines that spread to plain neighbours. When the last dig
 * ends, a day passes and a battle, town or empty-tile outcome follows, with battle and town
 * hooking shared modals and unhooking when done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using UnityEngine.EventSystems;
using System;

public class GameScreen : GenericWindow {

	public GameObject menuButton; 
	
	public TileMap mapInstance;
	public GameObject selectionPrefab; 
	/// <summary>
	/// Member names drive the town choices: TownOptions lowercases each one to read a stat and that
	/// stat plus "Max", and text keys are the name plus "OptionLabel", so a new member needs
	/// matching stats and text.
	/// </summary>
	public enum TownOption {
		Health, 
		Magic,
	}

	/// <summary>
	/// Set on each Open; the first finished map build in picker mode uses it to focus the picker
	/// and show help once, then clears it.
	/// </summary>
	public bool mapFirstRun = false; 
	
	/// <summary>
	/// -1 means no tile is selected; reads go through this field, since the property has no getter.
	/// </summary>
	private int _currentSelectedID = -1; 
	/// <summary>
	/// ToggleSelection ignores its flag and moves the highlight to the given tile, so the second
	/// call wins and the highlight ends on the new tile.
	/// </summary>
	public int currentSelectedID { 
		set {
			
			if(_currentSelectedID != -1 ) {
				
				ToggleSelection(_currentSelectedID, false);
			}
			_currentSelectedID = value;
			ToggleSelection(_currentSelectedID, true);
		}
		
	}

	public bool canMove {
		get { 
			return !gameManager.paused; 
		}
	}

	// Misc Refs

	private BattleWindow battleModal;
	 
	private ChoiceModal choiceModal; 

	/// <summary>
	/// True when Open found a scenario already active, so the end of map generation starts play
	/// instead of returning to the picker.
	/// </summary>
	private bool autoPlay;

	
	/// <summary>
	/// Indexed by tile id and rebuilt in CreateMap; an entry stays null when the tile's prefab has
	/// no TileButton, and ToggleSelection then leaves the highlight where it is.
	/// </summary>
	private TileButton[] tileButtonInstances;


	private bool generatingMap;
	private int totalTiles;
	private int currentTileID;
	private float genDelay = 0.5f;
	private float genTime; 

	
	private ProgressBarWindow progressBar; 
	

	// Selection highlight
	
	private GameObject selectionInstance;

	public override void Awake() {
		
		// The map stays hidden until Open; base.Awake then hides the window itself.
		mapInstance.gameObject.SetActive(false);

		base.Awake();
	}
	
	
	/// <summary>
	/// Hooked to the modal manager while the screen is open: an opening modal pauses every map
	/// animation and hides the touch menu button, and a closing one resumes them and shows the
	/// button again.
	/// </summary>
	private void ToggleModal(bool value) {
		ToggelAnimation(value);
		ToggleMenuButton(!value); 
	}
	
	private void ToggelAnimation(bool value) {
		AnimationManager[] anims = mapInstance.transform.GetComponentsInChildren<AnimationManager>(); 
		
			
		foreach(AnimationManager anim in anims) {
			if(value == true) {
				anim.Pause();
			} else {
				anim.Play();
			}
		}
	}
	
	/// <summary>
	/// The menu button is only managed here on touch platforms.
	/// </summary>
	private void ToggleMenuButton(bool value) {
		if(!platformUtil.GetPlatformDefinition().hasTouch) {
			return;
		}
		menuButton.SetActive(value);
	}
	
	/// <summary>
	/// Number of Dig coroutines still running; while it is above zero, presses, Submit and movement
	/// are ignored.
	/// </summary>
	private int digCounter = 0;
	private bool digging;  
	private float digTime; 
	private List<Tile> digTiles = new List<Tile>();
	/// <summary>
	/// Seconds each Dig waits after opening its tile before starting its neighbours.
	/// </summary>
	private float digDelay = 0.3f;
	/// <summary>
	/// Tiles built per frame during generation; e.g. a 100-tile map takes 34 frames.
	/// </summary>
	private int maxMapGenLoops = 3; 
	
	public override void Open () {
		
		// Fetched first because CreateMap, reached through UpdateScenario below, opens it.
		progressBar = SingletonUtil.GetSingleton<ProgressBarWindow>(); 
		
		mapFirstRun = true; 
		
		base.Open ();

	
		backgroundSound.sound = Sounds.WorldTheme; 
		
		mapInstance.gameObject.SetActive(true); 
		
		// Removed again in Close, so a closed screen no longer reacts to modals.
		modalManager.ModalToggleCallback += ToggleModal;

		menuButton.SetActive(false); 
		
		// Use last scenario if it exists

		if(scenario == null) {


			// With no active scenario, play waits for a pick: UpdateScenario rebuilds the map on
			// each scenario change and OnSelectScenario starts a new game, and both are unhooked
			// in ClearScenarioCallback.
			autoPlay = false; 
			
			gameManager.state = State.ScenarioPicker; 
			
			// The Scenario slot of modalManager.modals is taken to be the ScenarioModal; the cast gives
			// null if another modal sits there.
			ScenarioModal scenarioModal = modalManager.modals[(int)Modals.Scenario] as ScenarioModal; 
			
			scenarioModal.ChangeScenarioCallback += UpdateScenario; 	
			scenarioModal.ScenarioSelecetdCallback += OnSelectScenario; 
			
			scenarioModal.Open(); 
			
			menuButton.SetActive(false); 
		
		} else {
			// The active scenario is rebuilt and, through autoPlay, played as soon as its map is
			// built.
			autoPlay = true; 
			UpdateScenario(); 
		} 
		
		
	}
	
	
	// New Scenario - reset the player and start playing
	public void OnSelectScenario() {
		// Set it on game manger
		gameManager.ResetPlayer(); 
		OnPlayScenario();
	}
	
	public void UpdateScenario () {
		
		// The map draws with this scenario's brushes, so they are copied before generation starts.
		mapInstance.brushes = scenario.brushes.ToList (); 
		
		CreateMap(); 
	}
	
	
	// Start playing the selected scenario on the generated map
	private void OnPlayScenario() {
		
		// A continued game (days already counted) keeps the stats it loaded.
		if(gameManager.player.days == 0) {
			statsManager.ResetGameStats(); 
		
			// Marks this scenario as played in the freshly reset stats.
			statsManager.UpdateStatValue("Scenario" + gameManager.activeScenario.id, 1f); 
		}
		

		// Must run while the state is still ScenarioPicker, because it only unhooks and closes the
		// picker in that state; setting State.Game first would leave the picker's callbacks
		// attached.
		ClearScenarioCallback(); 
		 
		// Start game
	
		gameManager.state = State.Game;
		
		SaveGameState(); 
		
		//Update Day if new game
		
		if(gameManager.player.days == 0) {
			// A new game starts on day 1; NextDay also adds to the Days stat.
			NextDay(); 
			
		}
		
		// The highlight must exist before ButtonPress and the selection below move it, since
		// ToggleSelection writes to its transform.
		CreateSelection();
		
		// Pressing the start tile digs it open; this is ignored while help is showing, and must come
		// before the day message, which pauses input while it shows.
		ButtonPress(scenario.map.startTile.id); 
		
		// Show first day message or next day message
		if(screenManager.helpActive == true) {
			
			ShowHelp("FirstDayMessage", 0, 3); 
			
		} else {
			
			ShowDaysLeftMessage(); 
			
		}
		
		// Selected in both cases, since with help active ButtonPress above returns early.
		currentSelectedID = scenario.map.startTile.id; 

		if(!platformUtil.GetPlatformDefinition().hasTouch) {
			// Only reached on non-touch platforms, where this passes false and the button stays
			// hidden; on touch platforms ToggleModal shows it when a modal closes.
			menuButton.SetActive (platformUtil.GetPlatformDefinition().hasTouch); 
		}


	}
	
	

	
	private void ClearScenarioCallback() {
		
	
		// Does nothing outside ScenarioPicker, so Close can call it after play has begun.
		ScenarioModal scenariomodal = modalManager.modals[(int)Modals.Scenario] as ScenarioModal; 
		
		if(gameManager.state == State.ScenarioPicker) {
			scenariomodal.ChangeScenarioCallback -= UpdateScenario; 
			scenariomodal.ScenarioSelecetdCallback -= OnSelectScenario;
			scenariomodal.Close(); 

		} 
		
	}

	
	
	private void ShowDaysLeftMessage() {
			
			
			Dictionary<string, string> tokens = new Dictionary<string, string>(); 
			
			tokens.Add("${days}", getDayText()); 
			
			// Both windows wait 0.5 s and stay 2 s, so the day count and the stats show together.
			messageWindow.Open (textManager.GetText("NewTurnMessage", tokens), 0.5f, 2f); 

			statsWindow.Open(0.5f, 2f);
	}



	
	string getDayText() {
		// E.g. 1 gives "1 day" and 3 gives "3 days".
		return gameManager.player.days + " day" + (gameManager.player.days > 1 ? "s" : string.Empty); 
	}
	
	
	private void ToggleSelection(int id, bool value) {
		
		//Update positon
		
		if(tileButtonInstances[id] != null) {
			
			// The highlight takes the tile button's world position; the flag plays no part.
			Vector3 localPos = tileButtonInstances[id].transform.position; 
		
			selectionInstance.transform.position = localPos; 

		}
		
	}
	
	
	private  void CreateMap() {
		
		// Tiles are built later by Update, a few per frame; this only resets the map and the
		// counters that drive the build.
		progressBar.Open(); 
		
		// Clears UI focus during the build; Update gives it back to the picker when the build
		// ends.
		eventSystem.SetSelectedGameObject(null);
		
		generatingMap = true; 
		
		mapInstance.ClearMap();
		// Get active scen
		Map map = scenario.map; 
		
		
		
		// A fresh array, so buttons from a previous map are not kept; UpdateTile fills it.
		tileButtonInstances = new TileButton[map.width * map.height]; 
		
		
		Vector3 pos = mapInstance.transform.position;
		// Centres the map: e.g. a 10 by 8 map moves to x -80, y 64, with integer division for odd
		// sizes.
		pos.x = -(16 * map.width) / 2; //Calculate the proper offsets
		pos.y = (16 * map.height) / 2; 
		
		
		mapInstance.transform.position = pos;
		

		genTime = 0; 
		
		totalTiles = map.tiles.Length; 
		
		currentTileID = 0; 
		 
		generatingMap = true; 
		
	}
	
		
	// Use selection to show off tile type
	 
	public void CreateSelection() {

		// One highlight is made and then reused, shown again on later plays.
		if(selectionInstance == null) {
			
			selectionInstance = GameObjectUtil.Instantiate (selectionPrefab, Vector3.zero, true); 
			
			
		} else {
			selectionInstance.SetActive(true); 
		}
			
		
		selectionInstance.transform.SetParent(mapInstance.transform); 
		
	}
	
	//Update/create a tile 
	public void UpdateTile(int id) {
		
		Map map = scenario.map; 
		
		Tile tile = map.tiles[id]; 
		
		TilePosition position = new TilePosition(mapInstance); 
		
		// Rows run downward as negative numbers: e.g. id 13 on a 5-wide map is row -2, column 3.
		position.row = -(id/map.width);
		position.column = id%map.width; 
	
		int brushID = tile.brushID; 
		// Make sure tile is gone

		mapInstance.RemoveTile(position, false);
	
		// The old tile at this position was removed just above, so the tile is drawn afresh from
		// its current brushID; Dig and OnBattleOver rely on this to show their changes.
		TileReference tileRef = mapInstance.AddTile(position, brushID);
		
		GameObject tileInstance = tileRef.instance; 
		
		TileButton tileButton = tileInstance.GetComponent<TileButton>();

		// Only tiles with a TileButton get an id, a link back to this screen and a slot in
		// tileButtonInstances.
		if(tileButton != null) {
			tileButton.id = id; 
			tileButton.gameScreen = this; 
		
			tileButtonInstances[id] = tileButton; 

			
		} 
		
	}


	
	
	public override void Close () {
		

		// Unhooks a battle still in progress, so its end does not reach a closed screen.
		if(battleModal != null) {
			battleModal.BattleOverCallback -= OnBattleOver; 
			battleModal = null;
		}

		ClearScenarioCallback ();
		

		
		modalManager.ModalToggleCallback -= ToggleModal; 
		
		_currentSelectedID = -1; 
		
		mapInstance.gameObject.SetActive(false); 
		
		if (progressBar != null) {
			eventSystem.enabled = true; 
		}
		
		// The progress bar is closed here only when a build was cut short; otherwise Update has
		// already closed it.
		if(generatingMap == true) {
			progressBar.Close(); 
		}
		base.Close ();
	}
	
	public void ButtonPress(int id) { 

		// Presses are ignored while paused, while digging, while help shows and while the map is
		// being built.
		if(gameManager.paused == true || digCounter > 0 || screenManager.helpActive || generatingMap) {
			return; 
		}   
		
		Map map = scenario.map; 
	
		Tile tile = map.tiles[id]; 
		
		// Empty tiles can't be pressed or selected.
		if(tile.empty == true) {
			return; 
		}
		
		// Selected before digging, because OnDigFinished reads the outcome from
		// _currentSelectedID.
		currentSelectedID = id; 
		
		// A visited tile only shows the stats again and costs no day.
		if(tile.visited == true) {   
			statsWindow.Open(0f, 3f); 
		} else {
			StartDig(tile);  
		} 
		
	}

	
	#region DIGGING
	
	private void StartDig(Tile tile) {
		
		// clear vars
		digTiles.Clear(); 
		
		digCounter = 0;  
		
		digging = true;
		digTime = 0;
		
		// The first Dig runs with no delay; its spread steps use digDelay.
		StartCoroutine (Dig(0f, tile)); 
		
	}
	
	private IEnumerator Dig(float delay, Tile tile) {
		
		
		// Counted before the first yield: StartCoroutine runs a coroutine up to its first yield at
		// once, so each child adds itself before its parent subtracts, and the count only reaches
		// zero when the whole spread is done.
		digCounter++; 
			
			Map map = scenario.map; 
			
			map.Dig((int)tile.position.x,(int)tile.position.y);
		
			digTiles.Add(tile);
			
			
			UpdateTile(tile.id); 
			
		yield return new WaitForSeconds(delay); 
		
			
			// Spreading needs the current tile to have surroundedBy 0 and a neighbour with at most
			// 1 that is not a monster, town, visited or empty; e.g. a 0 tile opens a neighbouring
			// 1 tile, which spreads no further.
			Tile[] neighbors = map.GetNeighbors(tile);
			
			for(int i = 0; i < neighbors.Length; i++) {
				
				Tile neighbor = neighbors[i];
				
				if(neighbor != null) {
					
					if(neighbor.isMonster == false && neighbor.visited == false && neighbor.isTown == false &&  neighbor.surroundedBy <= 1 && tile.surroundedBy == 0 && neighbor.empty == false) {
						
						
						StartCoroutine(Dig(digDelay, neighbor)); 
						
					} 
				}
				
			}
			
			
		digCounter--; 
			
		// Only the last coroutine to finish reports the outcome, once per press.
		if(digCounter == 0) {
			OnDigFinished(); 
	}
	}
	
	private void OnDigFinished() {
		
		Tile tile = scenario.map.tiles[_currentSelectedID];
		
		statsWindow.Open(0f, 3f); 
		

		// Every dig costs one day, whatever it uncovers.
		NextDay(); 
		// is tile a monster
		if(tile.isMonster == true) {
			
			// Need time for digging
			StartCoroutine(TriggerBattle(false)); 
			
		} else {
			
			if(tile.isTown == true) {
				
				StartCoroutine(TriggerTown()); 
				
			} else {
				
			// Chance to trigger a random event
			int roll = UnityEngine.Random.Range (0, 100);
				
				// Odds grow with the mine count: e.g. randomBattleOdds 2 on a 5-mine map gives 10,
				// so rolls 0 to 9 start a battle, a 10% chance.
				float odds = scenario.randomBattleOdds * scenario.map.Mines; 
				
				bool battleTriggered = roll < odds; 
					
						Debug.Log ("Random Battle " + battleTriggered + " " + odds + " " + roll); 
					if(battleTriggered == true) {
							
						
						StartCoroutine(TriggerBattle(true)); 
						
					} else {
						ShowDaysLeftMessage(); 
						soundManager.PlayClip((int)Sounds.EmptyTile); 
					}
			}
			
			
			// Saves after town and non-monster outcomes; the map-monster branch does not save
			// here.
			SaveGameState(); 
		}
	}
	
	private void NextDay() {
		gameManager.player.days++;
			
		statsManager.UpdateStatValue(Stats.Days.ToString(), 1f); 
	}
	
	
	void SaveGameState() {
				
		gameManager.SaveGameState(GamePlayerPrefKeys.SavedGame.ToString()); 
		
	}
	
	#endregion
	
	void Update () {
		
		bool messageActive = screenManager.messageActive; 

		// Generate more tiles
		
		if(generatingMap == true && messageActive == false) {
	
			// Building waits while a message is showing; each frame builds up to maxMapGenLoops
			// tiles in id order.
			for(int i = 0; i < maxMapGenLoops; i++) {
				UpdateTile(scenario.map.tiles[currentTileID].id);
				
				// Set before the index moves, so the bar reads (n-1)/n when the last tile is
				// built, e.g. 0.99 for 100 tiles, and then closes.
				progressBar.slider.value = ((float) currentTileID/ totalTiles); 
				
				if(currentTileID < totalTiles - 1) {
					currentTileID++;
				} else {
					
					// because of loop
					if(generatingMap == false) {

						// Later passes of this loop in the same frame come back here after
						// rebuilding the last tile; returning stops the finishing steps from
						// running twice.
						return;
					}
			
					generatingMap = false; 
					
					Debug.Log ("Progesss done"); 
					
					progressBar.Close(); 
					
					if(autoPlay == true) {
						OnPlayScenario(); 
					} else {
			
						ScenarioModal scenarioModal =  (modalManager.modals[(int)Modals.Scenario] as ScenarioModal); 
						
						// The first build after Open focuses the picker and shows its help once;
						// rebuilds after a scenario change only give focus back to the picker's
						// first button, since CreateMap cleared it.
						if(mapFirstRun == true) { 
							
								scenarioModal.OnFocus(); 
								ShowHelp("ScenarioSelectMessage", 0f, 3f);  
							mapFirstRun = false; 

							Debug.Log ("First Run map done"); 
							
						} else {
							
							// If not first run re-focus button
							eventSystem.SetSelectedGameObject(scenarioModal.firstSelected);
							Debug.Log ("Progess done, not first run " + progressBar.slider.value); 
						}
					}	
				}
			} // End for loop
	
		} else {
		
			// Dont allow clicks whiel generating
			if(gameManager.paused == true || screenManager.helpActive || digCounter > 0 || generatingMap == true) {
				return; 
			}
			
	
			
			// Delaed input
			delay += Time.deltaTime; 
			
			
			// Axes are read at most every 0.2 s and the timer restarts even without input, so a
			// held direction steps once per interval; horizontal input wins over vertical.
			if(delay > inputDelay) {
				if(Input.GetAxis("Horizontal") > 0) {
					MoveSelection(new Vector2(1, 0)); 
				} else if(Input.GetAxis("Horizontal") < 0) {
					MoveSelection(new Vector2(-1, 0)); 
					
				} else if(Input.GetAxis("Vertical") < 0) {
					// Down on the vertical axis adds 1 to the tile's y position and up subtracts
					// 1.
					MoveSelection(new Vector2(0, 1)); 
				} else if(Input.GetAxis("Vertical") > 0) {
					MoveSelection(new Vector2(0, -1)); 
				}
				
				delay = 0f; 
				
				
			}
			
			
			if(Input.GetButtonDown("Submit")) {
				ButtonPress(_currentSelectedID);
			}	
		
		}
	}
	
	
	private float delay; 
	private float inputDelay = 0.2f; 

	private void MoveSelection(Vector2 dir) {
		
		// Steps one tile from the selected one; when FindTile returns null the selection stays
		// where it is.
		Tile tile = scenario.map.tiles[_currentSelectedID]; 
		
		Vector2 pos = tile.position; 
		
		pos.x = pos.x + dir.x; 
		pos.y = pos.y + dir.y; 
		
		Tile newTile = scenario.map.FindTile((int)pos.x, (int)pos.y);
		
		
		
		if(newTile != null) {
			
			int id = newTile.id; 
			 
			if(_currentSelectedID != id) {
				currentSelectedID = id; 
			}
		}
		
	}
	

	
	
	#region TOWN


	private IEnumerator TriggerTown() {
		
		// Every path leaves State.Town again: no options, a choice or a cancel.
		gameManager.state = State.Town; 
		statsWindow.Open(); 
		
		statsManager.UpdateStatValue(Stats.TownsVisited.ToString(), 1f); 
	
		string[] options = TownOptions(); 
		
		// When health and magic are both at their maximum the town offers nothing and play goes
		// straight on.
		if(options.Length == 0) {
		messageWindow.Open (textManager.GetText("FindTownNoUpgradeMessage"), 0.5f, 2f); 
			gameManager.state = State.Game; 
		} else {
			messageWindow.Open (textManager.GetText("FindTownMessage"), 0.5f, 2f); 
			
			// Wait a bit for stats to settle
			yield return new WaitForSeconds(2.5f); 
			
			messageWindow.Close (); 
			
			// The Choice modal is shared, so these callbacks are unhooked in ClearChoiceCallbacks
			// when the player chooses or cancels.
			choiceModal = modalManager.OpenModal((int)Modals.Choice) as ChoiceModal; 
			choiceModal.OnSelectCallback += OnTownSelection; 
			choiceModal.OnCancelCallback += OnTownCancle;
			choiceModal.OnChangeCallback += OnTownChange; 
		
			
			choiceModal.title.text = textManager.GetText("TownTitle");
			// Labels are the enum names of the options still below their maximum; the ids in the
			// callbacks refer to their order here.
			choiceModal.optionLabels = options; 
			
			// Show help on first town visit 
			if(statsManager.GetStatValue(Stats.TownsVisited.ToString()) == 1) {
			// TownsVisited was increased above, so a value of 1 means this is the first town.
			ShowHelp("FirstTownMessage", 0f, 3f);  
			} 
		}
		
		yield return null; 
		
		
	}
	

	//This function returns the names of the town options the player can still upgrade
	private string[] TownOptions() {
		// E.g. health 5 of 10 and magic 3 of 3 give only "Health".
		Actor player = gameManager.player;
		
		
		string[] options = Enum.GetNames(typeof(TownOption)); 
		
		List<string> availableOptions = new List<string>(); 
		
		for(int i = 0; i < options.Length; i++) {
			string option = options[i].ToLower(); 
			
			int playerStat = player.GetStatByName(option); 
			int playerMaxStat = player.GetStatByName(option + "Max");
			
			if(playerStat < playerMaxStat) {
				availableOptions.Add(options[i]); 
				
			} 
		}
		
		return availableOptions.ToArray(); 
	}
	
	string FindOptionFromEnum(int id) {
		string[] options = Enum.GetNames(typeof(TownOption)); 
		
		string[] availableOptions = TownOptions(); 
		
		// Ids count positions in the filtered list, not in the enum: with only Magic available, id
		// 0 gives "Magic". The list is rebuilt here, so it matches the modal only while the stats
		// are unchanged.
		string option = availableOptions[id]; 
		
		int index = Array.IndexOf(options, option); 
		
		return options[index];
	}
	
	void OnTownChange(int id) {
		
		messageWindow.Open(); 
		
		string option = FindOptionFromEnum(id); 
	
		string optionMax = option.ToLower() + "Max";
		

		Actor player = gameManager.player;
		
		int playerMaxStat = player.GetStatByName(optionMax);
		
		
		Dictionary<string, string> toekns = new Dictionary<string, string>(); 
		// Two-digit value, e.g. 7 shows as "07".
		toekns.Add ("${value}", playerMaxStat.ToString("D2")); 
		toekns.Add ("${property}", textManager.GetText(option + "OptionLabel")); 
		
		messageWindow.text = textManager.GetText("TownSelectionMessage", toekns); 
	}
	
	
	void OnTownSelection(int id) {
		
		// Update stats and close modal 
		
		string option = FindOptionFromEnum(id);

		string optionLower = option.ToLower(); 
		
		string optionMax = optionLower + "Max";
		
		Actor player = gameManager.player; 
		
		// The chosen stat is refilled to its maximum, e.g. health 5 of 10 becomes 10.
		int playerMaxStat = player.GetStatByName(optionMax);
		
		// Set it
		player.SetStatByName(optionLower, playerMaxStat); 
		
		// Cocnlcude town visit
		
		ClearChoiceCallbacks(); 

		Dictionary<string, string> toekns = new Dictionary<string, string>(); 

		toekns.Add ("${property}", textManager.GetText(option + "OptionLabel")); 
		
		messageWindow.Open (textManager.GetText("ExitTownMessage", toekns), 0.5f, 2f);
		statsWindow.Open(0f, 2f); 
		// Back to normal play, saved with the refilled stat.
		gameManager.state = State.Game; 
		SaveGameState(); 
	}
	
	void OnTownCancle() {
		// Leaves the town without changes and without saving.
		ClearChoiceCallbacks(); 
		// continue on with game
		statsWindow.Open(0f, 2f);
		gameManager.state = State.Game; 
		
	}


	void ClearChoiceCallbacks() {

		// The same Choice slot also serves the high score screen, so handlers left attached would
		// call into the town on its next use.
		choiceModal.OnSelectCallback -= OnTownSelection; 
		choiceModal.OnCancelCallback -= OnTownCancle;
		choiceModal.OnChangeCallback -= OnTownChange; 
		
		choiceModal = null; 

	}

	#endregion

	
	private IEnumerator TriggerBattle(bool randomBattle) {

		Debug.Log ("Trigger Battle " + randomBattle); 

		// OnBattleOver uses this state to tell map monsters (Battle), which are marked dead and
		// raise the level, from random ones.
		gameManager.state = randomBattle == true ? State.RandomBattle : State.Battle; 
		
		statsManager.UpdateStatValue(Stats.MonstersFound.ToString(), 1f); 
		
		// Show findmonsetr message
		bool bossBattle = false; 
		
		string defaultMessage = "FindMonsterMessage"; 
		
		if(randomBattle == false) {
			// A map monster is the boss when the player's level equals the map's mine count.
			bossBattle = gameManager.player.level == scenario.map.Mines; 
		} else {
			
			defaultMessage = "FindRandomMonsterMessage"; 
		}
		
		if(bossBattle == true) {
			statsManager.UpdateStatValue(Stats.BossBattles.ToString(), 1f); 
			defaultMessage = "BossBattleMessage";
		}
		
		messageWindow.Open (textManager.GetText(defaultMessage), 0.5f, 2f); 
		
		soundManager.PlayClip((int)Sounds.StartFight); 
		
		
		statsWindow.Open(); 
		// Wait a bit for stats to settle
		
		yield return new WaitForSeconds(2.5f); 
			
		// Opened after 2.5 s so the message and stats show first; the handler is unhooked in
		// OnBattleOver or Close.
		battleModal = modalManager.OpenModal((int)Modals.Battle) as BattleWindow; 
		
		battleModal.BattleOverCallback += OnBattleOver;
		 
		backgroundSound.sound = Sounds.WarriorDungeon; 
	}
	

	public void OnBattleOver() {
		// Unhooked first, so the battle window can't call back again.
		battleModal.BattleOverCallback -= OnBattleOver; 
		battleModal = null;

		
		Actor player = gameManager.player; 
		
		// A dead player ends the run through the game manager, and nothing is saved here.
		if(player.alive == false) {
			
			
			// destroy save state
			
			gameManager.OnDeath(); 

			messageWindow.Open(textManager.GetText("KilledMessage"), 0.3f, 2f);  
			
		} else {
			player.kills++; 
			statsManager.UpdateStatValue(Stats.Kills.ToString(), 1f); 
			
			statsWindow.Open(0f, 3f); 
			
			Dictionary<string, string> tokens = new Dictionary<string, string>(); 
			
			tokens.Add("${days}", getDayText()); 
			
			string returnText = textManager.GetText("KilledMonsterMessage"); 
			
			// The text is upper-cased after its tokens are replaced.
			messageWindow.Open(textManager.ReplaceTokens(returnText, tokens).ToUpper(), 0.5f, 2f); 
			
			// Only map-monster battles change the map and the level; random battles just return to
			// play.
			if(gameManager.state == State.Battle) {
				
				Map map = scenario.map; 
				
				Tile tile = map.tiles[_currentSelectedID]; 
				tile.isDead = true;
				
				
				UpdateTile(tile.id); 
				player.level++;
				
				// Won when level minus 1 equals totalMonsters, e.g. level 6 with 5 monsters; the
				// win returns before the state reset and save below.
				if(player.level-1 == scenario.totalMonsters){
					gameManager.OnWin(); 
					return;
				}
				
			}
			
			gameManager.state = State.Game; 
			
			backgroundSound.sound = Sounds.WorldTheme; 
			
			gameManager.SaveGameState(GamePlayerPrefKeys.SavedGame.ToString()); 

		}
		
		
	}
	
}
