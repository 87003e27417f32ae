/*
 * Exposes the drawing control's designer-visible settings and event hooks for page layout,
 * printing borders, snapping, rotation, zoom, undo size and shape notifications. Every property
 * reads its backing F field directly, but every write except the read-only Version goes through a
 * matching Set method, so any side effect of a change happens there. Inherited members such as
 * ShowHint, Visible and the mouse events are re-exposed as explicit get_, set_ and stored_ methods
 * that forward to base. Custom events each keep exactly one handler in a private field, so
 * subscribing replaces and unsubscribing clears.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Vcl;
using System;
using System.ComponentModel;
namespace CAD {
public partial class TMyCAD : TGraphicControl {
    //风格
    [Browsable(true)]
    [DefaultValue(0)]
    public TLinkLineDrawStyle LinkLineDrawStyle { get { return FLinkLineDrawStyle; } set { SetLinkLineDrawStyle(value); } }
    //为真否整页图形都被操作
    [Browsable(true)]
    public bool OperateAllLayer { get { return FOperateAllLayer; } set { SetOperateAllLayer(value); } }
    /// <summary>
    /// ShowHint adds no state of its own: the getter and setter read and write base.ShowHint, and
    /// stored_ShowHint returns whatever the base decides.
    /// </summary>
    public bool get_ShowHint() { var Result = base.ShowHint; return Result; }
    public void set_ShowHint(bool Value) { base.ShowHint = Value; }
    public bool stored_ShowHint() { var Result = base.stored_ShowHint(); return Result; }
    /// <summary>
    /// Reads go to FShowHotLink directly, while writes go through SetShowHotLink, so code inside
    /// the class that assigns the field skips the setter's work.
    /// </summary>
    public bool get_ShowHotLink() { var Result = FShowHotLink; return Result; }
    public void set_ShowHotLink(bool Value) { SetShowHotLink(Value); }
    /// <summary>
    /// This returns true unconditionally, so any caller asking whether ShowHotLink should be stored
    /// always gets yes, whatever its value.
    /// </summary>
    public bool stored_ShowHotLink() { return true; }
    /// <summary>
    /// Visible works like ShowHint: get, set and stored all defer to the inherited implementation.
    /// </summary>
    public bool get_Visible() { var Result = base.Visible; return Result; }
    public void set_Visible(bool Value) { base.Visible = Value; }
    public bool stored_Visible() { var Result = base.stored_Visible(); return Result; }
    //页脚
    [Browsable(true)]
    public string PageFoot { get { return FPageFoot; } set { SetPageFoot(value); } }
    /// <summary>
    /// Being a byte, this offset only holds 0 to 255. DefaultValue(15) is designer metadata from
    /// System.ComponentModel and does not assign FPageFootToBottom itself.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(15)]
    public byte PageFootToBottom { get { return FPageFootToBottom; } set { SetPageFootToBottom(value); } }
    //页头
    [Browsable(true)]
    public string PageHead { get { return FPageHead; } set { SetPageHead(value); } }
    //页眉距离用户工作区的上边
    [Browsable(true)]
    [DefaultValue(15)]
    public byte PageHeadToTop { get { return FPageHeadToTop; } set { SetPageHeadToTop(value); } }
    /// <summary>
    /// PageStyle follows the same pattern: it reads FPageStyle and writes through SetPageStyle.
    /// </summary>
    [Browsable(true)]
    public TPageStyle PageStyle { get { return FPageStyle; } set { SetPageStyle(value); } }
    /// <summary>
    /// Ratio is a double, so any range or rounding rule has to be enforced in SetRatio, not here.
    /// </summary>
    [Browsable(true)]
    public double Ratio { get { return FRatio; } set { SetRatio(value); } }
    //图形是否允许大小变化
    [Browsable(true)]
    public bool ResizeEnable { get { return FResizeEnable; } set { SetResizeEnable(value); } }
    //旋转约束角5度的整倍数
    [Browsable(true)]
    public int RotateConstraintDegree { get { return FRotateConstraintDegree; } set { SetRotateConstraintDegree(value); } }
    //图形是否允许旋转
    [Browsable(true)]
    public bool RotateEnable { get { return FRotateEnable; } set { SetRotateEnable(value); } }

    //吸附边线
    [Browsable(true)]
    public bool Snap { get { return FSnap; } set { SetSnap(value); } }
    //4个点誉捉吸附
    public byte get_SnapPixels() { byte Result = FSnapPixels; return Result; }
    /// <summary>
    /// Unlike the getter, which returns FSnapPixels directly, the setter routes through
    /// SetSnapPixels.
    /// </summary>
    public void set_SnapPixels(byte Value) { SetSnapPixels(Value); }
    /// <summary>
    /// This always returns false, so SnapPixels is reported as not stored regardless of its current
    /// value.
    /// </summary>
    public bool stored_SnapPixels() { var Result = false; return Result; }
    //需要吸住图形边缘
    [Browsable(true)]
    [DefaultValue(false)]
    public bool SnapShape { get { return FSnapShape; } set { SetSnapShape(value); } }
    /// <summary>
    /// Zoom is a double like Ratio; writes go through SetZoom.
    /// </summary>
    [Browsable(true)]
    public double Zoom { get { return FZoom; } set { SetZoom(value); } }

    /// <summary>
    /// PrintABorder is the boolean switch; the four byte distances below it share the same
    /// DefaultValue(20) metadata.
    /// </summary>
    [Browsable(true)]
    public bool PrintABorder { get { return FPrintABorder; } set { SetPrintABorder(value); } }
    //边框距离页边
    [Browsable(true)]
    [DefaultValue(20)]
    public byte PrintABorderToBottom { get { return FPrintABorderToBottom; } set { SetPrintABorderToBottom(value); } }
    /// <summary>
    /// Each border distance is a byte, so the largest value any side can take is 255.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(20)]
    public byte PrintABorderToLeft { get { return FPrintABorderToLeft; } set { SetPrintABorderToLeft(value); } }
    [Browsable(true)]
    [DefaultValue(20)]
    public byte PrintABorderToRight { get { return FPrintABorderToRight; } set { SetPrintABorderToRight(value); } }
    [Browsable(true)]
    [DefaultValue(20)]
    public byte PrintABorderToTop { get { return FPrintABorderToTop; } set { SetPrintABorderToTop(value); } }
    /// <summary>
    /// PrintBackground reads FPrintBackground and writes through SetPrintBackground.
    /// </summary>
    [Browsable(true)]
    public bool PrintBackground { get { return FPrintBackground; } set { SetPrintBackground(value); } }
    //页尺寸单位是像素
    [Browsable(true)]
    public uint PageHeight { get { return FPageHeight; } set { SetPageHeight(value); } }
    /// <summary>
    /// Page width and height are uint, so a negative size cannot be assigned through these
    /// properties.
    /// </summary>
    [Browsable(true)]
    public uint PageWidth { get { return FPageWidth; } set { SetPageWidth(value); } }

    /// <summary>
    /// PageOrientation is laid out over several lines but follows the same field-read, setter-write
    /// pattern as the others.
    /// </summary>
    [Browsable(true)]
    public TPrinterOrientation PageOrientation {
      get { return FPageOrientation; }
      set { SetPageOrientation(value); }
    } //页布局:PageWidth,PageHeight value
    //页脚字体和大小和Color
    [Browsable(true)]
    public TFont PageFootFont { get { return FPageFootFont; } set { SetPageFootFont(value); } }
    /// <summary>
    /// The head and foot fonts are exposed separately, each read from its own field and written
    /// through its own setter.
    /// </summary>
    [Browsable(true)]
    public TFont PageHeadFont { get { return FPageHeadFont; } set { SetPageHeadFont(value); } }
    /// <summary>
    /// The public name TheUNIT differs from its backing field FUnit and its setter SetUnit, so
    /// search for those names when tracing unit changes.
    /// </summary>
    [Browsable(true)]
    public TUnits TheUNIT { get { return FUnit; } set { SetUnit(value); } }
    /// <summary>
    /// UndoRedoSize is a byte; DefaultValue(10) only informs the designer and does not set
    /// FUndoRedoSize.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(10)]
    public byte UndoRedoSize { get { return FUndoRedoSize; } set { SetUndoRedoSize(value); } }
    /// <summary>
    /// Version has only a getter, so outside code can read FVersion but cannot change it.
    /// </summary>
    [Browsable(true)]
    public string Version { get { return FVersion; } }
    /// <summary>
    /// The alignment defaults are given as the number 2 rather than a named member. Keep them
    /// consistent with the TAlignment ordering if that enum changes.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(2)]
    public TAlignment PageFootAlignment { get { return FPageFootAlignment; } set { SetPageFootAlignment(value); } }
    [Browsable(true)]
    [DefaultValue(2)]
    public TAlignment PageHeadAlignment { get { return FPageHeadAlignment; } set { SetPageHeadAlignment(value); } }
    //页标准坐标
    [Browsable(true)]
    public TXYMode XYMode { get { return FXYMode; } set { SetXYMode(value); } }
    /// <summary>
    /// ShapeTool and ReturnToSelecting follow the same getter/setter pattern as the rest.
    /// </summary>
    [Browsable(true)]
    public TDrawTool ShapeTool { get { return FShapeTool; } set { SetShapeTool(value); } }
    [Browsable(true)]
    public bool ReturnToSelecting { get { return FReturnToSelecting; } set { SetReturnToSelecting(value); } }
    //画屏Border线的FPen
    [Browsable(true)]
    public TPen Pen { get { return FPen; } set { SetPen(value); } }
    //Distinguish Current Shape has been Action
    public TActionToolToSelecting get_OnActionToolToSelecting() {
      // The event's current handler is just the stored field value, and may be null when nothing
      // is attached.
      var Result = FOnActionToolToSelecting;
      return Result;
    }
    /// <summary>
    /// Assigning here overwrites any previously attached handler rather than combining with it.
    /// </summary>
    public void set_OnActionToolToSelecting(TActionToolToSelecting Value) { FOnActionToolToSelecting = Value; }
    /// <summary>
    /// The add accessor replaces the stored handler, so attaching twice keeps only the last one.
    /// The remove accessor sets null no matter which handler is passed, so removing any delegate
    /// detaches all of them.
    /// </summary>
    public event TActionToolToSelecting OnActionToolToSelecting {
      add { set_OnActionToolToSelecting(value); }
      remove { set_OnActionToolToSelecting(null); }
    }
    /// <summary>
    /// The delegate type name TChildhapeSelected is spelled as declared; this event uses the same
    /// single-handler add/remove scheme.
    /// </summary>
    public TChildhapeSelected get_OnChildShapeSelected() {
      var Result = FOnChildShapeSelected;
      return Result;
    }
    public void set_OnChildShapeSelected(TChildhapeSelected Value) { FOnChildShapeSelected = Value; }
    public event TChildhapeSelected OnChildShapeSelected {
      add { set_OnChildShapeSelected(value); }
      remove { set_OnChildShapeSelected(null); }
    }
    /// <summary>
    /// OnClick stays on the inherited handler: get and set read and write base.OnClick. No event
    /// wrapper is declared for it here, so callers use these methods.
    /// </summary>
    public TNotifyEvent get_OnClick() {
      var Result = base.OnClick;
      return Result;
    }
    public void set_OnClick(TNotifyEvent Value) { base.OnClick = Value; }
    /// <summary>
    /// stored_OnClick defers to the base, unlike stored_ShowHotLink and stored_SnapPixels, which
    /// return fixed answers.
    /// </summary>
    public bool stored_OnClick() { var Result = base.stored_OnClick(); return Result; }
    public TNotifyEvent get_OnDblClick() {
      var Result = base.OnDblClick;
      return Result;
    }
    public void set_OnDblClick(TNotifyEvent Value) { base.OnDblClick = Value; }
    /// <summary>
    /// OnDeleteLayer and OnNewLayer share the TLayerOp delegate type, so one handler method can
    /// serve both.
    /// </summary>
    public TLayerOp get_OnDeleteLayer() {
      var Result = FOnDeleteLayer;
      return Result;
    }
    public void set_OnDeleteLayer(TLayerOp Value) { FOnDeleteLayer = Value; }
    public event TLayerOp OnDeleteLayer {
      add { set_OnDeleteLayer(value); }
      remove { set_OnDeleteLayer(null); }
    }
    /// <summary>
    /// The drag-and-drop, mouse-down, mouse-move and mouse-up hooks forward to base rather than to
    /// fields of this class.
    /// </summary>
    public TDragDropEvent get_OnDragDrop() {
      var Result = base.OnDragDrop;
      return Result;
    }
    public void set_OnDragDrop(TDragDropEvent Value) { base.OnDragDrop = Value; }
    public TDragOverEvent get_OnDragOver() {
      var Result = base.OnDragOver;
      return Result;
    }
    public void set_OnDragOver(TDragOverEvent Value) { base.OnDragOver = Value; }
    public TMouseEvent get_OnMouseDown() {
      var Result = base.OnMouseDown;
      return Result;
    }
    public void set_OnMouseDown(TMouseEvent Value) { base.OnMouseDown = Value; }
    /// <summary>
    /// OnMouseEnter and OnMouseLeave are kept in this class's own fields FOnMouseEnter and
    /// FOnMouseLeave, not on base, and gain event wrappers with the replace/clear behaviour.
    /// </summary>
    public TNotifyEvent get_OnMouseEnter() {
      var Result = FOnMouseEnter;
      return Result;
    }
    public void set_OnMouseEnter(TNotifyEvent Value) { FOnMouseEnter = Value; }
    public event TNotifyEvent OnMouseEnter {
      add { set_OnMouseEnter(value); }
      remove { set_OnMouseEnter(null); }
    }
    /// <summary>
    /// OnMouseEnterShape is backed by FOnEnterShape, a field whose name differs from the
    /// property's.
    /// </summary>
    public TEnterLeaveShape get_OnMouseEnterShape() {
      var Result = FOnEnterShape;
      return Result;
    }
    public void set_OnMouseEnterShape(TEnterLeaveShape Value) { FOnEnterShape = Value; }
    public event TEnterLeaveShape OnMouseEnterShape {
      add { set_OnMouseEnterShape(value); }
      remove { set_OnMouseEnterShape(null); }
    }
    public TNotifyEvent get_OnMouseLeave() {
      var Result = FOnMouseLeave;
      return Result;
    }
    public void set_OnMouseLeave(TNotifyEvent Value) { FOnMouseLeave = Value; }
    public event TNotifyEvent OnMouseLeave {
      add { set_OnMouseLeave(value); }
      remove { set_OnMouseLeave(null); }
    }
    /// <summary>
    /// OnMouseLeaveShape likewise stores into FOnLeaveShape and shares TEnterLeaveShape with the
    /// enter-shape event.
    /// </summary>
    public TEnterLeaveShape get_OnMouseLeaveShape() {
      var Result = FOnLeaveShape;
      return Result;
    }
    public void set_OnMouseLeaveShape(TEnterLeaveShape Value) { FOnLeaveShape = Value; }
    public event TEnterLeaveShape OnMouseLeaveShape {
      add { set_OnMouseLeaveShape(value); }
      remove { set_OnMouseLeaveShape(null); }
    }
    /// <summary>
    /// OnMouseMove uses the TMouseMoveEvent type and reads and writes base.OnMouseMove.
    /// </summary>
    public TMouseMoveEvent get_OnMouseMove() {
      var Result = base.OnMouseMove;
      return Result;
    }
    public void set_OnMouseMove(TMouseMoveEvent Value) { base.OnMouseMove = Value; }
    public TMouseEvent get_OnMouseUp() {
      var Result = base.OnMouseUp;
      return Result;
    }
    public void set_OnMouseUp(TMouseEvent Value) { base.OnMouseUp = Value; }
    public TLayerOp get_OnNewLayer() {
      var Result = FOnNewLayer;
      return Result;
    }
    public void set_OnNewLayer(TLayerOp Value) { FOnNewLayer = Value; }
    public event TLayerOp OnNewLayer {
      add { set_OnNewLayer(value); }
      remove { set_OnNewLayer(null); }
    }
    /// <summary>
    /// Node added and deleted notifications use separate delegate types, TNodeAdded and
    /// TNodeDeleted, each with one stored handler.
    /// </summary>
    public TNodeAdded get_OnNodeAdded() {
      var Result = FOnNodeAdded;
      return Result;
    }
    public void set_OnNodeAdded(TNodeAdded Value) { FOnNodeAdded = Value; }
    public event TNodeAdded OnNodeAdded {
      add { set_OnNodeAdded(value); }
      remove { set_OnNodeAdded(null); }
    }
    public TNodeDeleted get_OnNodeDeleted() {
      var Result = FOnNodeDeleted;
      return Result;
    }
    public void set_OnNodeDeleted(TNodeDeleted Value) { FOnNodeDeleted = Value; }
    public event TNodeDeleted OnNodeDeleted {
      add { set_OnNodeDeleted(value); }
      remove { set_OnNodeDeleted(null); }
    }
    /// <summary>
    /// OnPaint is held in this class's own FOnPaint field, separate from anything inherited.
    /// </summary>
    public TNotifyEvent get_OnPaint() {
      var Result = FOnPaint;
      return Result;
    }
    public void set_OnPaint(TNotifyEvent Value) { FOnPaint = Value; }
    public event TNotifyEvent OnPaint {
      add { set_OnPaint(value); }
      remove { set_OnPaint(null); }
    }
    /// <summary>
    /// OnShapeAdded and OnShapeDeleted keep one handler each, so a second subscriber silently
    /// displaces the first.
    /// </summary>
    public TShapeAdded get_OnShapeAdded() {
      var Result = FOnShapeAdded;
      return Result;
    }
    public void set_OnShapeAdded(TShapeAdded Value) { FOnShapeAdded = Value; }
    public event TShapeAdded OnShapeAdded {
      add { set_OnShapeAdded(value); }
      remove { set_OnShapeAdded(null); }
    }
    /// <summary>
    /// The two shape-code events use different delegate types, TShapeCodeDraggingSizing and
    /// TShapeCodeRotating, so one handler cannot be attached to both.
    /// </summary>
    public TShapeCodeDraggingSizing get_OnShapeCodeDragging() {
      var Result = FOnShapeCodeDragging;
      return Result;
    }
    public void set_OnShapeCodeDragging(TShapeCodeDraggingSizing Value) { FOnShapeCodeDragging = Value; }
    public event TShapeCodeDraggingSizing OnShapeCodeDragging {
      add { set_OnShapeCodeDragging(value); }
      remove { set_OnShapeCodeDragging(null); }
    }
    public TShapeCodeRotating get_OnShapeCodeRotating() {
      var Result = FOnShapeCodeRotating;
      return Result;
    }
    public void set_OnShapeCodeRotating(TShapeCodeRotating Value) { FOnShapeCodeRotating = Value; }
    public event TShapeCodeRotating OnShapeCodeRotating {
      add { set_OnShapeCodeRotating(value); }
      remove { set_OnShapeCodeRotating(null); }
    }
    public TShapeDeleted get_OnShapeDeleted() {
      var Result = FOnShapeDeleted;
      return Result;
    }
    public void set_OnShapeDeleted(TShapeDeleted Value) { FOnShapeDeleted = Value; }
    public event TShapeDeleted OnShapeDeleted {
      add { set_OnShapeDeleted(value); }
      remove { set_OnShapeDeleted(null); }
    }
    /// <summary>
    /// All six mouse drag, resize and rotate events share TShapeMouseDraggingSizingRotating, so one
    /// method can handle every in-progress and finished notification. Each still keeps its own
    /// single handler.
    /// </summary>
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseDragged() {
      var Result = FOnShapeMouseDragged;
      return Result;
    }
    public void set_OnShapeMouseDragged(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseDragged = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseDragged {
      add { set_OnShapeMouseDragged(value); }
      remove { set_OnShapeMouseDragged(null); }
    }
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseDragging() {
      var Result = FOnShapeMouseDragging;
      return Result;
    }
    public void set_OnShapeMouseDragging(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseDragging = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseDragging {
      add { set_OnShapeMouseDragging(value); }
      remove { set_OnShapeMouseDragging(null); }
    }
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseResized() {
      var Result = FOnShapeMouseResized;
      return Result;
    }
    public void set_OnShapeMouseResized(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseResized = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseResized {
      add { set_OnShapeMouseResized(value); }
      remove { set_OnShapeMouseResized(null); }
    }
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseResizing() {
      var Result = FOnShapeMouseResizing;
      return Result;
    }
    public void set_OnShapeMouseResizing(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseResizing = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseResizing {
      add { set_OnShapeMouseResizing(value); }
      remove { set_OnShapeMouseResizing(null); }
    }
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseRotated() {
      var Result = FOnShapeMouseRotated;
      return Result;
    }
    public void set_OnShapeMouseRotated(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseRotated = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseRotated {
      add { set_OnShapeMouseRotated(value); }
      remove { set_OnShapeMouseRotated(null); }
    }
    public TShapeMouseDraggingSizingRotating get_OnShapeMouseRotating() {
      var Result = FOnShapeMouseRotating;
      return Result;
    }
    public void set_OnShapeMouseRotating(TShapeMouseDraggingSizingRotating Value) { FOnShapeMouseRotating = Value; }
    public event TShapeMouseDraggingSizingRotating OnShapeMouseRotating {
      add { set_OnShapeMouseRotating(value); }
      remove { set_OnShapeMouseRotating(null); }
    }
    /// <summary>
    /// get_OnShapeSelected returns FOnShapeSelected as it stands, which is null until a handler has
    /// been assigned.
    /// </summary>
    public TShapeSelected get_OnShapeSelected() {
      var Result = FOnShapeSelected;
      return Result;
    }
  }
}
