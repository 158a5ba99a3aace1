// Stand-in for the Unity engine's UI, event, event-system and scene-management modules (UnityEngine.UI, .Events, .EventSystems, .SceneManagement, .Networking).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A listener bound in the scene file: a method of a target object, called with a fixed argument, or with the event's own argument when none is given.</summary>
	public sealed class PersistentCall
	{
		public Object target;
		public string methodName;
		public bool hasArg;
		public object arg;
	}

	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<PersistentCall> persistent = new List<PersistentCall>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

		/// <summary>Removes the listeners added by code (the scene's bindings stay, as in Unity).</summary>
		public void RemoveAllListeners() => runtime.Clear();

		protected void InvokeAll(object[] eventArgs)
		{
			foreach (PersistentCall call in persistent.ToArray())
				Host.CallPersistent(call, eventArgs);
			foreach (Delegate d in runtime.ToArray())
				d.DynamicInvoke(eventArgs);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => runtime.Add(call);
		public void Invoke() => InvokeAll(new object[0]);
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => runtime.Add(call);
		public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		/// <summary>The alpha the renderer fades to (nothing is drawn, so the fade is immediate).</summary>
		[NonSerialized] public float canvasAlpha = 1f;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasAlpha = alpha;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>What a tap does: onClick, only while the button is active, enabled and interactable.</summary>
		public bool Press()
		{
			if (!isActiveAndEnabled || !interactable)
				return false;
			onClick.Invoke();
			return true;
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		/// <summary>The Text showing the value; the child named "Text" when the file sets none.</summary>
		public Text textComponent;
		public Graphic placeholder;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		string current = "";

		/// <summary>Setting a new value shows it in the text component (the "Text" child when none is set), hides the placeholder (the "Placeholder" child when none is set) unless empty, and fires onValueChanged.</summary>
		public string text
		{
			get => current;
			set
			{
				value ??= "";
				if (current == value)
					return;
				current = value;
				Text shown = textComponent != null ? textComponent : transform.Find("Text")?.GetComponent<Text>();
				if (shown != null)
					shown.text = value;
				Graphic hint = placeholder != null ? placeholder : transform.Find("Placeholder")?.GetComponent<Graphic>();
				if (hint != null)
					hint.enabled = value == "";
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }
		public DropdownEvent onValueChanged = new DropdownEvent();
		int current;

		/// <summary>Setting a new value fires onValueChanged.</summary>
		public int value
		{
			get => current;
			set { if (current != value) { current = value; onValueChanged.Invoke(value); } }
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}

	public class Outline : Shadow { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads Assets/Scenes/&lt;name&gt;.json after the current frame.</summary>
		public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
		public static Scene GetActiveScene() => new Scene { name = Host.SceneName };
	}
}

namespace UnityEngine.Networking
{
	// Imported by src (ActionCardsLogicLib.RentTrayAndDispatch.cs); nothing of it is used.
	internal static class NamespaceMarker { }
}
