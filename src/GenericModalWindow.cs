/*
 * Base for modal windows: on open it records the modal that was current and the focused UI object,
 * then registers with ModalManager. On close it deregisters and gives focus back to the object
 * that had it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GenericModalWindow : GenericWindow {    
    protected GameObject lastSelected;
    protected GenericModalWindow lastModal;
    public override void Open () {
        lastModal = null;
        // Read before OpenModal, which closes any current modal.
        if (modalManager.visible) {
            lastModal = modalManager.currentModal;
        }
        lastSelected = eventSystem.currentSelectedGameObject;
        modalManager.OpenModal(this);
        base.Open();
    }

    public override void Close () {        
        modalManager.CloseModal(this);
        eventSystem.SetSelectedGameObject(lastSelected);
        base.Close();
    }
}
