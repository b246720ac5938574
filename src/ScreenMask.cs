/*
 * Overlay shown behind modals: it registers itself with ModalManager in Start and begins hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenMask : MonoBehaviour {

    protected virtual ModalManager modalManager {
        get {
            return SingletonUtil.GetSingleton<ModalManager>();
        }
    }

	protected virtual void Start () {
        modalManager.screenMask = this;
        Display(false);
	}

    public virtual void Display (bool value) {
        gameObject.SetActive(value);
    }
}
