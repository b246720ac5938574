/*
 * Help pop-up that registers as a singleton and shows a given text. It remembers and later
 * restores UI focus, and raises HelpToggleCallback with true on open and false on close. HideTips
 * stores the tips-off flag in PlayerPrefs, and tipsHidden reads it, defaulting to 0 (false).
 */
using System;
using UnityEngine;


public class HelpModal : GenericPopUp {
    public delegate void OnToggle (bool value);
    public event OnToggle HelpToggleCallback;
    
    public MessageBox messageInstance;

    private GameObject lastFocus;

    public bool tipsHidden {
        get {
            return Convert.ToBoolean(PlayerPrefs.GetInt(GamePlayerPrefKeys.Tips.ToString(), 0));
        }
    }

    public override void Awake () {
        SingletonUtil.RegisterSingleton<HelpModal>(this);
        base.Awake();
    }

    public void Open (string text) {
        // Focus is taken before base.Open so the object focused before the pop-up can be restored
        // on Close.
        lastFocus = gameManager.eventSystem.currentSelectedGameObject;
        base.Open();
        
        messageInstance.text = text;
        if(HelpToggleCallback != null) {
            HelpToggleCallback(true);
        }
    }

    public void HideTips () {
        // Stores 1 under the same key that MenuModal.tipsHidden writes.
        PlayerPrefs.SetInt(GamePlayerPrefKeys.Tips.ToString(), 1);
        Close();
    }

    public override void Close () {
        base.Close();
        gameManager.eventSystem.SetSelectedGameObject(lastFocus);
        if (HelpToggleCallback != null) {
            HelpToggleCallback(false);
        }
    }
}
