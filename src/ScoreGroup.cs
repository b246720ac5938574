/*
 * Fills one high score row: the preview Animator's AnimState integer takes the template id, and
 * the rank and score are zero-padded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the high score table.
/// </summary>
public class ScoreGroup : MonoBehaviour {

	public Animator playerPreview;
	public Text rankLabel;
	public Text scoreLabel;
	public Text nameLabel;

	public void UpdateDisplay(int templateID, int rank, int score, string name) {
		playerPreview.SetInteger("AnimState", templateID);
		rankLabel.text = rank.ToString("D2");
		// D12 pads to twelve digits, so a score of 450 shows as 000000000450.
		scoreLabel.text = score.ToString("D12");
		nameLabel.text = name;
	}
}
