/*
 * Base for the windows and screens. Its properties fetch shared managers from SingletonUtil on
 * each read, and a simple life cycle hides the object in Awake, shows it and sets input focus in
 * Open, and hides it in Close. Subclasses override these and call the base. ShowHelp opens the
 * help modal with text from the text manager, unless a nonzero Tips value is stored in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericWindow : MonoBehaviour {

	public GameObject firstSelected;

	protected GameManager gameManager {
		get { return  SingletonUtil.GetSingleton<GameManager>(); }
	}
	
	protected SoundManager soundManager {
		get { return SingletonUtil.GetSingleton<SoundManager>();}
	}
	
	protected BackgroundSoundManager backgroundSound {
		get { return SingletonUtil.GetSingleton<BackgroundSoundManager>(); }
	}

	protected EventSystem eventSystem {
		get {
			// Taken from the game manager rather than from a singleton.
			return gameManager.eventSystem; 
		}
	}

	protected  TextManager textManager {
		get {
			return SingletonUtil.GetSingleton<TextManager>(); 
		}
	}

	protected Scenario scenario {
		get {
			
			// Null until a scenario is active; GameScreen.Open checks this to choose between the
			// picker and direct play.
			return gameManager.activeScenario;
		}
	}


	protected MessageWindow messageWindow { 
		get {
			return SingletonUtil.GetSingleton<MessageWindow>();
		}
	}
	 

	
	
	// Shortcut to singletons
	protected  ModalManager modalManager  {
		get {
			return SingletonUtil.GetSingleton<ModalManager>();
		}
	}
	
	public StatsWindow statsWindow {
		get {
			return SingletonUtil.GetSingleton<StatsWindow>();
		}
	}

	public WoDStatsManager statsManager {
		get {
			return SingletonUtil.GetSingleton<WoDStatsManager>();
		}
	}
	
	public ScoreManager scoreManager {
		get {
			return SingletonUtil.GetSingleton<ScoreManager>(); 
		}
	}
	
	public ScreenManager screenManager {
		get {
			return SingletonUtil.GetSingleton<ScreenManager>(); 
		}
	}
	
	public PlatformDetectionUtil platformUtil {
		get {
			return SingletonUtil.GetSingleton<PlatformDetectionUtil>(); 
		}
	}

	public HelpModal helpModal {
		get {
			return SingletonUtil.GetSingleton<HelpModal>(); 
		} 
	}





	public virtual void Awake () { // awake is always called before any Start functions
		
		
		
		// Windows start hidden; subclasses call this base to keep that.
		Display (false); 
	}

	protected virtual void Display(bool value) { // sets display on the window by toggling the active state 
		gameObject.SetActive (value); 
	}

	public virtual void Open() {
		
		Display (true);
		
		OnFocus (); 
		
	}

	
	public void OnFocus() {
		// Focus is only set for non-touch input. Clearing first matters because the event system
		// ignores a request to select the object that is already selected, so its selected state
		// would not be applied again.
		if(firstSelected != null && platformUtil.GetPlatformDefinition().hasTouch == false) {
			eventSystem.SetSelectedGameObject(null);
			eventSystem.SetSelectedGameObject(firstSelected);
		}
	}

	public virtual void Close() { // removes display on the window
		Display (false); 
		
	}
	
	public virtual void ShowHelp(string textRef, float delay = 0, float durration = 3, Dictionary<string, string> tokens = null) {
		// The Tips key defaults to 0, so help shows until a nonzero value is stored; the tokens
		// fill placeholders in the looked-up text.
		if(Convert.ToBoolean(PlayerPrefs.GetInt(GamePlayerPrefKeys.Tips.ToString(), 0)) == true) {
			return; 
		}
		
		helpModal.Open(textManager.GetText(textRef, tokens)); 
		
	}
	
}
