using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Stats by name: this game's, and the lifetime totals that each finished game is archived into.
/// </summary>
public class WoDStatsManager : MonoBehaviour {

	Dictionary<string, float> gameStats = new Dictionary<string, float>();
	Dictionary<string, float> totalStats = new Dictionary<string, float>();

	void Awake () {
		SingletonUtil.RegisterSingleton<WoDStatsManager>(this);
	}

	/// <summary>
	/// This game's value, 0 when the stat was never set.
	/// </summary>
	public float GetStatValue(string name) {
		float value;
		gameStats.TryGetValue(name, out value);
		return value;
	}

	public void UpdateStatValue(string name, float add) {
		gameStats[name] = GetStatValue(name) + add;
	}

	public void ResetStat(string name, float value) {
		gameStats[name] = value;
	}

	public void ResetGameStats() {
		gameStats.Clear();
	}

	public void ArchiveGameStats() {
		foreach (KeyValuePair<string, float> stat in gameStats) {
			float total;
			totalStats.TryGetValue(stat.Key, out total);
			totalStats[stat.Key] = total + stat.Value;
		}
	}

	/// <summary>
	/// Totals from the JSON object stored under key; nothing stored gives empty totals.
	/// </summary>
	public void LoadStats(string key) {
		totalStats.Clear();
		string data = PlayerPrefs.GetString(key);
		if (data.Length == 0) {
			return;
		}
		foreach (KeyValuePair<string, JSONValue> stat in JSONObject.Parse(data)) {
			totalStats[stat.Key] = (float)stat.Value.Number;
		}
	}

	public void Save(string key) {
		PlayerPrefs.SetString(key, ToJSON(totalStats));
	}

	/// <summary>
	/// This game's stats as a JSON object, e.g. {"Kills":1,"Days":3}.
	/// </summary>
	public override string ToString() {
		return ToJSON(gameStats);
	}

	static string ToJSON(Dictionary<string, float> stats) {
		StringBuilder sb = new StringBuilder();
		sb.Append("{");
		foreach (KeyValuePair<string, float> stat in stats) {
			if (sb.Length > 1) {
				sb.Append(",");
			}
			sb.Append("\"" + stat.Key + "\":" + stat.Value.ToString(CultureInfo.InvariantCulture));
		}
		sb.Append("}");
		return sb.ToString();
	}
}
