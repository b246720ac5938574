/*
 * Player creation screen. A name typed key by key, up to maxCharacters, is shown after the
 * selected template's class name with a blinking cursor. Next and Previous cycle through the
 * templates, updating the preview, the attack and special icons and the stored choice in
 * PlayerPrefs. Accept opens the game screen and creates the player, and Cancel returns to the
 * start screen.
 */
using UnityEngine;
using UnityEngine.UI; 

public class KeyboardScreen : GenericWindow {
	
	
	public Text inputField;
	public int maxCharacters = 7; 
	private string _name = string.Empty; 
	
	
	public string defaultName = "noname"; 
	
	private float delay; 
	
	private bool blink = false; 
	
	public string inputName {
		get {
			// The shown text is the class name, " - ", then the typed name.
			string className =  gameManager.playerTemplates[templateID].className; 
	
			return className + " - " + _name; 
		}
	}
	
	public int templateID=0; 
	
	public Animator playerPreview;
	
	public Text title; 
	public Image attackIcon; 
	public Image specialIcon; 
	
	public override void Open ()
	{
		base.Open (); 
		
		gameManager.state = State.PlayerSelect; 
		
		ShowHelp("PlayerSelectMessage"); 
		 
	}
	
	private float curserDelay = 0.5f; 
	
	void Update() {
		
		string fullText = inputName; 
		// The underscore cursor shows only while another character fits, and it is dropped every
		// other 0.5 s phase to blink.
		if(_name.Length < maxCharacters) { 
			fullText += "_"; 
			if(blink == true) {
				fullText =  fullText.Remove(fullText.Length-1); 
			}
		}

		inputField.text = fullText; 
			
			
			
			delay += Time.deltaTime; 
			
			if(delay > curserDelay) {
				
				delay = 0f; 
				
				blink = !blink; 
				
				
			} 
	}
	
	
	public void OnKeyPress(string key) {
		
		// Keys past maxCharacters are ignored, e.g. the 8th one with the default of 7.
		if(_name.Length < maxCharacters) {
			
			_name += key; 
		}
	}
	
	public void OnDelete() {
		if(_name.Length > 0) {
			_name = _name.Remove(_name.Length-1); 
		}
	}
	
	public void OnAccept() {
		
		screenManager.Open((int) Screens.Game); 
		
		// If empty name selected a default name
		
		if(_name.Length == 0) {
			// An empty name falls back to defaultName.
			_name = defaultName; 
		}
		
		// take information and give it to template manager
		gameManager.CreatePlayer(_name, templateID);
		
		
		
	}
	
	public void OnCancel() {
		
		// Go back to main menu
		
		screenManager.Open((int) Screens.Start); 
		
	}
	
	
	// Get and set templates
	public void Next() {
		
		int id = templateID; 	

			
		id++; 
		
		SelectTemplate(id); 
	}
	
	public void Previous() {
		int id = templateID; 	
		
			
		id--; 
		
			
		SelectTemplate(id); 
	}
	
	
	void SelectTemplate(int id) {
		
		int lastIndex =  gameManager.playerTemplates.Length-1; 
		// Wraps around: with 4 templates, 4 becomes 0 and -1 becomes 3.
		if(id > lastIndex) {
			id = 0; 
		} else if (id < 0) {
			id = lastIndex; 
		} 
		templateID = id;
		
		
		
		Actor actor = gameManager.playerTemplates[id]; 
		
		//Set preview and titles
		
		playerPreview.SetInteger("AnimState", actor.templateID);
		
		attackIcon.sprite = gameManager.battleActions[(int)actor.attack].icon; 
		specialIcon.sprite = gameManager.battleActions[(int)actor.special].icon; 	
		
		// Store player pref
		PlayerPrefs.SetInt(GamePlayerPrefKeys.SelectedPlayer.ToString(), id);
		
	}
	
}
