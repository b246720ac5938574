/*
 * Open closes any current modal and the message and stats windows, then opens the chosen screen
 * and closes all the others. When ModalManager reports a modal closed, the active screen gets
 * focus again. The message, help, modal and stats objects are looked up through SingletonUtil each
 * time they are used.
 */
using UnityEngine;

/// <summary>
/// Shows exactly one screen at a time out of screens, indexed by Screens values.
/// </summary>
public class ScreenManager : MonoBehaviour {
    public GenericWindow[] screens;
    /// <summary>
    /// Index into screens of the screen last passed to Open.
    /// </summary>
    public int currentWindowID;

    public MessageWindow messageWindow {
        get {
            return SingletonUtil.GetSingleton<MessageWindow>();
        }
    }

    public HelpModal helpPopup {
        get {
            return SingletonUtil.GetSingleton<HelpModal>();
        }
    }

    public ModalManager modalManager {
        get {
            return SingletonUtil.GetSingleton<ModalManager>();
        }
    }

    public bool messageActive {
        get {
            return messageWindow.active;
        }
    }
    public bool helpActive {
        get {
            return helpPopup.active;
        }
    }

    public StatsWindow statsWindow {
        get {
            return SingletonUtil.GetSingleton<StatsWindow>();
        }
    }

    void Awake() {
        SingletonUtil.RegisterSingleton<ScreenManager>(this);
    }

    void Start () {
        // Subscribes in Start because ModalManager registers itself in its Awake.
        modalManager.ModalToggleCallback += OnModalToggle;
    }

    public GenericWindow activeScreen {
        get {
            return screens[currentWindowID];
        }
    }

    void OnModalToggle (bool value) {
        // Only a close (false) hands focus back; opening a modal does nothing here.
        if (!value) {
            OnFocus();
        }
    }

    public GenericWindow Open(int value) {
        modalManager.CloseCurrentModal(true);
        messageWindow.Close();
        statsWindow.Close();
        currentWindowID = value;
        ToggleVisability(value);

        return screens[value];
    }

    public GenericWindow GetWindow(int value) {
        return screens[value];
    }
    public void ShowMessage(string text, float delay, float duration) {
        messageWindow.Open(text, delay, duration);
    }

    /// <summary>
    /// Every screen gets either Open or Close, so Close also runs on screens that are already
    /// hidden.
    /// </summary>
    void ToggleVisability(int value) {
        int len = screens.Length;
        for (int i = 0; i < len; i++) {
            GenericWindow window = screens[i];
            if (i == value) {
                window.Open();
            }
            else {
                window.Close();
            }
        }
    }

    public void OnFocus() {
        activeScreen.OnFocus();
    }
}
