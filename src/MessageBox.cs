using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types its text into the Text on the same object, one letter every letterDelay seconds.
/// </summary>
public class MessageBox : MonoBehaviour {

	const float letterDelay = 0.03f;

	/// <summary>
	/// Typing is held while paused.
	/// </summary>
	public bool paused;

	string _text = string.Empty;
	int shown;
	float time;

	Text label {
		get { return GetComponent<Text>(); }
	}

	/// <summary>
	/// Setting clears the Text and starts typing the new text; getting gives the full text.
	/// </summary>
	public string text {
		get { return _text; }
		set {
			_text = value;
			shown = 0;
			time = 0;
			label.text = string.Empty;
		}
	}

	public bool finished {
		get { return shown >= _text.Length; }
	}

	public void FinishText() {
		shown = _text.Length;
		label.text = _text;
	}

	public void FinishText(string value) {
		text = value;
		FinishText();
	}

	void Update() {
		if (paused || finished) {
			return;
		}
		time += Time.deltaTime;
		while (time >= letterDelay && !finished) {
			time -= letterDelay;
			shown++;
		}
		label.text = _text.Substring(0, shown);
	}
}
