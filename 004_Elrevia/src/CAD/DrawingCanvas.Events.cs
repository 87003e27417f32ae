/*
 * Holds the canvas's event plumbing and a set of static helpers that work on the MyShapes array.
 * Shapes refer to one another by array position through ChildShapesNo, LinkShapesNo, ParentShapeNo
 * and, on link lines, StartSpNo and EndSpNo. Most helpers walk a shape's subtree recursively
 * through ChildShapesNo, to copy it into MemShapes, draw it with a temporary offset, move it,
 * paint it or collect its ids. Deletion and unlinking must keep those stored positions consistent:
 * removing one shape shifts every later shape down a slot and renumbers every reference to it.
 * Each custom event holds at most one handler in a backing field, and the accessors are
 * synchronized on the instance.
 */
namespace CAD;

using Elrevia.Delphi;
using Elrevia.Vcl;

/// <summary>CAD designer component</summary>
public partial class DrawingCanvas : Elrevia.Vcl.TGraphicControl
{
	/// <summary>
	/// Single-handler event: add stores the delegate through set_OnMouseLeaveShape and overwrites
	/// any earlier handler. Remove clears it only when the same delegate is passed, so removing a
	/// handler that is not current leaves the stored one in place.
	/// </summary>
	public event TEnterLeaveShape OnMouseLeaveShape {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnMouseLeaveShape(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnMouseLeaveShape() == value)
			{
				set_OnMouseLeaveShape(null);
			}
		}
	}
	/// <summary>
	/// Synchronized on an instance method takes a lock on this canvas object, so reads and writes
	/// of the handler do not interleave across threads.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public Elrevia.Vcl.TMouseMoveEvent get_OnMouseMove()
	{
		Elrevia.Vcl.TMouseMoveEvent Result;
		Result = base.get_OnMouseMove();
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnMouseMove(Elrevia.Vcl.TMouseMoveEvent Value)
	{
		base.set_OnMouseMove(Value);
	}
	/// <summary>
	/// Unlike the single-handler events below, this one forwards add and remove to the base
	/// control's OnMouseMove event and keeps no field in this class.
	/// </summary>
	public event Elrevia.Vcl.TMouseMoveEvent OnMouseMove {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { base.OnMouseMove += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { base.OnMouseMove -= value; }
	}
	/// <summary>
	/// Reads the mouse-up handler held by the base control; this class keeps no copy of it.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public Elrevia.Vcl.TMouseEvent get_OnMouseUp()
	{
		Elrevia.Vcl.TMouseEvent Result;
		Result = base.get_OnMouseUp();
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnMouseUp(Elrevia.Vcl.TMouseEvent Value)
	{
		base.set_OnMouseUp(Value);
	}
	/// <summary>
	/// Forwards subscription to the base control's OnMouseUp event, like OnMouseMove.
	/// </summary>
	public event Elrevia.Vcl.TMouseEvent OnMouseUp {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { base.OnMouseUp += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { base.OnMouseUp -= value; }
	}
	/// <summary>
	/// Same single-handler pattern as OnMouseLeaveShape, backed by FOnNewLayer through the
	/// accessors below.
	/// </summary>
	public event TLayerOp OnNewLayer {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnNewLayer(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnNewLayer() == value)
			{
				set_OnNewLayer(null);
			}
		}
	}
	/// <summary>
	/// Returns the current layer handler from FOnNewLayer, or null when none is set.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TLayerOp get_OnNewLayer()
	{
		TLayerOp Result;
		Result = FOnNewLayer;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnNewLayer(TLayerOp Value)
	{
		FOnNewLayer = Value;
	}
	/// <summary>
	/// Single handler in FOnNodeAdded; a second add replaces the first.
	/// </summary>
	public event TNodeAdded OnNodeAdded {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnNodeAdded(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnNodeAdded() == value)
			{
				set_OnNodeAdded(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TNodeAdded get_OnNodeAdded()
	{
		TNodeAdded Result;
		Result = FOnNodeAdded;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnNodeAdded(TNodeAdded Value)
	{
		FOnNodeAdded = Value;
	}
	/// <summary>
	/// Single handler in FOnNodeDeleted; removal only clears a matching delegate.
	/// </summary>
	public event TNodeDeleted OnNodeDeleted {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnNodeDeleted(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnNodeDeleted() == value)
			{
				set_OnNodeDeleted(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TNodeDeleted get_OnNodeDeleted()
	{
		TNodeDeleted Result;
		Result = FOnNodeDeleted;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnNodeDeleted(TNodeDeleted Value)
	{
		FOnNodeDeleted = Value;
	}
	/// <summary>
	/// OnPaint is kept in FOnPaint in this class rather than on the base control, unlike the mouse
	/// events.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public Elrevia.Vcl.TNotifyEvent get_OnPaint()
	{
		Elrevia.Vcl.TNotifyEvent Result;
		Result = FOnPaint;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnPaint(Elrevia.Vcl.TNotifyEvent Value)
	{
		FOnPaint = Value;
	}
	public event Elrevia.Vcl.TNotifyEvent OnPaint {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnPaint(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnPaint() == value)
			{
				set_OnPaint(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeAdded get_OnShapeAdded()
	{
		TShapeAdded Result;
		Result = FOnShapeAdded;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeAdded(TShapeAdded Value)
	{
		FOnShapeAdded = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeAdded, set and cleared through the accessors above.
	/// </summary>
	public event TShapeAdded OnShapeAdded {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeAdded(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeAdded() == value)
			{
				set_OnShapeAdded(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeCodeDraggingSizing get_OnShapeCodeDragging()
	{
		TShapeCodeDraggingSizing Result;
		Result = FOnShapeCodeDragging;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeCodeDragging(TShapeCodeDraggingSizing Value)
	{
		FOnShapeCodeDragging = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeCodeDragging, typed TShapeCodeDraggingSizing.
	/// </summary>
	public event TShapeCodeDraggingSizing OnShapeCodeDragging {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeCodeDragging(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeCodeDragging() == value)
			{
				set_OnShapeCodeDragging(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeCodeRotating get_OnShapeCodeRotating()
	{
		TShapeCodeRotating Result;
		Result = FOnShapeCodeRotating;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeCodeRotating(TShapeCodeRotating Value)
	{
		FOnShapeCodeRotating = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeCodeRotating.
	/// </summary>
	public event TShapeCodeRotating OnShapeCodeRotating {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeCodeRotating(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeCodeRotating() == value)
			{
				set_OnShapeCodeRotating(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeDeleted get_OnShapeDeleted()
	{
		TShapeDeleted Result;
		Result = FOnShapeDeleted;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeDeleted(TShapeDeleted Value)
	{
		FOnShapeDeleted = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeDeleted.
	/// </summary>
	public event TShapeDeleted OnShapeDeleted {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeDeleted(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeDeleted() == value)
			{
				set_OnShapeDeleted(null);
			}
		}
	}
	/// <summary>
	/// The six OnShapeMouse events that follow share the delegate type
	/// TShapeMouseDraggingSizingRotating, but each has its own backing field, so each can hold a
	/// different handler.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseDragged()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseDragged;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseDragged(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseDragged = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseDragged.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseDragged {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseDragged(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseDragged() == value)
			{
				set_OnShapeMouseDragged(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseDragging()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseDragging;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseDragging(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseDragging = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseDragging.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseDragging {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseDragging(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseDragging() == value)
			{
				set_OnShapeMouseDragging(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseResized()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseResized;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseResized(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseResized = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseResized.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseResized {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseResized(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseResized() == value)
			{
				set_OnShapeMouseResized(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseResizing()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseResizing;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseResizing(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseResizing = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseResizing.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseResizing {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseResizing(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseResizing() == value)
			{
				set_OnShapeMouseResizing(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseRotated()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseRotated;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseRotated(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseRotated = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseRotated.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseRotated {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseRotated(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseRotated() == value)
			{
				set_OnShapeMouseRotated(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeMouseDraggingSizingRotating get_OnShapeMouseRotating()
	{
		TShapeMouseDraggingSizingRotating Result;
		Result = FOnShapeMouseRotating;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeMouseRotating(TShapeMouseDraggingSizingRotating Value)
	{
		FOnShapeMouseRotating = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeMouseRotating.
	/// </summary>
	public event TShapeMouseDraggingSizingRotating OnShapeMouseRotating {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeMouseRotating(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeMouseRotating() == value)
			{
				set_OnShapeMouseRotating(null);
			}
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public TShapeSelected get_OnShapeSelected()
	{
		TShapeSelected Result;
		Result = FOnShapeSelected;
		return Result;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void set_OnShapeSelected(TShapeSelected Value)
	{
		FOnShapeSelected = Value;
	}
	/// <summary>
	/// Single handler in FOnShapeSelected.
	/// </summary>
	public event TShapeSelected OnShapeSelected {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { set_OnShapeSelected(value); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			if (get_OnShapeSelected() == value)
			{
				set_OnShapeSelected(null);
			}
		}
	}

	/// <summary>
	/// Forces the type initializer of CAD.Units.CAD to run before this class is first used, so its
	/// static state is ready before helpers such as OffsetAllPoints are called.
	/// </summary>
	static DrawingCanvas()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor((typeof(CAD.Units.CAD)).TypeHandle);
	}

	/// <summary>
	/// Appends a copy of cos_Shape to MemShapes. It builds a fresh shape of the same runtime class
	/// through CreateShapeByName using that class's name, then copies the source's data with
	/// AssignAShape. For example, if GetMemShapesCount returns 3, the array grows to length 4 and
	/// the copy goes into slot 3.
	/// </summary>
	private static void AppendMemShape([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape cos_Shape)
	{
		int i;

		i = Self.GetMemShapesCount();
		// The count taken before resizing is the index of the new last slot.
		System.Array.Resize(ref Self.MemShapes, i + 1);
		Self.MemShapes[i] = Self.CreateShapeByName(TMyShape.ClassName((System.Object)Elrevia.Delphi.TObjectHelper.ClassType(cos_Shape) as TMyShape.ShapeClassRef), null);
		Self.MemShapes[i].AssignAShape(cos_Shape);
	}

	/// <summary>
	/// Copies a shape and its whole subtree into MemShapes in pre-order: the parent goes first,
	/// then each child in ChildShapesNo order, recursively. Child numbers are positions in
	/// MyShapes, so they must be valid indices there.
	/// </summary>
	private static void AppendShapeTree([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape ca_Shape)
	{
		uint[] childNos;

		AppendMemShape(Self, ca_Shape);
		if (ca_Shape.HasChildShapes())
		{
			childNos = ca_Shape.ChildShapesNo;
			// A null child array counts as zero children, so HasChildShapes being true with a null
			// array does not throw here.
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int childShape = 0; childShape < childCount; childShape++)
			{
				AppendShapeTree(Self, Self.MyShapes[(int)ca_Shape.ChildShapesNo[childShape]]);
			}
		}
	}

	/// <summary>
	/// Draws a subtree shifted by minus the offset without leaving it moved. Each shape's points
	/// are shifted, the shape is drawn, and then the points are shifted back before its children
	/// are visited. With offset (10,5), a point stored at (30,20) is drawn at (20,15) and then
	/// restored to (30,20). Parents are drawn before their children.
	/// </summary>
	private static void DrawShapeTreeReversed([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape Dm_Shape, Elrevia.Vcl.TCanvas ACanvas, float OffsetX, float OffSetY)
	{
		uint[] childNos;

		CAD.Units.CAD.OffsetAllPoints(Dm_Shape, -(double)OffsetX, -(double)OffSetY);
		Dm_Shape.Draw(ACanvas);
		// Restores the points right after drawing, so the stored geometry of every shape in the
		// tree matches what it was on entry.
		CAD.Units.CAD.OffsetAllPoints(Dm_Shape, (double)OffsetX, (double)OffSetY);
		if (Dm_Shape.HasChildShapes())
		{
			childNos = Dm_Shape.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int j = 0; j < childCount; j++)
			{
				DrawShapeTreeReversed(Self, Self.MyShapes[(int)Dm_Shape.ChildShapesNo[j]], ACanvas, OffsetX, OffSetY);
			}
		}
	}

	/// <summary>
	/// Mirror of DrawShapeTreeReversed: it adds the offset before drawing and subtracts it
	/// afterwards. With offset (10,5), a point at (30,20) is drawn at (40,25).
	/// </summary>
	private static void DrawShapeTreeOffset([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape ca_Shape, Elrevia.Vcl.TCanvas ACanvas, float AOffsetx, float AOffsetY)
	{
		uint[] childNos;

		CAD.Units.CAD.OffsetAllPoints(ca_Shape, (double)AOffsetx, (double)AOffsetY);
		ca_Shape.Draw(ACanvas);
		CAD.Units.CAD.OffsetAllPoints(ca_Shape, -1.0 * AOffsetx, -1.0 * AOffsetY);
		if (ca_Shape.HasChildShapes())
		{
			childNos = ca_Shape.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int childShape = 0; childShape < childCount; childShape++)
			{
				DrawShapeTreeOffset(Self, Self.MyShapes[(int)ca_Shape.ChildShapesNo[childShape]], ACanvas, AOffsetx, AOffsetY);
			}
		}
	}

	/// <summary>
	/// Removes the shape whose id is TheShapeID and keeps every stored position consistent. Pass
	/// one lowers by one each reference greater than the victim's position ThisNo, in parents,
	/// children, links and link-line endpoints. Pass two slides later shapes down a slot and
	/// rewrites their ShapeNo. Pass three fixes link numbers in saved undo/redo shapes. Deleting
	/// position 2 of 5 turns references 3 and 4 into 2 and 3; references equal to 2 are left as
	/// they are.
	/// </summary>
	private static void DeleteShapeById2([System.Runtime.InteropServices.In] DrawingCanvas Self, int TheShapeID)
	{
		int cormarker;
		int lastShape;
		TMyShape c_tempshape;
		int index;
		TMyShape ThisShape;
		uint[] childNos, linkNos, savedLinkNos;

		// The id is turned into an array position once, before any shifting, because pass two
		// changes the positions of later shapes.
		uint ThisNo = (uint)Self.GetShapeNoById((uint)TheShapeID);

		lastShape = Self.GetShapesCount() - 1;
		// This pass runs over the full array, removed shape included, before anything moves, so
		// every stored index is still correct when it is compared.
		for (cormarker = 0; cormarker <= lastShape; cormarker++)
		{
			if (Self.MyShapes[cormarker].ParentShapeNo > ThisNo)
			{
				Self.MyShapes[cormarker].ParentShapeNo--;
			}
			c_tempshape = Self.MyShapes[cormarker];
			childNos = c_tempshape.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (index = 0; index < childCount; index++)
			{
				if (c_tempshape.ChildShapesNo[index] > ThisNo)
				{
					c_tempshape.ChildShapesNo[index]--;
				}
			}
			linkNos = c_tempshape.LinkShapesNo;
			int linkCount = (linkNos != null) ? linkNos.Length : 0;
			for (index = 0; index < linkCount; index++)
			{
				if (c_tempshape.LinkShapesNo[index] > ThisNo)
				{
					c_tempshape.LinkShapesNo[index]--;
				}
			}
			if (Self.MyShapes[cormarker] is TMyLinkLine)
			{
				var a_templine = (TMyLinkLine)Self.MyShapes[cormarker];
				// StartSpNo and EndSpNo hold -1 when unlinked. Comparing an int with the uint
				// ThisNo promotes both to long, so -1 is never greater and stays -1.
				if (a_templine.StartSpNo > ThisNo)
				{
					a_templine.StartSpNo = a_templine.StartSpNo - 1;
				}
				if (a_templine.EndSpNo > ThisNo)
				{
					a_templine.EndSpNo = a_templine.EndSpNo - 1;
				}
			}
		}

		int shapeCount = Self.GetShapesCount();
		// The removed shape is kept in a local before the shift loop overwrites its slot, so it
		// can still be freed afterwards.
		ThisShape = Self.MyShapes[(int)ThisNo];
		// Shifts entries ThisNo+1 through the last slot down by one. With 5 shapes and ThisNo 2,
		// slots 2 and 3 receive the shapes from 3 and 4 and get ShapeNo 2 and 3, then the array
		// shrinks to 4.
		for (index = (int)ThisNo; index <= shapeCount - 2; index++)
		{
			Self.MyShapes[index] = Self.MyShapes[index + 1];
			Self.MyShapes[index].ShapeNo = (uint)index;
		}
		System.Array.Resize(ref Self.MyShapes, shapeCount - 1);
		ThisShape.Free();

		// Undo/redo records hold their own shape copies whose LinkShapesNo still use old
		// positions; only link numbers are adjusted there, not parent or child numbers.
		int undoCount = (Self.UndoRedoShapes != null) ? Self.UndoRedoShapes.Length : 0;
		for (index = 0; index < undoCount; index++)
		{
			savedLinkNos = Self.UndoRedoShapes[index].SavedShape.LinkShapesNo;
			int savedLinkCount = (savedLinkNos != null) ? savedLinkNos.Length : 0;
			for (cormarker = 0; cormarker < savedLinkCount; cormarker++)
			{
				if (Self.UndoRedoShapes[index].SavedShape.LinkShapesNo[cormarker] > ThisNo)
				{
					Self.UndoRedoShapes[index].SavedShape.LinkShapesNo[cormarker]--;
				}
			}
		}
	}

	/// <summary>
	/// Detaches shape R_ShapeNo from the link lines around it. Each link line listed in its
	/// LinkShapesNo has any endpoint that points at R_ShapeNo reset to -1, with the endpoint's
	/// point id also set to -1. If the shape is itself a link line, it is then removed from the
	/// link lists of the shapes at its start and end.
	/// </summary>
	private static void UnlinkShape([System.Runtime.InteropServices.In] DrawingCanvas Self, int R_ShapeNo)
	{
		TMyLinkLine linkLine;
		TMyLinkLine l_tempshape;
		uint[] linkNos;

		linkNos = Self.MyShapes[R_ShapeNo].LinkShapesNo;
		int linkCount = (linkNos != null) ? linkNos.Length : 0;
		for (int linkIndex = 0; linkIndex < linkCount; linkIndex++)
		{
			// Every entry in LinkShapesNo must be the position of a TMyLinkLine; otherwise this
			// cast throws InvalidCastException.
			linkLine = (TMyLinkLine)Self.MyShapes[(int)Self.MyShapes[R_ShapeNo].LinkShapesNo[linkIndex]];
			// A link line can attach both ends to the same shape, so both ends are checked
			// independently rather than with else.
			if (linkLine.StartSpNo == R_ShapeNo)
			{
				linkLine.StartSpNo = -1;
				linkLine.StartSpPtId = -1;
			}
			if (linkLine.EndSpNo == R_ShapeNo)
			{
				linkLine.EndSpNo = -1;
				linkLine.EndSpPtId = -1;
			}
		}
		if (Self.MyShapes[R_ShapeNo] is TMyLinkLine)
		{
			l_tempshape = (TMyLinkLine)Self.MyShapes[R_ShapeNo];
			// An endpoint of -1 means that end is not attached, so there is no shape list to
			// update for it.
			if (l_tempshape.StartSpNo > -1)
			{
				CAD.Units.CAD.RemoveLinklineShape(Self.MyShapes[l_tempshape.StartSpNo], R_ShapeNo);
			}
			if (l_tempshape.EndSpNo > -1)
			{
				CAD.Units.CAD.RemoveLinklineShape(Self.MyShapes[l_tempshape.EndSpNo], R_ShapeNo);
			}
		}
	}

	/// <summary>
	/// Gathers ids for a subtree in post-order, children before their parent, and appends them to
	/// ids.ShapeIds. Each shape that is not Locked is unlinked from its link lines as it is
	/// collected. A locked shape is neither unlinked nor collected, but its children are still
	/// visited first and can be collected.
	/// </summary>
	private static void CollectShapeIds([System.Runtime.InteropServices.In] ref ShapeIdList ids, [System.Runtime.InteropServices.In] DrawingCanvas Self, int L_ShapeNo)
	{
		TMyShape scanner;
		uint[] childNos;

		scanner = Self.MyShapes[L_ShapeNo];
		if (scanner.HasChildShapes())
		{
			childNos = scanner.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int childShape = 0; childShape < childCount; childShape++)
			{
				CollectShapeIds(ref ids, Self, (int)scanner.ChildShapesNo[childShape]);
			}
		}
		if (!scanner.Locked)
		{
			UnlinkShape(Self, (int)scanner.ShapeNo);
			int idCount = (ids.ShapeIds != null) ? ids.ShapeIds.Length : 0;
			// Grows the id array by exactly one per collected shape; a null array starts at length
			// zero, so the first id lands in slot 0.
			System.Array.Resize(ref ids.ShapeIds, idCount + 1);
			ids.ShapeIds[idCount] = scanner.ShapeId;
		}
	}

	/// <summary>
	/// Moves a subtree permanently by the given offset, children first and then the shape itself.
	/// Unlike the drawing helpers, the points are not shifted back.
	/// </summary>
	private static void OffsetShapeTree([System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape tmpShape, [Elrevia.Delphi.Extended] double mOffsetx, [Elrevia.Delphi.Extended] double mOffsetY)
	{
		uint[] childNos;

		if (tmpShape.HasChildShapes())
		{
			childNos = tmpShape.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int j = 0; j < childCount; j++)
			{
				OffsetShapeTree(Self, Self.MyShapes[(int)tmpShape.ChildShapesNo[j]], mOffsetx, mOffsetY);
			}
		}
		CAD.Units.CAD.OffsetAllPoints(tmpShape, (double)mOffsetx, (double)mOffsetY);
	}

	/// <summary>
	/// Paints a subtree onto holder.MyCanvas. An invisible shape hides its whole subtree, because
	/// its children are only reached through the Visible check. Children are drawn before their
	/// parent, so the parent is painted last, over them.
	/// </summary>
	private static void DrawVisibleShapeTree([System.Runtime.InteropServices.In] ref CanvasHolder holder, [System.Runtime.InteropServices.In] DrawingCanvas Self, TMyShape tmpShape)
	{
		uint[] childNos;

		if (tmpShape.Visible)
		{
			if (tmpShape.HasChildShapes())
			{
				childNos = tmpShape.ChildShapesNo;
				int childCount = (childNos != null) ? childNos.Length : 0;
				for (int j = 0; j < childCount; j++)
				{
					DrawVisibleShapeTree(ref holder, Self, Self.MyShapes[(int)tmpShape.ChildShapesNo[j]]);
				}
			}
			tmpShape.Draw(holder.MyCanvas);
		}
	}

	/// <summary>
	/// Draws the link hot spots of a shape and then of its children in pre-order. There is no
	/// Visible check here, so hidden shapes get their hot spots drawn too.
	/// </summary>
	private static void DrawHotLinkTree([System.Runtime.InteropServices.In] DrawingCanvas Self, [System.Runtime.InteropServices.In] ref CanvasHolder holder, TMyShape tmpShape)
	{
		uint[] childNos;

		CAD.Units.CAD.DrawLinkHot(tmpShape, holder.MyCanvas);
		if (tmpShape.HasChildShapes())
		{
			childNos = tmpShape.ChildShapesNo;
			int childCount = (childNos != null) ? childNos.Length : 0;
			for (int j = 0; j < childCount; j++)
			{
				DrawHotLinkTree(Self, ref holder, Self.MyShapes[(int)tmpShape.ChildShapesNo[j]]);
			}
		}
	}

	/// <summary>
	/// Chooses the next direction for a link path from the last direction and the segment from
	/// SourcePt to DestPt. The direction changes only when the segment runs at right angles to it.
	/// For a horizontal last direction and a shared X, a greater destination Y gives dbottom and a
	/// smaller one gives dTop. For a vertical last direction and a shared Y, a greater X gives
	/// dRight and a smaller one gives dLeft. Otherwise LastDir is returned.
	/// </summary>
	private static int ResolveLinkDirection([System.Runtime.InteropServices.In] ref EdgeOffsets offsets, Elrevia.Vcl.TPoint SourcePt, Elrevia.Vcl.TPoint DestPt, int LastDir)
	{
		int Result;

		Result = LastDir;
		if (LastDir == LinkDirection.dRight || LastDir == LinkDirection.dLeft)
		{
			// For example, with LastDir dRight, source (10,10) and dest (10,40), the X values
			// match and 40 > 10, so the result is dbottom; identical points keep dRight.
			if (DestPt.X == SourcePt.X)
			{
				if (DestPt.Y > SourcePt.Y)
				{
					Result = LinkDirection.dbottom;
				}
				else if (DestPt.Y < SourcePt.Y)
				{
					Result = LinkDirection.dTop;
				}
			}
		}
		// This test reads LastDir, not Result, so a change made by the first block is not examined
		// again, and at most one block applies.
		if (LastDir == LinkDirection.dTop || LastDir == LinkDirection.dbottom)
		{
			if (DestPt.Y == SourcePt.Y)
			{
				if (DestPt.X > SourcePt.X)
				{
					Result = LinkDirection.dRight;
				}
				else if (DestPt.X < SourcePt.X)
				{
					Result = LinkDirection.dLeft;
				}
			}
		}
		return Result;
	}
}
