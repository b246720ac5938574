using UnityEngine;

/// <summary>
/// A window that shows and hides only its content, so its own object stays active and Update keeps
/// the timers running: Open(delay, duration) shows after delay seconds and closes after duration
/// seconds shown; Open() stays until Close.
/// </summary>
public class GenericPopUp : GenericWindow {

	public GameObject content;

	/// <summary>
	/// Seconds to stay shown; 0 stays until Close.
	/// </summary>
	public float duration;

	/// <summary>
	/// Seconds shown so far.
	/// </summary>
	protected float delay;

	float openDelay;

	/// <summary>
	/// Showing or waiting to show.
	/// </summary>
	public bool active { get; private set; }

	/// <summary>
	/// Waiting out the delay before showing.
	/// </summary>
	public bool opening { get; private set; }

	public bool paused { get; private set; }

	protected override void Display(bool value) {
		content.SetActive(value);
	}

	public override void Open() {
		base.Open();
		active = true;
		opening = false;
		delay = 0;
		duration = 0;
	}

	/// <summary>
	/// Hidden while the delay runs; shows through the virtual Open() and keeps this duration.
	/// </summary>
	public void Open(float delay, float duration) {
		this.duration = duration;
		if (delay > 0) {
			Display(false);
			openDelay = delay;
			this.delay = 0;
			active = true;
			opening = true;
		} else {
			Show();
		}
	}

	void Show() {
		float shownFor = duration;
		Open();
		duration = shownFor;
	}

	public override void Close() {
		base.Close();
		active = false;
		opening = false;
	}

	/// <summary>
	/// Timers are held while paused.
	/// </summary>
	public virtual void Pause(bool value) {
		paused = value;
	}

	protected virtual void Update() {
		if (!active || paused) {
			return;
		}
		if (opening) {
			openDelay -= Time.deltaTime;
			if (openDelay <= 0) {
				Show();
			}
			return;
		}
		delay += Time.deltaTime;
		if (duration > 0 && delay >= duration) {
			Close();
		}
	}
}
