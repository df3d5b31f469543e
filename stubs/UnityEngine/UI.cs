// Stand-in for Unity's UI: UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems (plain C#, no engine).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;

		/// <summary>The last enabled EventSystem on an active object.</summary>
		public static EventSystem current
		{
			get
			{
				EventSystem last = null;
				foreach (Component c in EngineHost.components)
					if (c is EventSystem && !c.destroyed && ((EventSystem)c).isActiveAndEnabled) last = (EventSystem)c;
				return last;
			}
		}

		/// <summary>
		/// The active UI objects (a RectTransform with an enabled Graphic) whose rectangle holds the point,
		/// the topmost (last in hierarchy order) first.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (GameObject go in EngineHost.HierarchyOrder())
			{
				RectTransform rt = go.transform as RectTransform;
				UI.Graphic g = go.GetComponent<UI.Graphic>();
				// Any enabled Graphic is hit here, while Unity also skips a Graphic whose
				// raycastTarget is off and sorts hits by canvas and depth, not by hierarchy order
				// alone.
				if (rt != null && g != null && g.enabled && go.activeInHierarchy && rt.Holds(eventData.position))
					raycastResults.Insert(0, new RaycastResult { gameObject = go });
			}
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = string.Empty;
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor alignment { get; set; }
	}

	public class Image : Graphic { }

	public class Selectable : UIBehaviour { }

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// This fires on any click, while Unity's Button also needs the left mouse button and
			// interactable set to true.
			if (isActiveAndEnabled) onClick.Invoke();
		}
	}
}
