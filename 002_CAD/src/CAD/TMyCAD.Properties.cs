/*
 * Exposes the drawing control's published settings and its event hooks as thin accessors over
 * backing fields. Most getters return their F-prefixed field directly, and most setters hand the
 * value to a matching Set method, so any validation, clamping or repaint happens in those Set
 * methods and not here. ShowHint, Visible and the mouse, click and drag hooks that the class
 * inherits are instead forwarded through base. Custom event hooks keep a single delegate per
 * event: adding one replaces whatever was stored, and removing one clears it only when the same
 * delegate instance is passed back. Event accessors are marked Synchronized, so each takes the
 * lock on this control instance while it runs.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Elrevia.Vcl; 
using Elrevia.Delphi;
using Elrevia.Delphi.System;

namespace CAD
{
	public partial class TMyCAD : TGraphicControl 
	{
		/// <summary>
		/// The getter only reads FLabelXY; anything that must happen when a label is assigned is
		/// done inside SetLabelXY, so writing the field directly elsewhere would bypass it.
		/// </summary>
		[Browsable(true)]
		public TLabel LabelXY 
		{
			get
			{
				TLabel result = FLabelXY; 
				return result;
			}
			// [param:In] only adds interop marshalling metadata to the value parameter; it changes
			// nothing when the setter is called from managed code.
			[param:In]
			set
			{
				SetLabelXY(value);
			}
		}
		[Browsable(true)]
		public Boolean LinklineAroundShape 
		{
			get
			{
				Boolean result = FLinklineAroundShape; 
				return result;
			}
			set
			{
				SetLinklineAroundShape(value);
			}
		}
		/// <summary>
		/// DefaultValue only tells designers and serializers which value counts as the default; it
		/// does not assign FLinkLineDrawStyle, so if the field starts with a different value the
		/// property is treated as changed from the default.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public TLinkLineDrawStyle LinkLineDrawStyle 
		{
			get
			{
				TLinkLineDrawStyle result = FLinkLineDrawStyle; 
				return result;
			}
			set
			{
				SetLinkLineDrawStyle(value);
			}
		}
		[Browsable(true)]
		public Boolean OperateAllLayer 
		{
			get
			{
				Boolean result = FOperateAllLayer; 
				return result;
			}
			set
			{
				SetOperateAllLayer(value);
			}
		}
		/// <summary>
		/// The stored string is returned as it is; a null or empty footer reaches callers
		/// unchanged, because no check is made on either side of this property.
		/// </summary>
		[Browsable(true)]
		public string PageFoot 
		{
			get
			{
				string result = FPageFoot; 
				return result;
			}
			[param:In]
			set
			{
				SetPageFoot(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)2)]
		public TAlignment PageFootAlignment 
		{
			get
			{
				TAlignment result = FPageFootAlignment; 
				return result;
			}
			[param:In]
			set
			{
				SetPageFootAlignment(value);
			}
		}
		[Browsable(true)]
		public TFont PageFootFont 
		{
			get
			{
				TFont result = FPageFootFont; 
				return result;
			}
			[param:In]
			set
			{
				SetPageFootFont(value);
			}
		}
		/// <summary>
		/// Being a byte, this offset only holds 0 to 255; a larger int needs a cast, and an
		/// unchecked cast wraps, so 300 arrives at SetPageFootToBottom as 44.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)15)]
		public byte PageFootToBottom 
		{
			get
			{
				byte result = FPageFootToBottom; 
				return result;
			}
			[param:In]
			set
			{
				SetPageFootToBottom(value);
			}
		}
		[Browsable(true)]
		public string PageHead 
		{
			get
			{
				string result = FPageHead; 
				return result;
			}
			[param:In]
			set
			{
				SetPageHead(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)2)]
		public TAlignment PageHeadAlignment 
		{
			get
			{
				TAlignment result = FPageHeadAlignment; 
				return result;
			}
			[param:In]
			set
			{
				SetPageHeadAlignment(value);
			}
		}
		[Browsable(true)]
		public TFont PageHeadFont 
		{
			get
			{
				TFont result = FPageHeadFont; 
				return result;
			}
			[param:In]
			set
			{
				SetPageHeadFont(value);
			}
		}
		/// <summary>
		/// Same byte range as PageFootToBottom: values above 255 must be cast and then wrap before
		/// SetPageHeadToTop sees them.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)15)]
		public byte PageHeadToTop 
		{
			get
			{
				byte result = FPageHeadToTop; 
				return result;
			}
			[param:In]
			set
			{
				SetPageHeadToTop(value);
			}
		}
		/// <summary>
		/// Declared unsigned, so a negative height can't be passed without a cast; an unchecked
		/// cast of -1 reaches SetPageHeight as 4294967295.
		/// </summary>
		[Browsable(true)]
		public uint PageHeight 
		{
			get
			{
				uint result = FPageHeight; 
				return result;
			}
			[param:In]
			set
			{
				SetPageHeight(value);
			}
		}
		[Browsable(true)]
		public TPrinterOrientation PageOrientation 
		{
			get
			{
				TPrinterOrientation result = FPageOrientation; 
				return result;
			}
			[param:In]
			set
			{
				SetPageOrientation(value);
			}
		}
		[Browsable(true)]
		public TPageStyle PageStyle 
		{
			get
			{
				TPageStyle result = FPageStyle; 
				return result;
			}
			[param:In]
			set
			{
				SetPageStyle(value);
			}
		}
		/// <summary>
		/// Same unsigned rule as PageHeight: zero is accepted by the type, and any lower bound
		/// would have to be enforced inside SetPageWidth.
		/// </summary>
		[Browsable(true)]
		public uint PageWidth 
		{
			get
			{
				uint result = FPageWidth; 
				return result;
			}
			[param:In]
			set
			{
				SetPageWidth(value);
			}
		}
		[Browsable(true)]
		public TPen Pen 
		{
			get
			{
				TPen result = FPen; 
				return result;
			}
			[param:In]
			set
			{
				SetPen(value);
			}
		}
		[Browsable(true)]
		public Boolean PrintABorder 
		{
			get
			{
				Boolean result = FPrintABorder; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintABorder(value);
			}
		}
		/// <summary>
		/// The four PrintABorderTo* margins share the byte type and a declared default of 20; as
		/// with other DefaultValue attributes, this does not set the backing fields.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)20)]
		public byte PrintABorderToBottom 
		{
			get
			{
				byte result = FPrintABorderToBottom; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintABorderToBottom(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)20)]
		public byte PrintABorderToLeft 
		{
			get
			{
				byte result = FPrintABorderToLeft; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintABorderToLeft(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)20)]
		public byte PrintABorderToRight 
		{
			get
			{
				byte result = FPrintABorderToRight; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintABorderToRight(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)20)]
		public byte PrintABorderToTop 
		{
			get
			{
				byte result = FPrintABorderToTop; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintABorderToTop(value);
			}
		}
		[Browsable(true)]
		public Boolean PrintBackground 
		{
			get
			{
				Boolean result = FPrintBackground; 
				return result;
			}
			[param:In]
			set
			{
				SetPrintBackground(value);
			}
		}
		/// <summary>
		/// A Double, so NaN, infinity, zero and negative values all pass this accessor untouched
		/// and go straight to SetRatio.
		/// </summary>
		[Browsable(true)]
		public Double Ratio 
		{
			get
			{
				Double result = FRatio; 
				return result;
			}
			[param:In]
			set
			{
				SetRatio(value);
			}
		}
		[Browsable(true)]
		public Boolean ResizeEnable 
		{
			get
			{
				Boolean result = FResizeEnable; 
				return result;
			}
			[param:In]
			set
			{
				SetResizeEnable(value);
			}
		}
		[Browsable(true)]
		public Boolean ReturnToSelecting 
		{
			get
			{
				Boolean result = FReturnToSelecting; 
				return result;
			}
			[param:In]
			set
			{
				SetReturnToSelecting(value);
			}
		}
		/// <summary>
		/// A plain int with no filtering here, so negative values or values above 360 reach
		/// SetRotateConstraintDegree as given.
		/// </summary>
		[Browsable(true)]
		public int RotateConstraintDegree 
		{
			get
			{
				int result = FRotateConstraintDegree; 
				return result;
			}
			set
			{
				SetRotateConstraintDegree(value);
			}
		}
		[Browsable(true)]
		public Boolean RotateEnable 
		{
			get
			{
				Boolean result = FRotateEnable; 
				return result;
			}
			[param:In]
			set
			{
				SetRotateEnable(value);
			}
		}
		/// <summary>
		/// Changing the active tool goes through SetShapeTool; assigning FShapeTool directly from
		/// other code would skip whatever that setter does.
		/// </summary>
		[Browsable(true)]
		public TDrawTool ShapeTool 
		{
			get
			{
				TDrawTool result = FShapeTool; 
				return result;
			}
			[param:In]
			set
			{
				SetShapeTool(value);
			}
		}

		/// <summary>
		/// ShowHint is exposed through get_ and set_ methods that are marked SpecialName and hide
		/// the inherited ones with new; both forward straight to base.ShowHint, so the value is
		/// still held by the parent class.
		/// </summary>
		[SpecialName]
		public new bool get_ShowHint() 
		{
			bool result = base.ShowHint;
			return result;
		}
		[SpecialName]
		public new void set_ShowHint(bool Value) 
		{
			base.ShowHint = Value;
		}
		/// <summary>
		/// Forwards to the parent's own stored check, so the answer matches base behaviour.
		/// </summary>
		public new bool stored_ShowHint()
		{
			bool result = base.stored_ShowHint();
			return result;
		}
		[SpecialName]
		public Boolean get_ShowHotLink() 
		{
			Boolean result = FShowHotLink;
			return result;
		}
		[SpecialName]
		public void set_ShowHotLink(Boolean Value) 
		{
			SetShowHotLink(Value);
		}
		/// <summary>
		/// Always reports true, whatever FShowHotLink holds, unlike the stored_ methods that
		/// forward to base.
		/// </summary>
		public bool stored_ShowHotLink()
		{
			bool result = true;
			return result;
		}
		[Browsable(true)]
		public bool Snap 
		{
			get
			{
				bool result = FSnap; 
				return result;
			}
			[param:In]
			set
			{
				SetSnap(value);
			}
		}
		[SpecialName]
		public byte get_SnapPixels() 
		{
			byte result = FSnapPixels;
			return result;
		}
		[SpecialName]
		public void set_SnapPixels([In]byte Value) 
		{
			SetSnapPixels(Value);
		}
		/// <summary>
		/// Always reports false, whatever value FSnapPixels currently holds.
		/// </summary>
		public bool stored_SnapPixels()
		{
			bool result = false;
			return result;
		}
		[Browsable(true)]
		[DefaultValue((short)0)]
		public Boolean SnapShape 
		{
			get
			{
				Boolean result = FSnapShape; 
				return result;
			}
			set
			{
				SetSnapShape(value);
			}
		}
		/// <summary>
		/// The property name TheUNIT maps to the field FUnit and the setter SetUnit, so a search
		/// for the property name alone won't find its storage or setter.
		/// </summary>
		[Browsable(true)]
		public TUnits TheUNIT 
		{
			get
			{
				TUnits result = FUnit; 
				return result;
			}
			[param:In]
			set
			{
				SetUnit(value);
			}
		}
		/// <summary>
		/// Byte-typed, so 0 to 255 fits; zero passes through to SetUndoRedoSize unchecked at this
		/// level.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)10)]
		public byte UndoRedoSize 
		{
			get
			{
				byte result = FUndoRedoSize; 
				return result;
			}
			[param:In]
			set
			{
				SetUndoRedoSize(value);
			}
		}
		/// <summary>
		/// Read-only: with no setter, FVersion can change only through code that assigns the field
		/// directly.
		/// </summary>
		[Browsable(true)]
		public string Version 
		{
			get
			{
				string result = FVersion; 
				return result;
			}
		}
		/// <summary>
		/// Same forwarding pattern as ShowHint: get_, set_ and stored_ Visible all delegate to the
		/// parent's Visible handling.
		/// </summary>
		[SpecialName]
		public new bool get_Visible() 
		{
			bool result = base.Visible;
			return result;
		}
		[SpecialName]
		public new void set_Visible(bool Value) 
		{
			base.Visible = Value;
		}
		public new bool stored_Visible()
		{
			bool result = base.stored_Visible();
			return result;
		}
		[Browsable(true)]
		public TXYMode XYMode 
		{
			get
			{
				TXYMode result = FXYMode; 
				return result;
			}
			[param:In]
			set
			{
				SetXYMode(value);
			}
		}
		/// <summary>
		/// Zero, negative or NaN zoom factors are not filtered here; the value goes straight to
		/// SetZoom.
		/// </summary>
		[Browsable(true)]
		public Double Zoom 
		{
			get
			{
				Double result = FZoom; 
				return result;
			}
			[param:In]
			set
			{
				SetZoom(value);
			}
		}

		/// <summary>
		/// Synchronized locks this control instance for the length of the call, so reads and writes
		/// made through these methods from different threads are serialised; since the lock is the
		/// object itself, any outside code that locks on the control contends for it too.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TActionToolToSelecting get_OnActionToolToSelecting() 
		{
			TActionToolToSelecting result = FOnActionToolToSelecting;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnActionToolToSelecting(TActionToolToSelecting Value) 
		{
			FOnActionToolToSelecting = Value;
		}

		/// <summary>
		/// A custom event over one field, not a multicast list: add overwrites any earlier handler,
		/// so after adding A and then B only B is stored and invoked.
		/// </summary>
		public event TActionToolToSelecting OnActionToolToSelecting
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnActionToolToSelecting(value);
			}
			// Casting both sides to object makes == a reference comparison, so the field is
			// cleared only when the exact stored delegate instance is passed; removing a handler
			// that has already been replaced leaves the current one in place.
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnActionToolToSelecting()==(object)value) set_OnActionToolToSelecting(null);
			}
		}

		/// <summary>
		/// Same single-handler pattern, stored in FOnChildShapeSelected with the delegate type
		/// TChildhapeSelected.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TChildhapeSelected get_OnChildShapeSelected()
		{
			TChildhapeSelected result = FOnChildShapeSelected;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnChildShapeSelected(TChildhapeSelected Value)
		{
			FOnChildShapeSelected = Value;
		}

		public event TChildhapeSelected OnChildShapeSelected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnChildShapeSelected(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnChildShapeSelected()==(object)value) set_OnChildShapeSelected(null);
			}
		}

		/// <summary>
		/// OnClick storage stays in the parent class: this pair just reads and assigns
		/// base.OnClick, and no event wrapper is declared for it here.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnClick()
		{
			TNotifyEvent result = base.OnClick;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnClick(TNotifyEvent Value)
		{
			base.OnClick = Value;
		}

		/// <summary>
		/// Forwards to the parent's stored check for OnClick, so the answer comes from base.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool stored_OnClick()
		{
			bool result = base.stored_OnClick();
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnDblClick()
		{
			TNotifyEvent result = base.OnDblClick;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnDblClick(TNotifyEvent Value)
		{
			base.OnDblClick = Value;
		}

		/// <summary>
		/// Layer deletion and layer creation share the TLayerOp type but use separate fields,
		/// FOnDeleteLayer and FOnNewLayer, so each can be given its own handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TLayerOp get_OnDeleteLayer()
		{
			TLayerOp result = FOnDeleteLayer;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDeleteLayer(TLayerOp Value)
		{
			FOnDeleteLayer = Value;
		}

		public event TLayerOp OnDeleteLayer
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnDeleteLayer(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnDeleteLayer()==(object)value) set_OnDeleteLayer(null);
			}
		}

		/// <summary>
		/// Drag-drop and drag-over handlers live in the parent; these pairs forward to
		/// base.OnDragDrop and base.OnDragOver.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDragDropEvent get_OnDragDrop()
		{
			TDragDropEvent result = base.OnDragDrop;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnDragDrop(TDragDropEvent Value)
		{
			base.OnDragDrop = Value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDragOverEvent get_OnDragOver()
		{
			TDragOverEvent result = base.OnDragOver;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnDragOver(TDragOverEvent Value)
		{
			base.OnDragOver = Value;
		}

		/// <summary>
		/// Mouse down, move and up forward to the parent's handlers, whereas mouse enter and leave
		/// below keep their own fields in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseEvent get_OnMouseDown()
		{
			TMouseEvent result = base.OnMouseDown;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnMouseDown(TMouseEvent Value)
		{
			base.OnMouseDown = Value;
		}

		/// <summary>
		/// Kept in FOnMouseEnter; as with the other custom events, a second subscriber replaces the
		/// first.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnMouseEnter()
		{
			TNotifyEvent result = FOnMouseEnter;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseEnter(TNotifyEvent Value)
		{
			FOnMouseEnter = Value;
		}

		public event TNotifyEvent OnMouseEnter
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnMouseEnter(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnMouseEnter()==(object)value) set_OnMouseEnter(null);
			}
		}

		/// <summary>
		/// The accessor names say MouseEnterShape, but the field is FOnEnterShape; the leave
		/// counterpart likewise uses FOnLeaveShape.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TEnterLeaveShape get_OnMouseEnterShape()
		{
			TEnterLeaveShape result = FOnEnterShape;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseEnterShape(TEnterLeaveShape Value)
		{
			FOnEnterShape = Value;
		}

		public event TEnterLeaveShape OnMouseEnterShape
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnMouseEnterShape(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnMouseEnterShape()==(object)value) set_OnMouseEnterShape(null);
			}
		}

		/// <summary>
		/// FOnMouseLeave pairs with FOnMouseEnter; each has its own field, so clearing one leaves
		/// the other hooked.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnMouseLeave()
		{
			TNotifyEvent result = FOnMouseLeave;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseLeave(TNotifyEvent Value)
		{
			FOnMouseLeave = Value;
		}

		public event TNotifyEvent OnMouseLeave
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnMouseLeave(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnMouseLeave()==(object)value) set_OnMouseLeave(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TEnterLeaveShape get_OnMouseLeaveShape()
		{
			TEnterLeaveShape result = FOnLeaveShape;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseLeaveShape(TEnterLeaveShape Value)
		{
			FOnLeaveShape = Value;
		}

		public event TEnterLeaveShape OnMouseLeaveShape
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnMouseLeaveShape(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnMouseLeaveShape()==(object)value) set_OnMouseLeaveShape(null);
			}
		}

		/// <summary>
		/// Forwarding pair for the parent's OnMouseMove; storage and invocation stay in base.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseMoveEvent get_OnMouseMove()
		{
			TMouseMoveEvent result = base.OnMouseMove;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnMouseMove(TMouseMoveEvent Value)
		{
			base.OnMouseMove = Value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseEvent get_OnMouseUp()
		{
			TMouseEvent result = base.OnMouseUp;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnMouseUp(TMouseEvent Value)
		{
			base.OnMouseUp = Value;
		}

		/// <summary>
		/// Creation hook for layers, stored separately from the deletion hook even though both
		/// share TLayerOp.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TLayerOp get_OnNewLayer()
		{
			TLayerOp result = FOnNewLayer;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnNewLayer(TLayerOp Value)
		{
			FOnNewLayer = Value;
		}

		public event TLayerOp OnNewLayer
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnNewLayer(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnNewLayer()==(object)value) set_OnNewLayer(null);
			}
		}

		/// <summary>
		/// Node addition and deletion use different delegate types, TNodeAdded and TNodeDeleted, so
		/// a single handler method can't serve both unless its signature fits each.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNodeAdded get_OnNodeAdded()
		{
			TNodeAdded result = FOnNodeAdded;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnNodeAdded(TNodeAdded Value)
		{
			FOnNodeAdded = Value;
		}

		public event TNodeAdded OnNodeAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnNodeAdded(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnNodeAdded()==(object)value) set_OnNodeAdded(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNodeDeleted get_OnNodeDeleted()
		{
			TNodeDeleted result = FOnNodeDeleted;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnNodeDeleted(TNodeDeleted Value)
		{
			FOnNodeDeleted = Value;
		}

		public event TNodeDeleted OnNodeDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnNodeDeleted(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnNodeDeleted()==(object)value) set_OnNodeDeleted(null);
			}
		}

		/// <summary>
		/// FOnPaint holds one TNotifyEvent; because add overwrites, two listeners hooking OnPaint
		/// cannot both be notified.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnPaint()
		{
			TNotifyEvent result = FOnPaint;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnPaint(TNotifyEvent Value)
		{
			FOnPaint = Value;
		}

		public event TNotifyEvent OnPaint
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnPaint(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnPaint()==(object)value) set_OnPaint(null);
			}
		}

		/// <summary>
		/// Same overwrite-on-add and reference-match-on-remove rules, applied to FOnShapeAdded.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TShapeAdded get_OnShapeAdded()
		{
			TShapeAdded result = FOnShapeAdded;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnShapeAdded(TShapeAdded Value)
		{
			FOnShapeAdded = Value;
		}

		public event TShapeAdded OnShapeAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnShapeAdded(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnShapeAdded()==(object)value) set_OnShapeAdded(null);
			}
		}

		/// <summary>
		/// Stored in FOnShapeCodeDragging with the delegate type TShapeCodeDraggingSizing,
		/// following the same single-handler rules.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TShapeCodeDraggingSizing get_OnShapeCodeDragging()
		{
			TShapeCodeDraggingSizing result = FOnShapeCodeDragging;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnShapeCodeDragging(TShapeCodeDraggingSizing Value)
		{
			FOnShapeCodeDragging = Value;
		}

		public event TShapeCodeDraggingSizing OnShapeCodeDragging
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnShapeCodeDragging(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnShapeCodeDragging()==(object)value) set_OnShapeCodeDragging(null);
			}
		}

		/// <summary>
		/// FOnShapeCodeRotating holds one delegate; a remove call that passes a different instance
		/// leaves it set.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TShapeCodeRotating get_OnShapeCodeRotating()
		{
			TShapeCodeRotating result = FOnShapeCodeRotating;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnShapeCodeRotating(TShapeCodeRotating Value)
		{
			FOnShapeCodeRotating = Value;
		}

		public event TShapeCodeRotating OnShapeCodeRotating
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnShapeCodeRotating(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnShapeCodeRotating()==(object)value) set_OnShapeCodeRotating(null);
			}
		}

		/// <summary>
		/// Shape deletion follows the same pattern; passing null to set_OnShapeDeleted clears it
		/// directly, without the reference check that remove performs.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TShapeDeleted get_OnShapeDeleted()
		{
			TShapeDeleted result = FOnShapeDeleted;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnShapeDeleted(TShapeDeleted Value)
		{
			FOnShapeDeleted = Value;
		}

		public event TShapeDeleted OnShapeDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				set_OnShapeDeleted(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnShapeDeleted()==(object)value) set_OnShapeDeleted(null);
			}
		}

		/// <summary>
		/// Accessor pair for FOnShapeMouseDragged, typed TShapeMouseDraggingSizingRotating; like
		/// the others it is Synchronized and keeps one delegate, which set replaces.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TShapeMouseDraggingSizingRotating get_OnShapeMouseDragged()
		{
			TShapeMouseDraggingSizingRotating result = FOnShapeMouseDragged;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnShapeMouseDragged(TShapeMouseDraggingSizingRotating Value)
		{
			FOnShapeMouseDragged = Value;
		}

	}

}
