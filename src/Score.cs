/*
 * Record of one game's results. Its score is computed from these counts, and the creation
 * timestamp is what ScoreManager uses to find it after sorting. ToString writes JSON that
 * ScoreManager.Load reads back.
 */
using System;
using UnityEngine;
using System.Text;

public class Score  {
	public int templateID;
	public int kills;
	public int gold;
	public int town;
	public int attacks;
	public int specials;
	public int misses;
	public string timeStamp;
    public string name = "HERO";
    public Score()
    {
        
        // Timestamp to ten-thousandths of a second; two scores made within the same tick get the
        // same value.
        timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
        
    }

	/// <summary>
	/// Example: kills 3, town 1 and gold 5 give (3+1)*5 = 20; zero or negative results become 1, so
	/// the multiplier never wipes out the score.
	/// </summary>
	public int gameBonus { get { 
			var res = (kills+town) * gold; 
			return res > 0 ? res : 1;
		} }
	/// <summary>
	/// Example: attacks 10, misses 2 and specials 3 give (10-2)*3 = 24; misses count only here.
	/// </summary>
	public int combatBonus { get {
			var res = (attacks-misses) * specials;
			return res > 0 ? res : 1;
		} }

	/// <summary>
	/// With the examples above: (300+100)*20 = 8000, plus (1000+600)*24 = 38400, for 46400 in all.
	/// </summary>
	public int score { get {
			int res = 0;
			res += (kills*100+town*100) * gameBonus;
			res += (attacks*100+specials*200) * combatBonus;
			return res;
		} }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        sb.Append("\"templateID\": " + templateID + ",");        
        sb.Append("\"kills\": " + kills + ",");
        sb.Append("\"gold\": " + gold + ",");
        sb.Append("\"town\": " + town + ",");
        sb.Append("\"attacks\": " + attacks + ",");
        sb.Append("\"specials\": " + specials + ",");
        sb.Append("\"misses\": " + misses + ",");
        sb.Append("\"timeStamp\": \"" + timeStamp + "\",");
        // Only name goes through JsonSerializer, so quotes in it are escaped; the other fields are
        // numbers or the digit-only timestamp.
        sb.Append("\"name\": " + System.Text.Json.JsonSerializer.Serialize(name));
        sb.Append("}");
        return sb.ToString();
    }
}
