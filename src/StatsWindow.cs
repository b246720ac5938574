/*
 * Shows player stats as two parallel text columns. Labels come from text keys built from the
 * scenario's display list, and values are read from the player by lower-cased stat name.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class StatsWindow : GenericPopUp
{
public Text statsLabel;

public Text valueText;

public Image previewIcon;

public Text nameLabel;

private void Awake()
{
SingletonUtil.RegisterSingleton<StatsWindow>(this, true);
}

public override void Open()
{
base.Open();
UpdateDisplay();
}

public void UpdateDisplay()
{
Actor player = gameManager.player;
StringBuilder labelBuilder = new StringBuilder();
StringBuilder valueBuilder = new StringBuilder();
PlayerStat[] displayPlayerStats = scenario.displayPlayerStats;
for (int i = 0; i < displayPlayerStats.Length; i++)
{
string playerStatsText = displayPlayerStats[i].ToString();
string name = playerStatsText.ToLower();
labelBuilder.Append(textManager.GetText(playerStatsText + "StatLabel"));
// D2 pads to two digits, so 7 shows as 07; newlines go only between rows, keeping both columns
// aligned.
valueBuilder.Append(player.GetStatByName(name).ToString("D2"));
if (i < displayPlayerStats.Length - 1)
{
labelBuilder.Append("\n");
valueBuilder.Append("\n");
}
}
statsLabel.text = labelBuilder.ToString();
valueText.text = valueBuilder.ToString();
nameLabel.text = player.name;
previewIcon.sprite = player.preview;
}
}
