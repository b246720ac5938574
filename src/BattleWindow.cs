/*
 * Runs a timing battle inside a modal window: a marker sweeps a slider, and pressing Submit or
 * Fire1 while it is over an icon triggers that icon's action, while a timer lets the monster
 * strike back. Open rolls the monster, sets the slider speed and icons, and then either shows
 * first-battle help or starts the battle. Every action goes through OnAction, which pauses play
 * and calls CheckBattleStatus to restart the round, end with the monster's death, or end with the
 * player's. The positions array, built by ResetIcons, maps slider slots to icons and is what
 * Update reads on each press. Exiting closes the window and raises BattleOverCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class BattleWindow : GenericModalWindow {
	
	public delegate void OnBattleOver ();
	public event OnBattleOver BattleOverCallback;

	public BattleIcon[] battleIcons {
		get {
			return sliderManager.battleIcons;
		}
	}

	public Animator enemyPreview;
	public SliderManager sliderManager;

	public Vector2 iconRange = new Vector2(0, 64);
	public int monsterSpecialOdds = 20;
	public bool monsterAttack = true;
	public Actor monster;
	public bool missPenatlty;
	public float cooldownTime = 2;
	public Vector2 iconSize = new Vector2(10, 10);

	public HitText hitText;
	public EffectsManager effect;
	public Text monsterNameLabel;
	public GameObject backgroundGroup;

	private BattleIcon[] positions;
	private ShakeManager shakeManager;
	private bool battleOver;
	private bool _pause;

	/// <summary>
	/// Pausing also freezes the enemy animation (animator speed 0) and the slider, so the two stay
	/// in step.
	/// </summary>
	public bool paused {
		get {
			return _pause;
		}
		set {
			_pause = value;
			enemyPreview.speed = value ? 0 : 1;
			sliderManager.paused = value;
		}
	}
	public Actor player {
		get {
			return gameManager.player;
		}
	}
	public bool active {
		get {
			return sliderManager.active;
		}
		set {
			sliderManager.active = value;
		}
	}

	public override void Awake ()
	{
		shakeManager = GetComponent<ShakeManager> ();
		base.Awake ();
	}

	public override void Open ()
	{
		monsterAttack = scenario.monsterAttack;
		missPenatlty = scenario.missPenatlty;

		active = false;
		battleOver = false;
		sliderManager.currentValue = 0;

		SetupMonster ();

		// Slider speed grows by 0.25 per level above 1: level 1 gives 0.8, level 3 gives 1.3.
		float speed = 0.8f + ((gameManager.player.level-1) * 0.25f);
		sliderManager.speed = speed;
		ConfigureBattleIcons ();

		enemyPreview.gameObject.SetActive (true);
		enemyPreview.GetComponent<Image> ().sprite = monster.preview;

		base.Open ();

		BuildBackground ();
		enemyPreview.SetInteger ("AnimState", monster.templateID);
		UpdateStatsDisplay ();

		// Paired with the unsubscribe in Close, so reopening the window does not stack handlers.
		helpModal.HelpToggleCallback += ToggleHelp;

		active = false;
		// Help text is shown instead of a timed start only before the first kill and only if tips
		// are not hidden.
		if (statsManager.GetStatValue (Stats.Kills.ToString ()) == 0 && !helpModal.tipsHidden) {
			Dictionary<string, string> tokens = new Dictionary<string, string> ();
			tokens.Add ("${monsterAttack}", monsterAttack ? textManager.GetText ("MonsterAttackHelpMessage") : string.Empty);
			tokens.Add ("${missPenatlty}", missPenatlty ? textManager.GetText ("MissPenatltyHelpMessage") : string.Empty);
			ShowHelp("FirstBattleMessage", 0, 3, tokens);
		} else {
			StartBattle (cooldownTime);
		}
	}

	private void BuildBackground() {
		// State.Battle selects the inside backgrounds; any other state, such as a random battle,
		// selects the outside ones.
		bool inside = gameManager.state == State.Battle;
		GameObjectUtil.DestroyChildren (backgroundGroup);

		GameObject[] prefabs = inside ? scenario.insideBGPrefabs : scenario.outsideBGPrefabs;
		CreateBGPrefabs (prefabs);

		GameObject[] decors = inside ? scenario.insideDecorPrefabs : scenario.outsideDecorPrefabs;
		// Each decor prefab is shown or skipped on its own coin flip, so the scenery varies
		// between battles.
		CreateBGPrefabs (decors, true);
	}

	private void CreateBGPrefabs(GameObject[] prefabs, bool randomHide = false) {
		foreach (GameObject prefab in prefabs) {
			bool show = randomHide ? RandomUtil.RandomBool () : true;
			if (show) {
				GameObject go = GameObjectUtil.Instantiate (prefab, Vector3.zero, true);
				// SetParent keeps world position by default, so the scale is reset and the
				// prefab's own anchored position is copied to place the copy in the layout.
				go.transform.SetParent (backgroundGroup.transform);
				go.transform.localScale = Vector3.one;

				RectTransform rt = go.GetComponent<RectTransform> ();
				RectTransform srt = prefab.GetComponent<RectTransform> ();
				rt.anchoredPosition = srt.anchoredPosition;
			}
		}
	}

	private void SetupMonster() {
		// The last template is used only when the player's level equals scenario.map.Mines, and
		// never in a random battle.
		bool finalBoss = gameManager.player.level == scenario.map.Mines;
		if (gameManager.state == State.RandomBattle) {
			finalBoss = false;
		}
		Actor[] monsters = scenario.monsterTemplates;
		if (finalBoss) {
			monster = monsters [monsters.Length-1];
		} else {
			// The integer Random.Range excludes its upper bound, so the last template, kept for
			// the boss, is never rolled here.
			monster = monsters [Random.Range (0, monsters.Length-1)].Clone<Actor> ();
		}
		
		// Stats scale with level: at level 3, health is 6 and money is 6 times a roll of 0 to 4,
		// so 0 to 24.
		monster.healthMax = gameManager.player.level * 2;
		monster.health = monster.healthMax;
		monster.money = monster.healthMax * Random.Range (0, 5);
		
		float delay =  scenario.baseAttackDelay - (gameManager.player.level / scenario.attackDelayPercent);
		// The delay is clamped to a floor of 1 however high the level goes.
		monster.attackDelay = delay > 1 ? delay : 1;
	}

	private void ConfigureBattleIcons() {
		
		battleIcons [0].sprite = gameManager.battleActions [(int)player.attack].icon;
		battleIcons [1].sprite = gameManager.battleActions [(int)player.special].icon;
		
		battleIcons [0].action = player.attack;
		battleIcons [1].action = player.special;
	}

	/// <summary>
	/// The message stays up for cooldownTime while RestartBattle waits for the given delay before
	/// it enables input.
	/// </summary>
	private void StartBattle(float delay) {
		messageWindow.Open (textManager.GetText ("StartBattleMessage"), 0, cooldownTime);
		StartCoroutine(RestartBattle(delay));
	}

	private IEnumerator ResumeBattle(float delay) {
		yield return new WaitForSeconds (delay);
		active = true;
		paused = false;
		UpdateIcons ();
	}

	/// <summary>
	/// Each round reshuffles the icons and restarts the monster timer, so the monster gets a full
	/// delay before it can attack.
	/// </summary>
	private IEnumerator RestartBattle(float delay) {
		yield return new WaitForSeconds (delay);
		ResetIcons ();
		active = true;
		paused = false;
		sliderManager.ToggleIconDisplay (true, true);
		ResetAttackDelay ();
		UpdateIcons ();
	}

	private void UpdateIcons() {
		// The special icon is hidden once magic runs out, so its slot then reads as a miss.
		battleIcons [1].gameObject.SetActive (player.magic > 0);
	}
	
	private void Update ()	{
		if (!active || paused) return;

		// The monster timer only advances on frames with no press.
		if (Input.GetButtonDown ("Submit") || Input.GetButtonDown ("Fire1")) {
			int currentIndex = GetCurrentPosition ();
			BattleIcon currentIcon = null;

			// A marker past the last slot reads no icon, so a press there counts as a miss.
			if (currentIndex < positions.Length) {
				currentIcon = positions [currentIndex];
			}
			if (currentIcon != null) {
				// A hidden icon, such as the special when magic is 0, still occupies its slot but
				// counts as a miss.
				if (!currentIcon.gameObject.activeSelf) {
					OnPlayerMiss ();
					return;
				}
				OnPlayerHit (currentIcon.action);
			} else {
				OnPlayerMiss();
			}
		} else if (monsterAttack) {
			monster.delay += Time.deltaTime;
			
			if (monster.delay > monster.attackDelay) {
				OnMonsterAttack ();
				ResetAttackDelay();
			} else {
				// The background fills from 0 to 1 as the monster's next attack approaches.
				sliderManager.sliderBackground.fillAmount = monster.delay / monster.attackDelay;
			}
		}
	}

	private void OnPlayerHit(BattleAction action) {
		foreach (BattleIcon icon in battleIcons) {
			// Only the chosen icon stays visible until the next round rebuilds them.
			icon.gameObject.SetActive (icon.action == action);
		}

		if (battleIcons [1].action == action) {
			player.magic--;
			// Magic is clamped at 0.
			if (player.magic < 0) {
				player.magic = 0;
			}
		}
		OnAction (gameManager.battleActions [(int)action], player, monster);
		
		// Every action other than the attack is counted as a special.
		string statName = action == BattleAction.Attack ? Stats.Attacks.ToString () : Stats.Specials.ToString ();
		statsManager.UpdateStatValue (statName, 1);
	}

	private void OnPlayerMiss() {
		statsManager.UpdateStatValue (Stats.Misses.ToString (), 1);
		sliderManager.ToggleIconDisplay (false, false);
		// Without the penalty, a miss only costs time: play pauses and CheckBattleStatus starts a
		// new round. With it, the monster strikes at once.
		if (!missPenatlty) {
			shakeManager.Shake (0.2f, 1f);
			messageWindow.Open (player.name + " Missed!", 0, 1);
			paused = true;
			CheckBattleStatus ();
		} else {
			OnMonsterAttack ();
			ResetAttackDelay ();
		}
	}

	private void OnMonsterAttack() {
		BattleAction action;
		// Random.Range(0, 100) gives 0 to 99, so with odds of 20 the rolls 21 to 99 (79 in 100)
		// pick the basic attack. Only those are counted as hits taken.
		if (Random.Range (0, 100) > monsterSpecialOdds) {
			action = monster.attack;
			statsManager.UpdateStatValue (Stats.HitsTaken.ToString (), 1);
		} else {
			action = monster.special;
		}
		OnAction (gameManager.battleActions [(int)action], monster, player);
	}

	private void ResetAttackDelay() {
		monster.delay = 0;
	}

	private void OnAction (GenericBattleAction action, Actor actor, Actor target) 	{
		// Play is paused for the whole action, and CheckBattleStatus at the end decides whether it
		// resumes.
		paused = true;
		int results = action.Action (actor, target);
		soundManager.PlayClip ((int)action.sound);

		messageWindow.Open (action.ToString (), 0, cooldownTime);
		if (action.screenShake) {
			shakeManager.Shake (0.5f, 2f);
		}
		if (action.effect != Effects.None) {
			effect.ShowEffect (action.effect);
		}
		// Hit text appears only for damage the player deals to a monster that survives the hit.
		if (results > 0 && actor == player && monster.alive) {
			hitText.Show (results.ToString (), enemyPreview.transform.position);
		}
		UpdateStatsDisplay();
		
		CheckBattleStatus ();
	}

	private void UpdateStatsDisplay() {
		statsWindow.UpdateDisplay ();
		monsterNameLabel.text = textManager.GetText (monster.name) + " HP " + monster.health.ToString ("D2");
	}

	private void CheckBattleStatus() {
		// The player's death is checked first, so if both sides fall the battle counts as lost.
		if (!player.alive) {
			OnPlayerDeath ();
		} else if (!monster.alive) {
			StartCoroutine (BattleOver ());	
		} else {
			StartCoroutine (RestartBattle(cooldownTime));
		}
	}
	
	private void OnPlayerDeath() {
		active = false;
		battleOver = true;
		shakeManager.Shake (1, 3);
		StartCoroutine (ExitBattle (1));
	}

	private IEnumerator BattleOver() {
		paused = true;
		battleOver = true;
		enemyPreview.gameObject.SetActive (false);
		effect.ShowEffect (Effects.Skull);
		// Gold is rolled below the monster's money, so a monster with 0 money yields 0 and skips
		// the chest; the exit then waits 1.5 seconds instead of 2.5.
		int gold = Random.Range (0, monster.money);
		float delay = 1.5f;
		if (gold > 0) {
			yield return new WaitForSeconds (1);
			effect.ShowEffect(Effects.Chest);
			player.money += gold;
			Dictionary<string, string> tokens = new Dictionary<string, string>();
			tokens.Add("${value}", gold.ToString ("D2"));
			string message = textManager.GetText ("GoldMessage");
			message = textManager.ReplaceTokens(message, tokens);
			messageWindow.Open (message, .5f, 2);
			delay = 2.5f;

			// The Gold stat is set to the player's new total rather than incremented.
			statsManager.ResetStat (Stats.Gold.ToString (), player.money);
		}
		StartCoroutine (ExitBattle (delay));
	}

	private IEnumerator ExitBattle(float delay) {
		yield return new WaitForSeconds (delay);
		effect.Clear ();
		shakeManager.Reset ();
		Close ();
		
		if (BattleOverCallback != null) {
			BattleOverCallback ();
		}
	}
	
	public void ResetIcons() {
		// There is one slot per icon width across the range: ceil(64 / 10) gives 7 slots, indexed
		// 0 to 6.
		positions = new BattleIcon [Mathf.CeilToInt(iconRange.y / iconSize.x)];
		List<int> exclude = new List<int> ();
		
		foreach (BattleIcon icon in battleIcons) {
			RectTransform rt = icon.gameObject.GetComponent<RectTransform> ();
			if (rt != null) {
				// Adding the icon's previous slot keeps it from landing in the same place twice in
				// a row; adding each placed slot keeps icons from overlapping.
				exclude.Add (icon.lastLocation);
				int finalPos = GetNewPosition (exclude.ToArray ());
							
				// Slot n sits at x = (n - 1) * width, so slot 1 is at 0 and slot 3 at 20.
				rt.anchoredPosition = new Vector2(finalPos * iconSize.x - iconSize.x, 0);
				icon.lastLocation = finalPos;
				exclude.Add(finalPos);
				positions [finalPos] = icon;
				
				icon.gameObject.SetActive(true);
			}
		}
	}
	
	private int GetNewPosition(int[] exclude) {
		int maxPositions = positions.Length;
		// Candidates run from 1 to Length - 1, so slot 0 is never used and a marker still at 0
		// always misses.
		List<int> range =  Enumerable.Range(1, maxPositions-1).ToList();
		foreach (int slot in exclude) {
			range.Remove (slot);
		}
		return range[Random.Range (0, range.Count)];
	}

	private int GetCurrentPosition() {
		int maxPositions = positions.Length;
		// The slider value is scaled to a slot: with 7 slots, 0.5 gives ceil(3.5) = 4. A value of
		// 1 gives 7, one past the last slot.
		int position = Mathf.CeilToInt (maxPositions * sliderManager.currentValue);
		return position;
	}

	private void ToggleHelp(bool value) {
		// Opening help stops input; closing it starts a fresh round after the cooldown.
		if (value) {
			active = false;
		} else {
			StartBattle(cooldownTime);
		}
	}

	public override void Close ()
	{
		helpModal.HelpToggleCallback -= ToggleHelp;
		base.Close ();
	}

}
