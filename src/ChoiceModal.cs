/*
 * Builds a list of toggle options from optionLabels inside a ToggleGroup and lets the player move
 * through them with the vertical axis and confirm with Submit. Assigning optionLabels destroys the
 * old toggles and builds new ones, and Close destroys them again. The selected index is not
 * stored: it is read back from whichever child toggle is on. Subscribers hear about a newly
 * turned-on toggle through OnChangeCallback, a confirmed choice through OnSelectCallback, and a
 * cancel through OnCancelCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ChoiceModal : GenericModalWindow {

    /// <summary>
    /// Receives the index of the option that was on when the choice was confirmed.
    /// </summary>
    public delegate void OnSelect (int selection);
    public delegate void OnCancel ();
    public delegate void OnChange (int id);
    public event OnSelect OnSelectCallback;
    public event OnCancel OnCancelCallback;
    public event OnChange OnChangeCallback;

    public ToggleGroup optionGroup;
    public GameObject togglePrefab;
    /// <summary>
    /// Backing array for optionLabels; ClearOptions sets it to null.
    /// </summary>
    protected string[] _optionLabels;
    public Text title;

    /// <summary>
    /// Seconds gathered since the vertical axis was last read; Update compares it with inputDelay.
    /// </summary>
    float delay = 0f;

    public string[] optionLabels {
        get {
            return _optionLabels;
        }
        // Order matters: ClearOptions nulls _optionLabels, so it must run before the new array is
        // assigned, and UpdateOptions needs that array to build from.
        set {
            ClearOptions();
            _optionLabels = value;
            UpdateOptions();            
            
        }
    }
    /// <summary>
    /// Name of the toggle last passed to onCheckBoxClick; a repeat call with the same name is
    /// ignored.
    /// </summary>
    string lastSelectedName = string.Empty;

    
    /// <summary>
    /// Creates one toggle per label as a child of optionGroup, so child index i matches label i,
    /// then turns on defaultSelection through the currentSelection setter.
    /// </summary>
    public void UpdateOptions(int defaultSelection = 0) {
        if(optionLabels != null) {
            lastSelectedName = string.Empty;
            for (int i = 0, s = optionLabels.Length; i < s; i++) {
                // Every new toggle starts off; only the currentSelection assignment below turns
                // one on.
                GameObject optionObj = GameObjectUtil.Instantiate(togglePrefab, Vector3.zero, true);
                optionObj.name = "Option" + i;
                optionObj.transform.SetParent(optionGroup.transform);
                // Resets the scale after reparenting so the toggle keeps its prefab size under the
                // group.
                optionObj.transform.localScale = Vector3.one;
                ToggleButton tog = optionObj.GetComponent<ToggleButton>();
                // The shown text is looked up with the label plus "OptionLabel", so label "Easy"
                // uses text key "EasyOptionLabel".
                tog.label.text = textManager.GetText(optionLabels[i] + "OptionLabel");
                tog.toggleGroup = optionGroup;
                tog.toggle.isOn = false;
                // A per-iteration local, so each listener closure keeps its own toggle and not the
                // last one built.
                var toggleBtn = tog.toggle;
                toggleBtn.onValueChanged.AddListener(delegate {
                    onCheckBoxClick(toggleBtn.name, toggleBtn.GetComponent<Toggle>().isOn);
                });
            }
        }

        currentSelection = defaultSelection;
    }
    
    /// <summary>
    /// Ignores repeat calls for the same toggle name; when the toggle turned on, raises
    /// OnChangeCallback with the index read from the toggles at that moment.
    /// </summary>
    public void onCheckBoxClick(string name, bool value) {
        if(name == lastSelectedName) {
            return;
        }

        lastSelectedName = name;

        if (value && OnChangeCallback != null) {
            OnChangeCallback(currentSelection);
        }
    }
    
    public override void Close () {
        ClearOptions();
        base.Close();
    }
    /// <summary>
    /// Removes each child toggle's listeners before destroying it, then forgets the labels.
    /// </summary>
    void ClearOptions() {
        int len = optionGroup.transform.childCount;
        var groupTransform = optionGroup.transform;
        for (int i = 0; i < len; i++) {
            var toggleObj = groupTransform.GetChild(i).gameObject;
            Toggle toggle = toggleObj.GetComponent<Toggle>();
            toggle.onValueChanged.RemoveAllListeners();
            GameObjectUtil.Destroy(toggleObj);
        }
        
        _optionLabels = null;
    }

    /// <summary>
    /// Returns the index of the first child toggle that is on, or 0 when none is on, so "first
    /// option" and "nothing selected" read the same.
    /// </summary>
    public int currentSelection {
        get {
            int len = optionGroup.transform.childCount;
            for (int i = 0; i < len; i++) {
                var toggle = optionGroup.transform.GetChild(i).GetComponent<Toggle>();

                if (toggle.isOn) {
                    return i;
                }
            }
            return 0;
        }

        // Turns off the active toggle, if there is one, and then turns on the child at value,
        // which must be a valid child index.
        set {            
            // Freshly built options are all off, so there may be no active toggle to turn off.
            var toggle = optionGroup.ActiveToggles().FirstOrDefault();
            if (toggle != null) {
                toggle.isOn = false;
            }
            toggle = optionGroup.gameObject.transform.GetChild(value).GetComponent<Toggle>();
            toggle.isOn = true;
        }
    }

    public void OnToggleChange () {
    }

    float inputDelay = 0.2f;
    /// <summary>
    /// Does nothing while the help popup is open; otherwise it steps the selection at most once per
    /// inputDelay.
    /// </summary>
    void Update () {
        if (screenManager.helpActive) {
            return;
        }
        int selection = currentSelection;
        delay += Time.deltaTime;
        
        // The timer resets once it passes 0.2 s even when there is no input, so a held axis moves
        // one step about every 0.2 s.
        if (delay > inputDelay) {
            if (Input.GetAxis("Vertical") < 0) {
                selection--;
            } else if (Input.GetAxis("Vertical") > 0) {
                selection++;
            }
            delay = 0;
        }

        // With 3 options at index 0, pressing down gives -1; SelectOption then wraps it to 2.
        if (selection != currentSelection ) {
            SelectOption(selection);
        }

        if (Input.GetButtonDown("Submit")) {
            OnSelection();
        }
    }

    /// <summary>
    /// Wraps the index into range and expects a non-empty optionLabels: 3 % 3 gives 0, while C#
    /// keeps the sign, so -1 % 3 is -1 and that case is mapped to len-1.
    /// </summary>
    protected void SelectOption (int id) {
        int len = optionLabels.Length;
        id %= len;
        if(id < 0) {
            id = len-1;
        }
        currentSelection = id;
    }

    /// <summary>
    /// Closes the window, then reports the selection to any subscriber.
    /// </summary>
    public void OnSelection () {
        Close();
        if (OnSelectCallback != null) {
            OnSelectCallback(currentSelection);
        }
    }

    /// <summary>
    /// Closes the window, then tells any subscriber the choice was cancelled.
    /// </summary>
    public void OnCanceled () {
        Close();
        if(OnCancelCallback != null) {
            OnCancelCallback();
        }
    }
}
