using UnityEngine;
using System.Text;
using System.Text.Json;

/// <summary>
/// A hero or a monster. A monster's name is its text key; className + "Plural" names its kind.
/// </summary>
public class Actor : ScriptableObject {

	public string className;
	public int templateID;
	public int health;
	public int healthMax;
	public int magic;
	public int magicMax;
	public int level = 1;
	public int money;
	public int days;
	public int kills;
	public BattleAction attack;
	public BattleAction special;
	public Sprite preview;
	public float attackDelay;
	public float delay;

	public bool alive {
		get {
			return health > 0;
		}
	}

	/// <summary>
	/// Reads the int field of that name ("level", "healthMax", …).
	/// </summary>
	public int GetStatByName(string stat) {
		return (int)GetType().GetField(stat).GetValue(this);
	}

	public void SetStatByName(string stat, int value) {
		GetType().GetField(stat).SetValue(this, value);
	}

	/// <summary>
	/// JSON object with the keys GameManager.LoadGameState reads.
	/// </summary>
	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"name\":" + JsonSerializer.Serialize(name));
		foreach (string stat in new string[] { "templateID", "health", "healthMax", "magic", "magicMax", "level", "money", "days", "kills" }) {
			sb.Append(",\"" + stat + "\":" + GetStatByName(stat));
		}
		sb.Append("}");
		return sb.ToString();
	}
}
