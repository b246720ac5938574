using UnityEngine;

/// <summary>
/// One scenario (its name is Easy, Medium or Hard). It is cloned before use, and the clone
/// generates its own map.
/// </summary>
public class Scenario : ScriptableObject {

	public int id;
	public string title;
	public string description;
	public Sizes mapSize;
	public int totalMonsters;
	/// <summary>
	/// The last template is the boss.
	/// </summary>
	public Actor[] monsterTemplates;
	public bool monsterAttack;
	public bool missPenatlty;
	public float randomBattleOdds;
	public float baseAttackDelay;
	public float attackDelayPercent;
	public PlayerStat[] displayPlayerStats;
	public SpriteBrush[] brushes;
	public GameObject[] insideBGPrefabs;
	public GameObject[] outsideBGPrefabs;
	public GameObject[] insideDecorPrefabs;
	public GameObject[] outsideDecorPrefabs;
	public Map map = new Map();

	/// <summary>
	/// Small is 8x6, Medium 10x8, Large 12x10.
	/// </summary>
	public void GenerateNewMap() {
		int step = 2 * (int)mapSize;
		map = new Map(8 + step, 6 + step, totalMonsters);
	}

	public void Reset() {
		GenerateNewMap();
	}
}
