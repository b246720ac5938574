/*
 * Registers the pop-up that owns a slider as a singleton, so other code can reach its slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarWindow : GenericPopUp {
    public Slider slider;

    public override void Awake () {
        SingletonUtil.RegisterSingleton<ProgressBarWindow>(this);
        base.Awake();
    }
}
