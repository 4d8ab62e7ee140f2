// Plain stand-in of Unity's UI and event system: graphics carry a screen rect of the stand-in's own for
// hit tests; buttons invoke their listeners; raycasters find the active graphics under a point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		/// <summary>Where it lies on the screen, in pixels (the stand-in's own, for hit tests).</summary>
		public Rect rect;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			List<Events.UnityAction> listeners = new List<Events.UnityAction>();
			public void AddListener(Events.UnityAction call) { listeners.Add(call); }
			public void Invoke() { foreach (Events.UnityAction call in listeners.ToArray()) call(); }
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class GraphicRaycaster : Behaviour
	{
		/// <summary>The active graphics under this canvas whose rect holds the position.</summary>
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			foreach (Graphic g in Host.under<Graphic>(gameObject))
				if (g.enabled && g.raycastTarget && g.gameObject.activeInHierarchy && g.rect.Contains(eventData.position))
					resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;

		void Awake() { current = this; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			foreach (GameObject go in Host.all())
			{
				UI.GraphicRaycaster r = go.GetComponent<UI.GraphicRaycaster>();
				if (r != null && r.enabled && go.activeInHierarchy) r.Raycast(eventData, raycastResults);
			}
		}

		/// <summary>Whether that pointer's position is over a UI graphic.</summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			List<RaycastResult> results = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.GetTouch(pointerId).position }, results);
			return results.Count > 0;
		}
	}

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
