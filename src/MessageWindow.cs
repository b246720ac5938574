/*
 * A singleton popup for timed messages. Awake registers it, text set on it is upper-cased into the
 * MessageBox content, and Submit or a click finishes the text early once a quarter of the duration
 * has passed.
 */
using UnityEngine;
using UnityEngine.EventSystems; 

public class MessageWindow : GenericPopUp, IPointerClickHandler  {

	override public void Awake() { // awake is always called before any Start functions
		
		SingletonUtil.RegisterSingleton<MessageWindow>(this); 
		
		
		base.Awake (); 
		
	}
	
	public MessageBox messageInstance 
	{
		get {
			return content.GetComponent<MessageBox>(); 
		}
	}
	
	
	public string text {
		set {
			messageInstance.text = value.ToUpper(); 		
		}
	}
	
	public virtual void Open(string text, float delay,  float duration) {
		this.text = text; 
		
		base.Open (delay, duration); 
		
	}

	public override void Pause(bool value) {
		base.Pause (value);
		// Hands the paused flag on to the MessageBox.
		messageInstance.paused = paused; 
	}
	

	protected override void Update ()
	{
		base.Update ();

		if(messageInstance.gameObject.activeSelf == true && opening == false && Input.GetButtonDown("Submit")) {
			OnSpeedUp(); 
		}
	} 
	
	public void OnPointerClick(PointerEventData eventData)
	{
		
		OnSpeedUp(); 
	}

	protected void OnSpeedUp() {

		// Ignored early on: e.g. with duration 2, while delay is below 0.5.
		if(delay < duration/4f) {
		return;
		}

		if(messageInstance.finished == false) {
			messageInstance.FinishText(); 
			
		}
		
		
	}
	
}
