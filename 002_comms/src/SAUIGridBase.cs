/*
 * Base for NGUI scrolling grids. On start it builds, once, a child UIPanel holding a UIScrollView,
 * plus an optional center-on-child component and drag collider. It then anchors and clips that
 * panel to this widget and sets the scroll direction from the flags. Subclasses lay out children
 * under the scroll view with GetBounds and PlaceElement. They record BeginningPosition and
 * EndPosition so the scroll helpers can move the view to either end. Press, drag and scroll events
 * on this widget are forwarded to the scroll view.
 */
using UnityEngine;



public abstract class SAUIGridBase : UIWidget
{
	public float Padding = 10f;
	public bool CellSizeFromWidget = false;
	public float CellWidth = 0f;
	public float CellHeight = 0f;
	public bool Horizontal = false;
	public bool BothDirection = false;
	public bool CreateDragCollider = true;
	public UIDrawCall.Clipping Clipping = UIDrawCall.Clipping.SoftClip;
	public Vector2 ClipSoftness;
	public bool BoundsConsiderInactive = true;

	public UIPanel GridPanel { get; protected set; }
	public UIScrollView ScrollView { get; protected set; }
	public UICenterOnChild CenterChild { get; protected set; }
	public int BeginningIndex { get; protected set; }
	public int EndIndex { get; protected set; }

	protected Vector3 BeginningPosition;
	protected Vector3 EndPosition;
	protected SpringPanel spring;
	public bool CentreOnChild = false;

	protected override void OnStart()
	{
		base.OnStart();
		InitGrid();
	}

	public virtual void InitGrid()
	{
		// Outside Play mode nothing is built, so no panel or components are added in the editor.
		if (!Application.isPlaying)
			return;

		Transform t = this.transform;

		//if do not have grid panel then this is root generation
		if(!GridPanel)
		{
			// Only the first call builds the panel and its components. Later calls reuse GridPanel
			// and just reapply clipping, anchors and scroll settings, so InitGrid can run again
			// after the public fields change.
			BeginningIndex = -1;
			CreatePanel();

			GridPanel = NGUITools.AddChild<UIPanel>(this.gameObject);

			UIPanel p = this.panel;
			if(!p)
				p = UIPanel.Find(cachedTransform, false, cachedGameObject.layer);
			// The grid panel sits one depth above the nearest parent panel so it draws over it:
			// parent depth 5 gives 6. With no panel found it uses 2.
			GridPanel.depth = (p == null) ? 2 : p.depth + 1;

			ScrollView = GridPanel.gameObject.AddComponent<UIScrollView>();
			if(CentreOnChild)
			{
				CenterChild = GridPanel.gameObject.AddComponent<UICenterOnChild>();
				ScrollView.centerOnChild = CenterChild;
			}

			if(CreateDragCollider)
			{
				gameObject.AddComponent<BoxCollider>();
				// Keeps the collider sized to this widget, so presses and drags anywhere on the
				// grid area reach OnPress and OnDrag.
				autoResizeBoxCollider = true;
				ResizeCollider();
			}
		}

		//set clipping
		GridPanel.clipping = Clipping;

		//set clip softness
		GridPanel.clipSoftness = ClipSoftness;

		//anchor to this
		GridPanel.leftAnchor.target = t;
		// All four anchors have zero offset, so the clipped panel covers exactly this widget's
		// rectangle.
		GridPanel.leftAnchor.absolute = 0;
		GridPanel.rightAnchor.target = t;
		GridPanel.rightAnchor.absolute = 0;
		GridPanel.topAnchor.target = t;
		GridPanel.topAnchor.absolute = 0;
		GridPanel.bottomAnchor.target = t;
		GridPanel.bottomAnchor.absolute = 0;
		GridPanel.UpdateAnchors();

		//fix scroll view
		ScrollView.disableDragIfFits = true;
		// BothDirection takes priority over Horizontal.
		if (BothDirection)
			ScrollView.movement = UIScrollView.Movement.Unrestricted;
		else if (Horizontal)
			ScrollView.movement = UIScrollView.Movement.Horizontal;
		else
			ScrollView.movement = UIScrollView.Movement.Vertical;

		ScrollView.contentPivot = pivot;
	}

	protected virtual void PlaceElement( GameObject go, Bounds b, Vector3 pos )
	{
		Transform t = go.transform;

		// Shifts pos so the element's bounds line up with the grid's pivot corner or edge. For
		// example, bounds centered at 0 with extents (50,20), a TopLeft pivot and pos (0,0) give
		// (50,-20), which puts the element's top-left corner at pos.
		Pivot elementPivot = this.pivot;
		switch(elementPivot)
		{
			case Pivot.Left:
			case Pivot.TopLeft:
			case Pivot.BottomLeft:
				pos.x += b.extents.x - b.center.x; //offset horizontally
				break;
			case Pivot.Center:
			case Pivot.Top:
			case Pivot.Bottom:
				pos.x += -b.center.x; //offset horizontally
				break;
			default:
				pos.x += -b.extents.x - b.center.x; //offset horizontally
				break;
		}

		switch(elementPivot)
		{
			case Pivot.Top:
			case Pivot.TopLeft:
			case Pivot.TopRight:
				pos.y += -(b.extents.y + b.center.y); //offset vertically
				break;
			case Pivot.Center:
			case Pivot.Left:
			case Pivot.Right:
				pos.y += -b.center.y;
				break;
			default:
				pos.y += b.extents.y - b.center.y;
				break;
		}

		t.localPosition = pos;
	}

	protected virtual void EnsureScrollParent(Transform t)
	{
		if(t != null && ScrollView != null && t.parent != ScrollView.transform)
		{
			t.parent = ScrollView.transform;
		}
	}

	/// <summary>
	/// Sizing priority: the element's own widget bounds when CellSizeFromWidget is set and a
	/// UIWidget exists. Otherwise the fixed cell size when both sides are positive. Otherwise the
	/// bounds of all child widgets. So CellWidth 100 with CellHeight 0 falls back to child bounds.
	/// </summary>
	protected virtual Bounds GetBounds(Transform t)
	{
		//get bound from widget
		if(CellSizeFromWidget)
		{
			UIWidget w;
			if ((w = t.GetComponent<UIWidget>()))
				return w.CalculateBounds();
		}
		//from cell width/height or widgets attached
		if (CellWidth <= 0 || CellHeight <= 0)
			return NGUIMath.CalculateRelativeWidgetBounds(t, BoundsConsiderInactive);
		return new Bounds( Vector3.zero, new Vector3(CellWidth, CellHeight) );
	}

	public virtual bool Reversed
	{
		get
		{
			// True when the layout grows from a right pivot in horizontal mode, or from a bottom
			// pivot in vertical mode.
			return (Horizontal && (pivot == Pivot.Right || pivot == Pivot.BottomRight || pivot == Pivot.TopRight))
				|| (!Horizontal && (pivot == Pivot.Bottom || pivot == Pivot.BottomLeft || pivot == Pivot.BottomRight));
		}
	}

	public virtual void RemoveAll()
	{
		// Restores the same index and position state that the first InitGrid sets up.
		GameObjectUtils.DestroyChildren(GridPanel, false);
		BeginningIndex = -1;
		EndIndex = 0;
		BeginningPosition = new Vector3();
		EndPosition = new Vector3();
	}

	public virtual bool IsScrollNearBeginning(float range = 30)
	{
		if (!ScrollView)
			return true;
		Vector3 v = ScrollView.transform.localPosition;
		// Adds the scroll offset to BeginningPosition. With range 30, sums of x = -10 and y = 5
		// count as near the beginning.
		return (v.x + BeginningPosition.x > -range && v.y + BeginningPosition.y < +range);
	}

	public virtual void ScrollToBeginning(float strength = 20)
	{
		if (!ScrollView)
			return;

		if (strength > 0)
		{
			// The target is negated because moving the scroll view by -p brings point p to the
			// origin. A strength of 0 or less jumps there instantly.
			spring = SpringPanel.Begin(ScrollView.gameObject, -BeginningPosition, strength);
			spring.onFinished = FinishedScrolling;
		}
		else
		{
			ScrollView.transform.localPosition = -BeginningPosition;
		}
	}

	public virtual void ScrollToEnd(float strength = 20)
	{
		if (!ScrollView)
			return;

		if (strength > 0)
		{
			// Only ScrollToEnd raises StartedScrolling; both animated paths raise
			// FinishedScrolling through the spring.
			StartedScrolling();
			spring = SpringPanel.Begin(ScrollView.gameObject, -EndPosition, strength);
			spring.onFinished = FinishedScrolling;
		}
		else
		{
			ScrollView.transform.localPosition = -EndPosition;
		}
	}

	protected virtual void StartedScrolling() { }
	protected virtual void FinishedScrolling() { }

	//allow scrolling
	void OnPress(bool pressed)
	{
		// Press also requires this component to be enabled, while drag and scroll only check that
		// it is active.
		if (ScrollView && this.enabled && NGUITools.GetActive(gameObject))
			ScrollView.Press(pressed);
	}
	
	void OnDrag (Vector2 delta)
	{
		if (ScrollView && NGUITools.GetActive(this))
			ScrollView.Drag();
	}
	
	void OnScroll (float delta) 
	{
		if (ScrollView && NGUITools.GetActive(this))
			ScrollView.Scroll(delta);
	}
}
