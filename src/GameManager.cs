/*
 * Holds the game's state, player and active scenario, and is registered as a singleton that the
 * windows use. It moves between screens through ScreenManager and opens or closes the menu modal
 * on Escape or Menu. On death or win it clears the saved game, bumps a stat and opens the GameOver
 * screen two seconds later. It builds the player by cloning a template, and the save is written by
 * hand as a JSON string in PlayerPrefs. LoadGameState rebuilds the player, the scenario clone, the
 * map tiles and the stats from that string. The other managers are looked up through SingletonUtil
 * on every access.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Text;
using Boomlagoon.JSON;
using System;
using System.Linq;

public class GameManager : MonoBehaviour {

    public EventSystem eventSystem;
    public Scenario gameStateTemplate = null;
    /// <summary>
    /// A clone of an entry in scenarios, made by OnQuickGame or LoadGameState, so resetting or
    /// changing it leaves the template alone.
    /// </summary>
    public Scenario activeScenario = null;
    public Score lastScore = null;
    public Scenario[] scenarios;
    [HideInInspector]
    public State state;

    [Header ("Actor Templates")]
    [Space (10)]
    public Actor[] playerTemplates;

    [Header ("Actions")]
    [Space (10)]
    public GenericBattleAction[] battleActions;

    private Actor _player;
    /// <summary>
    /// True while a message is showing or any modal is current.
    /// </summary>
    public bool paused {
        get {
            return screenManager.messageActive || modalManager.visible;
        }
    }
    PlatformDetectionUtil platformUtil {
        get {
            return SingletonUtil.GetSingleton<PlatformDetectionUtil>();
        }
    }

    public ScreenManager screenManager {
        get {
            return SingletonUtil.GetSingleton<ScreenManager>();
        }
    }

    TextManager textManager {
        get {
            return SingletonUtil.GetSingleton<TextManager>();
        }
    }

    ModalManager modalManager {
        get {
            return SingletonUtil.GetSingleton<ModalManager>();
        }
    }

    WoDStatsManager statsManager {
        get {
            return SingletonUtil.GetSingleton<WoDStatsManager>();
        }
    }

    void Awake () {
        // Registers in Awake so that other objects can look this up from their Start methods.
        SingletonUtil.RegisterSingleton<GameManager>(this);
    }

    // Use this for initialization
    void Start () {
        Reset();
    }

    /// <summary>
    /// Returns to the start screen and drops the last score.
    /// </summary>
    public void Reset () {
        screenManager.Open((int)Screens.Start);
        lastScore = null;
        textManager.Reset();
    }

    public void QuitGame () {
        CloseMenu();
        Reset();
    }
    
    public void StartGame () {
        state = State.Game;
        screenManager.Open((int)Screens.Game);
    }

    [HideInInspector]
    public Actor player {
        get {
            return _player;
        }
    }

    /// <summary>
    /// Clones the template so that changes to the player never touch playerTemplates; templateID is
    /// kept so the player can be rebuilt on restart or load.
    /// </summary>
    public void CreatePlayer (string name, int id = 0) {
        _player = playerTemplates[id].Clone<Actor>();
        _player.name = name;
        _player.templateID = id;
    }
    // Update is called once per frame
    void Update () {
        // Escape or Menu closes the menu only when the menu is the current modal and opens it only
        // when no modal is current; if another modal is up, nothing happens.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
            bool isOpen = modalManager.modals[(int)Modals.Menu].gameObject.activeSelf;
            if (isOpen) {
                if (modalManager.currentModal == modalManager.modals[(int)Modals.Menu]) {
                    CloseMenu();
                }
            } else if (modalManager.currentModal == null) {
                ShowMenu();
            }
        }
    }

    public void ShowMenu () {
        // The menu opens only in the Start and Game states; in Win or Lose the key is ignored.
        switch (state) {
            case State.Start:
            case State.Game:
                modalManager.OpenModal((int)Modals.Menu);
                break;
        }
    }

    public void CloseMenu () {
        modalManager.CloseModal((int)Modals.Menu);
    }

    public void OnDeath () {
        ClearSavedGame();
        statsManager.UpdateStatValue(Stats.Deaths.ToString(), 1);
        
        state = State.Lose;
        StartCoroutine(OnGameOver());
    }
    public void OnWin () {
        ClearSavedGame();
        // The stat key is the scenario name plus "Wins", so each scenario counts its own wins.
        statsManager.UpdateStatValue(activeScenario.name + "Wins", 1);

        state = State.Win;
        screenManager.ShowMessage(textManager.GetText("WinMessage"), 0.3f, 2);
        StartCoroutine(OnGameOver());
    }

    IEnumerator OnGameOver () {
        // The two-second wait happens before the GameOver screen replaces the current one,
        // including the win message that OnWin shows for 2 s after a 0.3 s delay.
        yield return new WaitForSeconds (2f);
        screenManager.Open((int)Screens.GameOver);
    }
    void ClearSavedGame () {
        PlayerPrefs.DeleteKey(GamePlayerPrefKeys.SavedGame.ToString());
        lastScore = null;
    }


    public void DisplayHighScores () {
        string mode = activeScenario.title;
        var highScoreScreen = screenManager.Open((int)Screens.HighScores ) as HighScoreScreen ;
        highScoreScreen.LoadScores(mode);
    }

    /// <summary>
    /// Rebuilds the player from the same name and template, resets the scenario and opens the game
    /// screen; ResetPlayer reads activeScenario.totalMonsters, so it runs after the scenario reset.
    /// </summary>
    public void RestartGame () {
        CreatePlayer(player.name, player.templateID);
        
        activeScenario.Reset();
        state = State.Game;
        screenManager.Open((int)Screens.Game);

        ResetPlayer();
        
    }

    public void ResetPlayer()
    {
        // Stats scale with monster count: 10 monsters give healthMax 15 and magicMax 5, while 7
        // give healthMax ceil(10.5) = 11 and magicMax 3, because monsters / 2 is integer division.
        int monsters = activeScenario.totalMonsters;
        player.healthMax = Mathf.CeilToInt(monsters * 1.5f);
        player.health = player.healthMax;
        player.magicMax = Mathf.FloorToInt(monsters / 2);
        player.magic = player.magicMax;
    }

    public ChoiceModal DisplayChoiceModal () {
        var choiceModal = modalManager.OpenModal((int)Modals.Choice) as ChoiceModal;
        
        return choiceModal;
    }

    public void OnQuickGame()
    {
        // The integer Random.Range excludes its upper bound, so any player template may be picked.
        CreatePlayer("Speedy", UnityEngine.Random.Range(0, playerTemplates.Length));
        // The scenario index starts at 1, so scenarios[0] is never chosen for a quick game.
        activeScenario = scenarios[UnityEngine.Random.Range(1,scenarios.Length)].Clone<Scenario>();

        RestartGame();
    }

    /// <summary>
    /// Builds the JSON by string concatenation, with keys player, scenarioID, stats and map; this
    /// depends on player, statsManager and map each writing JSON from ToString.
    /// </summary>
    public void SaveGameState(string name) {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        sb.Append("\"player\":" + player.ToString() + ",");
        sb.Append("\"scenarioID\":" + activeScenario.id + ",");
        sb.Append("\"stats\":" + statsManager.ToString() + ",");
        sb.Append("\"map\":" + activeScenario.map.ToString());
        sb.Append("}");
        PlayerPrefs.SetString(name, sb.ToString());
    }
    
    /// <summary>
    /// Reverses SaveGameState: the player is recreated from its template and its saved fields are
    /// then written over it, before the scenario and map are rebuilt.
    /// </summary>
    public void LoadGameState(string name) {
        string data = PlayerPrefs.GetString(name);

        JSONObject JSONData = JSONObject.Parse(data);
        JSONObject JSONPlayer = JSONData.GetObject("player");
        int templateID = (int)JSONPlayer.GetNumber("templateID");
        CreatePlayer(JSONPlayer.GetString("name"), templateID );

        player.health = (int)JSONPlayer.GetNumber("health");
        player.healthMax = (int)JSONPlayer.GetNumber("healthMax");
        player.magic = (int)JSONPlayer.GetNumber("magic");
        player.magicMax = (int)JSONPlayer.GetNumber("magicMax");
        player.level = (int)JSONPlayer.GetNumber("level");
        player.money = (int)JSONPlayer.GetNumber("money");
        player.days = (int)JSONPlayer.GetNumber("days");
        player.kills = (int)JSONPlayer.GetNumber("kills");

		int sID = (int)JSONData.GetNumber ("scenarioID");
        // The saved id is used directly as an index into scenarios.
        activeScenario = scenarios[sID].Clone<Scenario>();
        Map map = activeScenario.map;
        // These key names, like the tile keys below ("surroundBy", "dead"), must match what the
        // map and tile serialization writes, including their case.
        JSONObject mapObj = JSONData.GetObject ("map");
		map.Mines = (int)mapObj.GetNumber("Mines");
		map.uncleared = (int)mapObj.GetNumber ("uncleared");
		map.width = (int)mapObj.GetNumber ("Width");
		map.height = (int)mapObj.GetNumber ("Height");
        JSONArray tilesArray = mapObj.GetArray("tiles");

        // Tiles are rebuilt in saved order, each as a new Tile filled field by field.
        Tile[] tiles = new Tile[tilesArray.Length];

        for(int i = 0, s = tiles.Length; i < s; i++) {
            Tile tile = new Tile();
            JSONObject t = tilesArray[i].Obj;
            tile.visited = t.GetBoolean("visited");
            tile.isMonster = t.GetBoolean("isMonster");
            tile.surroundedBy = (int)t.GetNumber("surroundBy");
            tile.id = (int)t.GetNumber("id");
            tile.position = new Vector2 ((int)t.GetNumber("x"), (int)t.GetNumber("y"));
            tile.remove = t.GetBoolean("remove");
            tile.isDead = t.GetBoolean("dead");
            tile.empty = t.GetBoolean("empty");
            tile.isTown = t.GetBoolean("isTown");
            tile.isCastle = t.GetBoolean("isCastle");

            tiles[i] = tile;
        }

        map.tiles = tiles;
        // Keeps totalMonsters in step with the loaded mine count, since ResetPlayer and the
        // scenario read it.
        activeScenario.totalMonsters = map.Mines;
        // Feeds each saved stat back through UpdateStatValue by name.
        var statIter = JSONData.GetObject("stats").GetEnumerator();
        while (statIter.MoveNext()) {
            var stat = statIter.Current;
            statsManager.UpdateStatValue(stat.Key, (float)stat.Value.Number);
        }

    }
}
