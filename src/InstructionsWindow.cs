/*
 * A modal that pages through a list of windows one at a time: Open starts at the first, Next and
 * Back step through them, and Back on the first page closes the modal. On closing, the modal that
 * was open before, if any, opens again.
 */
using UnityEngine;
using UnityEngine.UI; 

public class InstructionsWindow : GenericModalWindow {
	
	public Button backButton; 
	public Button nextButton; 
	
	public GenericWindow[] windows; 
	
	public int currentWindowID = 0; 
	
	private GenericWindow activeWindow; 
	public override void Open () {
		
		DisplayWindow(0); 
		
		base.Open (); 
	}
	
	public override void Close ()
	{
		
		base.Close ();
		
		if(lastModal != null) {
			lastModal.Open(); 
		}
	}
	
	void DisplayWindow(int id) {
		
		if(activeWindow != null) {
			activeWindow.Close(); 
		}
		
		
		currentWindowID = id; 
		
		activeWindow = windows[currentWindowID]; 
		
		activeWindow.Open(); 
		
		// E.g. with 3 windows, page 2 is the last one and hides Next.
		if(currentWindowID >= windows.Length-1) {
			
			currentWindowID = windows.Length-1; 
			
			nextButton.gameObject.SetActive(false); 
			
		} else {
			nextButton.gameObject.SetActive(true); 
		} 
		
		
		
	}
	
	public void Next() {
		
		currentWindowID++; 
		
		DisplayWindow(currentWindowID);
		
	}
	
	public void Back() {
		
		if(currentWindowID == 0) {
			
			Close(); 
			
		} else {
			currentWindowID--; 
			
			DisplayWindow(currentWindowID);
			
			
		}
		
	}
	
	
	
	
	
	
}
