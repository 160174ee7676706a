/*
 * A horizontal scroll view that snaps to whole pages. OnDrag moves the content with the pointer,
 * held so its edges never come inside the view; OnEndDrag picks a target page from the position
 * and drag direction and stores its x in m_endDragPos. LateUpdate eases the content toward that
 * target whenever no drag is active, recomputes bounds, and on any change pushes the normalized
 * position to the PagedScrollbar and onValueChanged. Setting childrenCount also rebuilds the
 * scrollbar's blobs, and scrollTo jumps straight to a position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Scroll Rect", 33)]
	[ExecuteInEditMode]
	[SelectionBase]
	[RequireComponent(typeof(RectTransform))]
	public class PagedScroll : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, ICanvasElement
	{
		/// <summary>
		/// A concrete subclass of the generic UnityEvent, so the event can be serialized and shown
		/// in the inspector.
		/// </summary>
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> {}
		/// <summary>
		/// Number of pages; OnEndDrag divides the content width by it to get one page's width, and
		/// zero turns snapping off.
		/// </summary>
		private int m_childrenCount;
		[SerializeField]
		private RectTransform m_Content;
		/// <summary>
		/// Used as SmoothDamp's smooth time in seconds, so smaller values settle on a page faster.
		/// </summary>
		[SerializeField]
		private float m_DecelerationRate = 0.135f;

		[SerializeField]
		private PagedScrollbar m_HorizontalScrollbar;

		[SerializeField]
		private int m_DragThreshold = 15;
		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		// The offset from handle position to mouse down position
		private Vector2 m_PointerStartLocalCursor = Vector2.zero;
		/// <summary>
		/// Content position when the drag began; OnDrag adds the pointer movement to it, and
		/// OnEndDrag compares against it to find the drag direction.
		/// </summary>
		private Vector2 m_ContentStartPosition = Vector2.zero;

		private RectTransform m_ViewRect;
		private Bounds m_ContentBounds;
		private Bounds m_ViewBounds;

		private Vector2 m_Velocity;
		private Vector2 m_PrevPosition = Vector2.zero;
		private Bounds m_PrevContentBounds;
		private Bounds m_PrevViewBounds;

		private bool m_Dragging;
		private readonly Vector3[] m_Corners = new Vector3[4];
		/// <summary>
		/// Target x the content eases toward when not dragging; pages sit at 0, -childSize, -2 *
		/// childSize and so on.
		/// </summary>
		private float m_endDragPos;

		protected PagedScroll()
		{
		}

		public int childrenCount
		{
			get { return m_childrenCount; }
			set { 
				// The scrollbar rebuilds its blobs first, one per page.
				if (m_HorizontalScrollbar)
					m_HorizontalScrollbar.numberOfSteps=value;
				m_childrenCount = value; }
		}

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }

		public int dragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

		public PagedScrollbar horizontalScrollbar
		{
			get
			{
				return m_HorizontalScrollbar;
			}
			set
			{
				m_HorizontalScrollbar = value;
			}
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// The current velocity of the content.
		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		///  Rebuilds the scroll rect data after initialization.

		public virtual void Rebuild(CanvasUpdate executing)
		{
			// Bounds are only read once layout has finished, so the other rebuild phases are
			// ignored.
			if (executing != CanvasUpdate.PostLayout)
				return;
			UpdateBounds();
			UpdateScrollbars(Vector2.zero);
			UpdatePrevData();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_ViewRect = transform as RectTransform;

			// Layout is forced up to date before the rebuild is queued, so Rebuild measures
			// current sizes.
			Canvas.ForceUpdateCanvases();
			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
		}

		public override bool IsActive()
		{
			return base.IsActive() && m_Content != null;
		}

		// Ensure that the scroll content doesn't get caught in an old velocity on enable.
		// This causes the content to viggle indefinitely in certain instances.
		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			m_PointerStartLocalCursor=Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ViewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
			UpdateBounds();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			m_Dragging = false;
			Vector2 pos = m_Content.anchoredPosition;
			if (childrenCount>0)
			{
				// Width of one page, e.g. 1500 wide content with 5 children gives 300.
				float childSize = m_ContentBounds.size.x/((float)childrenCount);
				float newPage = (float)System.Math.Round(pos.x/childSize);
				float dragDist = (m_ContentStartPosition-m_Content.anchoredPosition).x/childSize;
				// A drag beyond 5% of a page moves one page in the drag's direction; smaller drags
				// round to the nearest page. From page 2 at -600, dragging to -700 gives 0.33,
				// truncate(-2.33) - 1 = -3, target -900; dragging to -500 gives -0.33,
				// truncate(-1.67) = -1, target -300.
				if (dragDist>0.05)
				{
					newPage = (float)System.Math.Truncate(pos.x/childSize)-1;
				}
				if (dragDist<-0.05)
				{
					newPage = (float)System.Math.Truncate(pos.x/childSize);
				}
				
				// With 5 pages, dragging past the last page at -1200 to -1300 gives page -5, which
				// is pulled back to -4, so the content stays on the last page.
				if (Math.Abs(newPage)>=childrenCount)
					newPage = -(childrenCount-1);
				m_endDragPos = newPage * childSize;
			}
		}
		public void scrollTo(float pos,float max)
		{
			// The target is set too, so LateUpdate does not ease the content back to an older
			// page.
			m_endDragPos = -pos;
			m_Content.anchoredPosition = new Vector2(m_endDragPos,m_Content.anchoredPosition.y);
			UpdateBounds();
			// Storing the new state as the previous one means LateUpdate sees no change and leaves
			// the scrollbar value set below.
			UpdatePrevData();
			if (m_HorizontalScrollbar)
				m_HorizontalScrollbar.value = (max <= 0.01) ? 0: (float)pos/max;
		}
		
		public void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;
			
			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ViewRect, eventData.position, eventData.pressEventCamera, out localCursor))
				return;
			UpdateBounds();
			
			// Measured from the drag's start, so the content position is absolute and errors do
			// not build up across events.
			var pointerDelta = localCursor - m_PointerStartLocalCursor;
			Vector2 position = m_ContentStartPosition + pointerDelta;
			
			// Offset to get content into place in the view.
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			// The offset pulls the content back so neither edge comes inside the view, with no
			// elastic overshoot.
			position += offset;
			// Only horizontal movement is allowed.
			position.y = m_Content.anchoredPosition.y;
			m_Content.anchoredPosition = position;
		}

		protected virtual void LateUpdate()
		{
			if (!m_Content)
				return;

			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!m_Dragging)
			{
				// m_Velocity.x carries the speed between frames, so the content slows as it nears
				// the target.
				float ss = Mathf.SmoothDamp(m_Content.anchoredPosition.x,m_endDragPos,ref m_Velocity.x,m_DecelerationRate);
				m_Content.anchoredPosition=new Vector2(ss,m_Content.anchoredPosition.y);
			}

			UpdateBounds();
			
			// Scrollbar and listeners are only updated when the view, content bounds or position
			// changed since the last update.
			if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
			{
				UpdateScrollbars(offset);
				m_OnValueChanged.Invoke(normalizedPosition);
				UpdatePrevData();
			}
		}

		private void UpdatePrevData()
		{
			if (m_Content == null)
				m_PrevPosition = Vector2.zero;
			else
				m_PrevPosition = m_Content.anchoredPosition;
			m_PrevViewBounds = m_ViewBounds;
			m_PrevContentBounds = m_ContentBounds;
		}

		private void UpdateScrollbars(Vector2 offset)
		{
			if (m_HorizontalScrollbar)
			{
				// e.g. a 300 wide view over 1500 wide content gives 0.2.
				m_HorizontalScrollbar.size = Mathf.Clamp01((m_ViewBounds.size.x - Mathf.Abs(offset.x)) / m_ContentBounds.size.x);
				m_HorizontalScrollbar.value = horizontalNormalizedPosition;
			}
		}

		public Vector2 normalizedPosition
		{
			get
			{
				return new Vector2(horizontalNormalizedPosition, 0f);
			}
			set
			{
				SetHorizontalNormalizedPosition(value.x);
			}
		}

		public float horizontalNormalizedPosition
		{
			get
			{
				if (m_ContentBounds.size.x <= m_ViewBounds.size.x)
				{
					// Content no wider than the view reports 1 when its left edge is more than 0.1
					// from the view's left edge, otherwise 0.
					float result = (Mathf.Abs(m_ViewBounds.min.x - m_ContentBounds.min.x) > 0.1 ? 1f : 0f);
					return result;
				}
				// e.g. view min 0, content min -600, widths 300 and 1500: 600 / 1200 = 0.5.
				float result2 = Mathf.Clamp01((m_ViewBounds.min.x - m_ContentBounds.min.x) / (m_ContentBounds.size.x - m_ViewBounds.size.x));
				return result2;
			}
			set
			{
				SetHorizontalNormalizedPosition(value);
			}
		}

		private void SetHorizontalNormalizedPosition(float value)
		{
			UpdateBounds();
			// Inverse of the getter: works out where the content's left edge belongs for this
			// value and shifts anchoredPosition by the difference, ignoring shifts of 0.01 or
			// less.
			float delta = m_ViewBounds.min.x - value * (m_ContentBounds.size.x - m_ViewBounds.size.x);
			Vector2 vector = m_Content.anchoredPosition;
			vector.x += delta - m_ContentBounds.min.x;
			if (Mathf.Abs(m_Content.anchoredPosition.x - vector.x) > 0.01f)
			{
				m_Content.anchoredPosition = vector;
				m_Velocity.x = 0f;
			}
		}

		private void UpdateBounds()
		{
			// Both bounds are in the view's local space, so they can be compared directly.
			m_ViewBounds = new Bounds(m_ViewRect.rect.center, m_ViewRect.rect.size);
			m_ContentBounds = GetBounds();
			
			if (m_Content == null)
				return;
			
			// Make sure content bounds are at least as large as view by adding padding if not.
			// One might think at first that if the content is smaller than the view, scrolling should be allowed.
			// However, that's not how scroll views normally work.
			// Scrolling is *only* possible when content is *larger* than view.
			// We use the pivot of the content rect to decide in which directions the content bounds should be expanded.
			// E.g. if pivot is at top, bounds are expanded downwards.
			// This also works nicely when ContentSizeFitter is used on the content.
			Vector3 contentSize = m_ContentBounds.size;
			Vector3 contentPos = m_ContentBounds.center;
			Vector3 excess = m_ViewBounds.size - contentSize;
			if (excess.x > 0)
			{
				// Narrow content is padded to the view width on the side set by its pivot: view
				// 300, content 200, pivot 0 gives excess 100, the center moves right by 50, so the
				// box grows to the right from the content's left edge.
				contentPos.x -= excess.x * (m_Content.pivot.x - 0.5f);
				contentSize.x = m_ViewBounds.size.x;
			}
			
			m_ContentBounds.size = contentSize;
			m_ContentBounds.center = contentPos;
		}

		private Bounds GetBounds()
		{
			if (m_Content == null)
				return new Bounds();
			
			// Extreme start values make the first corner set both min and max.
			var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			Matrix4x4 viewWorldToLocalMatrix = m_ViewRect.worldToLocalMatrix;
			m_Content.GetWorldCorners(m_Corners);

			for(int j = 0; j < 4; j++) 
			{
				// Corners go into view local space, so rotated or scaled content still gets an
				// axis-aligned box.
				var v = viewWorldToLocalMatrix.MultiplyPoint3x4(m_Corners[j]);
				vMin = Vector3.Min(v, vMin);
				vMax = Vector3.Max(v, vMax);
			}

			var bounds = new Bounds(vMin, Vector3.zero);
			bounds.Encapsulate(vMax);
			return bounds;
		}

		private Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			
			Vector2 min = m_ContentBounds.min;
			Vector2 max = m_ContentBounds.max;

			// min/max offset extracted to check if approximately 0 and based on that set horizontal/vertical fit
			min.x += delta.x;
			max.x += delta.x;
			// Gap left inside the view once the content is moved by delta: a content left edge at
			// 40 with the view's at 0 gives -40.
			float minOffset = min.x > m_ViewBounds.min.x ? m_ViewBounds.min.x - min.x : 0;
			float maxOffset = max.x < m_ViewBounds.max.x ? m_ViewBounds.max.x - max.x : 0;
			
			// When both edges leave a gap, the left edge's correction is the one used.
			if (minOffset < 0)
			{
				offset.x = minOffset;
			}
			else if (maxOffset > 0)
			{
				offset.x = maxOffset;
			}
			
			return offset;
		}

		/// <summary>
		/// Needed by ICanvasElement; nothing has to happen here.
		/// </summary>
		public void LayoutComplete()
		{}

		public void GraphicUpdateComplete()
		{}
	}
}
