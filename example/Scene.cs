// The host's part that a Unity scene file would hold: one object for each manager and window of src/,
// their fields, the prefabs the scripts instantiate, and a named button for each handler a player
// presses. Art and sound are blank placeholders named after what they stand for.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>Builds the scene from the data in dataDir and starts it.</summary>
	public static GameManager Build(string dataDir)
	{
		// Comes before any node is made: every new GameObject registers itself with Engine, and
		// the text lookup at the end of Build scans Engine.AllObjects.
		Engine.Reset();
		var data = new GameData(dataDir);
		// Prefab templates live under this root, which is switched off before anything is added,
		// so AddComponent on them never awakes their scripts and they stay out of the active
		// hierarchy.
		GameObject prefabs = Node("Prefabs", null);
		prefabs.SetActive(false);
		// Factory GameData can call for a named asset: it makes an Image object under the inactive
		// Prefabs root, named after the asset and showing the sprite of the same name.
		data.placeholder = name => {
			Image art = Add<Image>(name, prefabs);
			art.sprite = data.Sprite(name);
			return art.gameObject;
		};
		// Tile prefabs are plain nodes (ui false) with a Transform rather than a RectTransform,
		// because TileMap places them by world position and sets their SpriteRenderer's sprite.
		GameObject land = Node("LandTile", prefabs, false);
		land.AddComponent<SpriteRenderer>();
		land.AddComponent<Animator>();
		land.AddComponent<AnimationManager>();
		land.AddComponent<TileButton>();
		data.Register(land);
		GameObject water = Node("WaterTile", prefabs, false);
		water.AddComponent<SpriteRenderer>();
		data.Register(water);
		GameObject selection = Node("Selection", prefabs, false);
		selection.AddComponent<SpriteRenderer>().sprite = data.Sprite("Selection");
		// Template that ChoiceModal receives as togglePrefab further down; toggle is set before
		// anything uses ToggleButton.toggleGroup, whose setter writes straight through to it.
		ToggleButton option = Add<ToggleButton>("Option", prefabs);
		option.toggle = option.gameObject.AddComponent<Toggle>();
		option.label = Label("OptionLabel", option.gameObject);

		// The same bundle becomes TextManager's default and, at the end of Build, decides which
		// Text objects are registered as text instances.
		TextBundle texts = data.Texts("texts.json");
		data.Load<SpriteBrush>("brushes.json");
		data.Load<Actor>("monsters.json");

		GameObject managers = Node("Managers", null, false);
		EventSystem eventSystem = Add<EventSystem>("EventSystem", managers);
		GameManager gameManager = Add<GameManager>("GameManager", managers);
		gameManager.eventSystem = eventSystem;
		gameManager.playerTemplates = data.Load<Actor>("heroes.json");
		gameManager.battleActions = data.Load<GenericBattleAction>("actions.json");
		gameManager.scenarios = data.Load<Scenario>("scenarios.json");
		ScreenManager screenManager = Add<ScreenManager>("ScreenManager", managers);
		ModalManager modalManager = Add<ModalManager>("ModalManager", managers);
		Add<ScreenMask>("ScreenMask", managers);
		TextManager textManager = Add<TextManager>("TextManager", managers);
		textManager.defaultBundle = texts;
		Add<WoDStatsManager>("StatsManager", managers);
		Add<ScoreManager>("ScoreManager", managers);
		Add<PlatformDetectionUtil>("PlatformDetection", managers);
		// Enum.GetNames lists the Sounds names in order of their values, so clips[i] pairs with
		// the i-th member; the member called None gets null, every other gets a one-sample mono
		// clip at 44100 Hz.
		AudioClip[] clips = Enum.GetNames(typeof(Sounds)).Select(n => n == "None" ? null : AudioClip.Create(n, 1, 1, 44100, false)).ToArray();
		// Both sound managers share this one array, and each object gets its AudioSource before
		// the manager itself is added.
		Add<SoundManager>("SoundManager", managers, typeof(AudioSource)).clips = clips;
		Add<BackgroundSoundManager>("BackgroundSound", managers, typeof(AudioSource)).clips = clips;

		GameObject screens = Node("Screens", null);
		StartScreen start = Add<StartScreen>("StartScreen", screens);
		Label("GameTitle", start.gameObject);
		start.continueButton = Button("Continue", start, start.ContinueGame);
		start.startButton = Button("Start", start, start.NewGame);
		Button("QuickGame", start, gameManager.OnQuickGame);
		// Open takes an int, so the order of screenManager.screens, set after the keyboard screen,
		// must follow the Screens enum for this cast to reach the story screen.
		Button("StartStory", start, () => screenManager.Open((int)Screens.Story));
		Button("StartMenu", start, gameManager.ShowMenu);

		GameScreen game = Add<GameScreen>("GameScreen", screens);
		game.menuButton = Button("GameMenu", game, gameManager.ShowMenu).gameObject;
		game.mapInstance = Node("Map", game.gameObject, false).AddComponent<TileMap>();
		game.selectionPrefab = selection;

		GameOverWindow over = Add<GameOverWindow>("GameOverScreen", screens);
		over.dragon = data.Sprite("Dragon");
		over.hero = data.Sprite("Hero");
		over.statsLabel1 = Label("StatsLabel1", over.gameObject);
		over.statsValue1 = Label("StatsValue1", over.gameObject);
		over.statsLabel2 = Label("StatsLabel2", over.gameObject);
		over.statsValue2 = Label("StatsValue2", over.gameObject);
		over.scoreLabelInstance = Label("ScoreLabel", over.gameObject);
		over.scoreValueInstance = Label("ScoreValue", over.gameObject);
		Button action = Button("ActionButton", over, over.OnActionButton);
		over.actionButtonLabel = Label("ActionLabel", action.gameObject);
		over.firstSelected = action.gameObject;
		Button("NewGame", over, over.OnNewGame);
		Button("GameOverStory", over, () => screenManager.Open((int)Screens.Story));

		HighScoreScreen scores = Add<HighScoreScreen>("HighScoreScreen", screens);
		scores.titleLabel = Label("HighScoreTitle", scores.gameObject);
		scores.noHighScoreLabel = Label("NoHighScoresLabel", scores.gameObject);
		// Ten rows, Row1 to Row10, each with labels named like Rank1, Name1 and Points1; the
		// Animator is added ahead of ScoreGroup so row.GetComponent finds it.
		scores.scoreGroups = Enumerable.Range(1, 10).Select(i => {
			ScoreGroup row = Add<ScoreGroup>("Row" + i, scores.gameObject, typeof(Animator));
			row.playerPreview = row.GetComponent<Animator>();
			row.rankLabel = Label("Rank" + i, row.gameObject);
			row.nameLabel = Label("Name" + i, row.gameObject);
			row.scoreLabel = Label("Points" + i, row.gameObject);
			return row;
		}).ToArray();
		scores.firstSelected = Button("ScoresBack", scores, scores.OnBack).gameObject;
		Button("ResetScores", scores, scores.OnReset);
		Button("GlobalScores", scores, scores.GlobalHighscores);

		StoryScreen story = Add<StoryScreen>("StoryScreen", screens);
		story.messageBox = Typed("StoryText", story.gameObject);
		story.firstSelected = Button("StoryContinue", story, story.OnContinue).gameObject;

		KeyboardScreen keyboard = Add<KeyboardScreen>("KeyboardScreen", screens);
		keyboard.title = Label("PlayerSelectTitle", keyboard.gameObject);
		keyboard.inputField = Label("PlayerName", keyboard.gameObject);
		keyboard.playerPreview = Add<Animator>("PlayerPreview", keyboard.gameObject);
		keyboard.attackIcon = Add<Image>("AttackIcon", keyboard.gameObject);
		keyboard.specialIcon = Add<Image>("SpecialIcon", keyboard.gameObject);
		// A for variable is shared by all iterations, so lambdas capturing c would all see its
		// final value '['; the fresh letter per pass gives each button from A to Z its own key.
		for (char c = 'A'; c <= 'Z'; c++) {
			string letter = c.ToString();
			Button(letter, keyboard, () => keyboard.OnKeyPress(letter));
		}
		Button("Delete", keyboard, keyboard.OnDelete);
		Button("Accept", keyboard, keyboard.OnAccept);
		Button("Cancel", keyboard, keyboard.OnCancel);
		Button("NextClass", keyboard, keyboard.Next);
		Button("PreviousClass", keyboard, keyboard.Previous);
		// This order is the index order Open and the tests use, for example
		// screens[(int)Screens.HighScores] cast to HighScoreScreen.
		screenManager.screens = new GenericWindow[] { start, game, over, scores, story, keyboard };

		GameObject modals = Node("Modals", null);
		// ShakeManager sits on the same object, added before BattleWindow, and at the end of this
		// block gets the background and enemy preview transforms.
		BattleWindow battle = Add<BattleWindow>("BattleWindow", modals, typeof(ShakeManager));
		battle.backgroundGroup = Node("Background", battle.gameObject);
		battle.enemyPreview = Add<Animator>("EnemyPreview", battle.gameObject, typeof(Image));
		battle.monsterNameLabel = Label("MonsterName", battle.gameObject);
		battle.hitText = Add<HitText>("HitText", battle.gameObject, typeof(Text));
		battle.effect = Add<EffectsManager>("Effects", battle.gameObject);
		// One child per Effects name, in the enum's value order, named as the member plus Effect;
		// Clear is called only once effects is filled.
		battle.effect.effects = Enum.GetNames(typeof(Effects)).Select(n => Node(n + "Effect", battle.effect.gameObject)).ToArray();
		battle.effect.Clear();
		SliderManager slider = battle.sliderManager = Add<SliderManager>("SliderManager", battle.gameObject);
		slider.sliderInstance = Add<Slider>("Slider", slider.gameObject);
		slider.sliderBackground = Add<Image>("SliderBackground", slider.gameObject);
		slider.arrow = Add<Image>("Arrow", slider.gameObject);
		// Index 0 is the attack icon and 1 the special one; the battle test reads
		// battleIcons[1].lastLocation.
		slider.battleIcons = new[] { Add<BattleIcon>("AttackIcon", slider.gameObject, typeof(Image)), Add<BattleIcon>("SpecialIcon", slider.gameObject, typeof(Image)) };
		battle.GetComponent<ShakeManager>().rectTransforms = new Transform[] { battle.backgroundGroup.transform, battle.enemyPreview.transform };

		MenuModal menu = Add<MenuModal>("MenuModal", modals);
		// Each label is a child of the button that Button returns, so the text sits inside the
		// button object.
		menu.muteButtonText = Label("SoundButtonLabel", Button("Sound", menu, menu.ToggleSound).gameObject);
		menu.tipsButtonText = Label("TipsButtonLabel", Button("Tips", menu, menu.ToggleTips).gameObject);
		menu.quitButton = Button("Quit", menu, menu.QuitGame);
		menu.firstSelected = Button("Resume", menu, gameManager.CloseMenu).gameObject;

		ChoiceModal choice = Add<ChoiceModal>("ChoiceModal", modals);
		choice.title = Label("ChoiceTitle", choice.gameObject);
		choice.optionGroup = Add<ToggleGroup>("Options", choice.gameObject);
		choice.togglePrefab = option.gameObject;
		Button("ChoiceOK", choice, choice.OnSelection);
		Button("ChoiceCancel", choice, choice.OnCanceled);

		ScenarioModal scenario = Add<ScenarioModal>("ScenarioModal", modals);
		scenario.title = Typed("ScenarioTitle", scenario.gameObject);
		scenario.subTitle = Typed("ScenarioDescription", scenario.gameObject);
		scenario.firstSelected = Button("Play", scenario, scenario.OnScenarioSelected).gameObject;
		Button("NextScenario", scenario, scenario.Next);
		Button("PreviousScenario", scenario, scenario.Previous);
		Button("RandomMap", scenario, scenario.GenerateRandomMap);
		Button("ScenarioBack", scenario, scenario.Back);
		Button("ScenarioScores", scenario, scenario.OnShowHighScores);
		// Only these four are indexed by ModalManager; InstructionsWindow below is reached through
		// its own Instructions button on the menu.
		modalManager.modals = new GenericModalWindow[] { battle, menu, choice, scenario };

		InstructionsWindow instructions = Add<InstructionsWindow>("InstructionsWindow", modals);
		instructions.windows = Enumerable.Range(1, 3).Select(i => {
			GenericWindow page = Add<GenericWindow>("Page" + i, instructions.gameObject);
			Label("InstructionsPage" + i, page.gameObject);
			return page;
		}).ToArray();
		instructions.nextButton = Button("NextPage", instructions, instructions.Next);
		instructions.backButton = Button("BackPage", instructions, instructions.Back);
		// Made after the instructions window exists because its handler is that window's Open,
		// though the button is placed on the menu modal.
		Button("Instructions", menu, instructions.Open);

		GameObject popUps = Node("PopUps", null);
		MessageWindow message = Add<MessageWindow>("MessageWindow", popUps);
		GameObject messageContent = Content(message);
		messageContent.AddComponent<Text>();
		messageContent.AddComponent<MessageBox>();
		StatsWindow stats = Add<StatsWindow>("StatsWindow", popUps);
		GameObject statsContent = Content(stats);
		statsContent.SetActive(false);
		stats.nameLabel = Label("HeroName", statsContent);
		stats.statsLabel = Label("StatLabels", statsContent);
		stats.valueText = Label("StatValues", statsContent);
		stats.previewIcon = Add<Image>("HeroIcon", statsContent);
		HelpModal help = Add<HelpModal>("HelpModal", popUps);
		GameObject helpContent = Content(help);
		help.messageInstance = Typed("HelpText", helpContent);
		help.firstSelected = Button("CloseHelp", helpContent, help.Close).gameObject;
		Button("HideTips", helpContent, help.HideTips);
		ProgressBarWindow progress = Add<ProgressBarWindow>("ProgressBar", popUps);
		progress.slider = Add<Slider>("ProgressSlider", Content(progress));

		// Runs after every object exists, prefab templates included: a Text is kept only when the
		// default bundle has a text for its object's name, GetText giving "Undefined" for a
		// missing key as the tests show.
		textManager.textInstances = Engine.AllObjects.Select(o => o.GetComponent<Text>())
			.Where(t => t != null && texts.GetText(t.name) != "Undefined").ToArray();
		Engine.StartScene();
		Engine.Frame();
		return gameManager;
	}

	static GameObject Node(string name, GameObject parent, bool ui = true)
	{
		// UI nodes get a RectTransform in place of the Transform; tile and manager nodes pass ui
		// false.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// worldPositionStays false keeps the new child at zero local position instead of
		// offsetting it against the parent's position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Extra component types go on before T, so T, added last and returned, can find them if it is
	/// awoken on the spot because the parent is active.
	/// </summary>
	static T Add<T>(string name, GameObject parent, params Type[] others) where T : Component
	{
		GameObject go = Node(name, parent);
		foreach (Type type in others) go.AddComponent(type);
		return go.AddComponent<T>();
	}

	static Text Label(string name, GameObject parent) { return Add<Text>(name, parent); }

	static Button Button(string name, Component parent, UnityAction onClick) { return Button(name, parent.gameObject, onClick); }

	static Button Button(string name, GameObject parent, UnityAction onClick)
	{
		Button button = Add<Button>(name, parent);
		button.onClick.AddListener(onClick);
		return button;
	}

	static MessageBox Typed(string name, GameObject parent) { return Add<MessageBox>(name, parent, typeof(Text)); }

	/// <summary>
	/// Strips Window and Modal from the pop-up's name for the content child and stores it in
	/// popUp.content: MessageWindow gives Message, StatsWindow Stats, HelpModal Help, and
	/// ProgressBar stays ProgressBar.
	/// </summary>
	static GameObject Content(GenericPopUp popUp) { return popUp.content = Node(popUp.name.Replace("Window", string.Empty).Replace("Modal", string.Empty), popUp.gameObject); }
}
