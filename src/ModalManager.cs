/*
 * Keeps track of the single current modal and the screen mask behind it. Opening a modal closes
 * any current one, shows the mask and raises ModalToggleCallback(true). Closing raises it with
 * false, hides the mask and clears currentModal. ScreenManager listens for the false case to give
 * focus back to the active screen.
 */
using UnityEngine;

public class ModalManager  : MonoBehaviour {
    public GenericModalWindow[] modals;
    public ScreenMask screenMask;
    public GenericModalWindow currentModal;
    public delegate void OnToggleModal (bool value);
    public event OnToggleModal ModalToggleCallback;

    public virtual bool visible {
        get {
            return (currentModal != null);
        }
    }

    protected virtual void Awake () {
        SingletonUtil.RegisterSingleton<ModalManager>(this);
    }
    
    /// <summary>
    /// Registers the window from the modals array as current, then calls its Open.
    /// </summary>
    public virtual GenericModalWindow OpenModal (int id) {
        GenericModalWindow modal = OpenModal(modals[id]);
        modal.Open();

        return modal;
    }

    public virtual GenericModalWindow OpenModal (GenericModalWindow target) {        
        if (visible) {
            // The modal's Close calls back into CloseModal, which hides the mask and raises the
            // false callback before the new modal is set.
            currentModal.Close();
            currentModal = null;
        }

		// No modal is current after the block above, so the mask is shown on every open.
		if (!visible) {
			ShowScreenMask(true);
		}

        currentModal = target;
        
        if (ModalToggleCallback != null) {
            ModalToggleCallback(true);
        }
        return target;
    }

    public virtual void CloseModal (int id) {
        var window = modals[id];
        window.Close();
    }

    /// <summary>
    /// Raises the false callback before clearing currentModal, so listeners run while the closing
    /// modal is still current.
    /// </summary>
    public virtual void CloseModal (GenericModalWindow target) {
        TriggerCallback();
        ResetModal(target);
    }

    protected virtual void ResetModal(GenericModalWindow target) {
        ShowScreenMask(false);

        currentModal = null;
    }
    public virtual void TriggerCallback() {
        if (ModalToggleCallback != null) {
            ModalToggleCallback(false);
        }
    }
    public virtual void CloseCurrentModal(bool hideMask = true) {
        if (currentModal != null) {
            currentModal.Close();
        }
    }
    public virtual void ShowScreenMask(bool value) {
        // screenMask may be null until ScreenMask.Start assigns itself.
        if (screenMask != null) {
            screenMask.Display(value);
        }
    }
}
