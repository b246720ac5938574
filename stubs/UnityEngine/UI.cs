// Stand-in for the Unity engine (which does not run here): the UI components, events and the event
// system the scripts use. Nothing is drawn; the host reads the texts and clicks by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	/// <summary>Holds the selection; Submit presses the selected, active button or toggle.</summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		GameObject selected;

		public GameObject currentSelectedGameObject { get { return selected; } }
		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

		void Awake() { current = this; }

		void Update()
		{
			if (Input.GetButtonDown("Submit") && selected != null && selected.activeInHierarchy) {
				var selectable = selected.GetComponent<UI.Selectable>();
				if (selectable != null && selectable.interactable) selectable.Press();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;

		/// <summary>What a click or Submit on it does.</summary>
		internal virtual void Press() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		internal override void Press() { onClick.Invoke(); }
	}

	/// <summary>In a group that does not allow switch-off, turning one on turns the others off and the
	/// last one on cannot be turned off, as long as the toggle is active.</summary>
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;
		ToggleGroup m_Group;

		public ToggleGroup group {
			get { return m_Group; }
			set {
				m_Group?.toggles.Remove(this);
				m_Group = value;
				value?.toggles.Add(this);
				if (m_IsOn) value?.NotifyToggleOn(this);
			}
		}

		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn == value) return;
				if (m_Group != null && gameObject.activeInHierarchy && !m_Group.allowSwitchOff && !value && !m_Group.AnyTogglesOn(this)) {
					return;
				}
				m_IsOn = value;
				if (value) m_Group?.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		internal override void Press() { isOn = !isOn; }
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		IEnumerable<Toggle> Live { get { return toggles.Where(t => t != null && t.gameObject.activeInHierarchy); } }

		public IEnumerable<Toggle> ActiveToggles() { return Live.Where(t => t.isOn).ToList(); }
		public bool AnyTogglesOn() { return Live.Any(t => t.isOn); }
		internal bool AnyTogglesOn(Toggle except) { return Live.Any(t => t != except && t.isOn); }

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in Live.Where(t => t != toggle).ToList()) other.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		public float value;
	}
}
