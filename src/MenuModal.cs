/*
 * Pause menu modal. While it is open it pauses the message and stats windows, and it hides the
 * quit button on the start screen. Its sound and tips buttons show localized text in which
 * ${value} is replaced by the On or Off label. The tips setting is kept as 0 or 1 in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MenuModal : GenericModalWindow {

    public Text muteButtonText;
    public Text tipsButtonText;
    public Button quitButton;

    bool _tipsHidden = true;
	public bool tipsHidden {
		get {
			return _tipsHidden;
		}
		set {
			_tipsHidden = value;
			// Convert.ToInt16 stores true as 1 and false as 0, the same key and values HelpModal
			// reads.
			PlayerPrefs.SetInt (GamePlayerPrefKeys.Tips.ToString (), Convert.ToInt16(_tipsHidden));
			UpdateTipsText ();
		}
	}

    public override void Open () {
        base.Open();
        this.UpdateSoundText();
        messageWindow.Pause(true);
        statsWindow.Pause(true);
        quitButton.gameObject.SetActive(gameManager.state != State.Start);
        // Writes the backing field directly, so opening the menu only reads the pref and never
        // writes it back.
        _tipsHidden = Convert.ToBoolean(PlayerPrefs.GetInt(GamePlayerPrefKeys.Tips.ToString(), 0));
        UpdateTipsText();
    }

    public override void Close () {
        base.Close();
        messageWindow.Pause(false);
        statsWindow.Pause(false);
    }

    public void ToggleSound () {
        soundManager.ToggleMute();
        UpdateSoundText();
    }

    public void ToggleTips () {
        tipsHidden = !tipsHidden;
    }

    void UpdateSoundText() {
        // Mute on shows the "OnLabel" text.
        string value = (soundManager.mute) ? "OnLabel" : "OffLabel";
        var tokens = new Dictionary<string, string>();
        tokens.Add("${value}", textManager.GetText(value));
        // The template text is looked up by the Text object's own name, and its ${value} token is
        // replaced.
        muteButtonText.text = textManager.ReplaceTokens(textManager.GetText(muteButtonText.name), tokens).ToString();
    }
    void UpdateTipsText() {
        string value = (_tipsHidden) ? "OnLabel" : "OffLabel";
        var tokens = new Dictionary<string, string>();
        tokens.Add("${value}", textManager.GetText(value));
        tipsButtonText.text = textManager.ReplaceTokens(textManager.GetText(tipsButtonText.name), tokens).ToString();
    }

    /// <summary>
    /// Closes first so the paused windows resume and the modal is released, then Reset opens the
    /// start screen.
    /// </summary>
    public void QuitGame () {
        Close();
        gameManager.Reset();

    }
}
