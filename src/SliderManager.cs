using UnityEngine;
using UnityEngine.UI;

///<summary>
///A class to handle timed attacks.
/// </summary>
public class SliderManager : MonoBehaviour {
    public BattleIcon[] battleIcons;
    public Image sliderBackground;
    public Image arrow;

    bool _active = false, _paused = false;

    public Slider sliderInstance;
    /// <summary>
    /// Will our slider go forward? (left to right)
    /// </summary>
    bool forward = true;

    /// <summary>
    /// The current value of the slider (between 0 and 1)
    /// </summary>
    [Range(0,1)]
    public float currentValue = 0;
    /// <summary>
    /// The speed at which our slider will advance or decrease.
    /// </summary>
    public float speed {
        get {
            return _speed;
        }
        set {
            // Only the upper bound is clamped; a negative speed is kept and would run the slider
            // backwards.
            if(value > maxSpeed) {
                value = maxSpeed;
            }
            _speed = value;
        }
    }

    private float _speed  = 1f;
    public float maxSpeed = 3f;

    /// <summary>
    /// Turning the slider off also pauses it and resets its visuals; turning it on resumes movement
    /// and shows both icons.
    /// </summary>
    public bool active {
        get {
            return _active;
        }
        set {
            _active = value;
            paused = !value;
            ToggleIconDisplay(value, value);
            arrow.gameObject.SetActive(value);
            if (!active) {
                sliderBackground.fillAmount = 0;
                sliderInstance.value = 0;
            }
        }
    }

    public bool paused {
        get {
            return _paused;
        }

        set {
            _paused = value;
        }
    }

    /// <summary>
    /// Calculates the current value of our slider.
    /// Sets the current value if slider reaches its max (1) or lowest (0).
    /// </summary>
    private void Update () {
        if (paused) {
            return;
        }
        // The direction flips only after currentValue overshoots 0 or 1, so it can pass slightly
        // beyond the bounds for one frame before reversing.
        if (currentValue <= 0f) {
            forward = true;
        }
        else if (currentValue >= 1f) {
            forward = false;
        }

        if (forward) {
            currentValue += speed * Time.deltaTime;
        }
        else {
            currentValue -= speed * Time.deltaTime;
        }

        sliderInstance.value = currentValue;
    }

    public void ToggleIconDisplay(bool icon1, bool icon2) {
        battleIcons[0].gameObject.SetActive(icon1);
        battleIcons[1].gameObject.SetActive(icon2);
    }
}
