/*
 * Keeps the score list sorted from highest to lowest after every add, and gives a new score's rank
 * by its timestamp. Save writes a JSON object with keys score0, score1 and so on to PlayerPrefs,
 * optionally only the top entries. Load replaces the list by parsing each entry and adding it
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.Events;





public class ScoreManager : MonoBehaviour {
	public List <Score> scores = new List<Score>();

	void Awake () {
		SingletonUtil.RegisterSingleton<ScoreManager>(this);
	}
	
    public int AddScore(Score score)
    {
        scores.Add(score);
		// Replaces the list with a new sorted one; OrderByDescending is stable, so equal scores
		// keep their insertion order.
		scores = scores.OrderByDescending (x => x.score).ToList <Score>();

        // The rank is 0-based; if timestamps repeat, the first match in sorted order is returned.
        int rank = ScoreRank(score.timeStamp);
        return rank;
    }

    public int ScoreRank(string timeStamp)
    {
        var len = scores.Count;
        for (int i = 0; i < len; i++)
        {
            var item = scores[i];
            if(item.timeStamp == timeStamp)
            {
                return i;
            }
        }

        // -1 means no score has that timestamp.
        return -1;
    }

	public void Save (string name, int limitCount = -1) {
        // A limit of zero or less, or one at or above the count, saves all; a limit of 10 with 25
        // scores saves the top 10.
        int len = limitCount > 0 && limitCount < scores.Count ? limitCount : scores.Count;
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        for(int i = 0; i < len; i ++) {            
            // Entries are written in rank order, with a comma only between them.
            sb.Append("\"score" + i+"\": " + scores [i].ToString ());
            if(i < len - 1) {
                sb.Append(",");
            }
        }
        sb.Append("}");
        PlayerPrefs.SetString(name, sb.ToString());
    }

    public void Clear()
    {
        scores.Clear();
    }

    public void Load(string name) {
        string data = PlayerPrefs.GetString(name);

		// A missing or empty key leaves the current list as it is.
		if(data.Length == 0) {
			return;
		}

        Clear();
        JSONObject JSONData = JSONObject.Parse(data);
        var iter = JSONData.GetEnumerator();
        while (iter.MoveNext()) {
            var item = iter.Current;
            JSONObject JSONScore = item.Value.Obj;
			Score score = new Score();
			score.templateID = (int)JSONScore.GetNumber("templateID");
			score.kills = (int)JSONScore.GetNumber("kills");
			score.gold = (int)JSONScore.GetNumber("gold");
			score.town = (int)JSONScore.GetNumber("town");
			score.attacks = (int)JSONScore.GetNumber("attacks");
			score.specials = (int)JSONScore.GetNumber("specials");
			score.misses = (int)JSONScore.GetNumber("misses");
			score.timeStamp = JSONScore.GetString("timeStamp");
			score.name = JSONScore.GetString("name");
            // Each score is added through AddScore, which sorts again, so the order of the keys in
            // the JSON does not matter.
            AddScore(score);
        }

    }
}
