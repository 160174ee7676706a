// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the
// components the game reads and writes, button events, drag events, and the canvas registry that
// rebuilds registered elements once, in the frame after they register. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) => calls += call;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public InputButton button;
		public Vector2 position;
		public Camera pressEventCamera;
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Text : UIBehaviour
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : UIBehaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor;
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f) };
	}

	public class Button : UIBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public ColorBlock colors = ColorBlock.defaultColorBlock;
	}

	public class RectOffset
	{
		public int left;
	}

	/// <summary>Keeps the grid's settings; children are not placed, since nothing is drawn.</summary>
	public class GridLayoutGroup : UIBehaviour
	{
		public int constraintCount;
		public RectOffset padding = new RectOffset();
		public Vector2 spacing, cellSize;
	}

	public static class LayoutRebuilder
	{
		/// <summary>Nothing is placed by layout here, so there is nothing to redo.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		void LayoutComplete();
		void GraphicUpdateComplete();
	}

	public static class CanvasUpdateRegistry
	{
		static readonly List<ICanvasElement> queue = new List<ICanvasElement>();
		static bool rebuilding;

		public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
		{
			if (!queue.Contains(element))
				queue.Add(element);
		}

		public static bool IsRebuildingLayout() => rebuilding;

		internal static void rebuild()
		{
			ICanvasElement[] elements = queue.ToArray();
			queue.Clear();
			rebuilding = true;
			foreach (ICanvasElement e in elements)
				if (!(e is Object o) || o)
				{
					// Each queued element gets one Rebuild call, for PostLayout only, and then
					// LayoutComplete. Unity's registry calls Rebuild once for each layout stage in
					// turn, and GraphicUpdateComplete is never called here.
					e.Rebuild(CanvasUpdate.PostLayout);
					e.LayoutComplete();
				}
			rebuilding = false;
		}
	}
}
