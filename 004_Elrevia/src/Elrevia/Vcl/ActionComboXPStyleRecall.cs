/*
 * Implements an action-bar combo control and XP-style painting for action-bar buttons and menu
 * items. It also provides recall objects that snapshot a pen or brush and can write the snapshot
 * back. TCustomComboControl creates and owns a TCustomActionCombo child window. It mirrors its
 * parent, visibility, drag mode, action and bounds onto that child. The combo holds a back-link
 * and forwards auto-drag starts, drops and clicks to the control. The XP-style classes only pick
 * colors and offsets before or after calling their base drawing methods. Each nested factory keeps
 * a static singleton, runs its type's static constructor and builds instances on request.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl {
  [TUnitName("Elrevia.Vcl.ActnCtrls")]
  public class TCustomComboControl : TCustomActionControl {
    /// <summary>
    /// Created in the constructor and released by FreeAndNil in Dispose. SetParent, Paint and
    /// SetBounds test it for null; the other members dereference ComboBox directly.
    /// </summary>
    internal TCustomActionCombo FComboBox;
    /// <summary>
    /// Installed as the combo's OnClick handler by the constructor. A click on the combo reaches
    /// this control's Click only when there is an action bar and that bar is not in design mode.
    /// </summary>
    protected internal void ComboClick(object Sender) {
      if (ActionBar != null && !ActionBar.DesignMode) {
        this.Click();
      }
    }

    /// <summary>
    /// The combo is parented first, so it becomes a sibling window of this control on the same
    /// parent. That is why SetBounds positions it in the parent's coordinates, starting from ALeft.
    /// </summary>
    protected internal override void SetParent(TWinControl AParent) {
      if (ComboBox != null) {
        ComboBox.Parent = AParent;
      }
      base.SetParent(AParent);
    }

    /// <summary>
    /// A null Value leaves the combo's action as it is. The Equals test skips reassigning an action
    /// the combo already has.
    /// </summary>
    protected internal override void SetActionClient(TActionClientItem Value) {
      base.SetActionClient(Value);
      if ((Value != null) && !object.Equals(Value.Action, ComboBox.Action)) {
        ComboBox.Action = Value.Action;
      }
    }

    /// <summary>
    /// Mirrored onto the combo so that dragging the combo window follows the same mode as the
    /// control.
    /// </summary>
    protected internal override void SetDragMode(TDragMode Value) {
      base.SetDragMode(Value);
      ComboBox.DragMode = Value;
    }

    protected internal override void VisibleChanging() {
      base.VisibleChanging();
    }

    /// <summary>
    /// After base handling, copies this control's Visible state onto the combo. The combo is a
    /// separate child window and would otherwise stay shown when the control is hidden.
    /// </summary>
    [MessageMethod(45067)]
    public virtual void CMVisiblechanged(ref TMessage Message) {
      base.CMVisibleChanged(ref Message);
      ComboBox.Visible = Visible;
    }

    /// <summary>
    /// The combo repaint is requested only when its window handle already exists.
    /// </summary>
    protected internal override void Paint() {
      base.Paint();
      if ((ComboBox != null) && ComboBox.HandleAllocated()) {
        ComboBox.Invalidate();
      }
    }

    /// <summary>
    /// The combo is owned by this control and starts 100 wide with no tab stop. The back-link in
    /// FComboControl lets the combo forward drag and drop events here. In the designing state the
    /// combo gets automatic drag mode, so a drag started on it begins through BeginAutoDrag.
    /// </summary>
    public TCustomComboControl(Component AOwner)
        : base(AOwner) {
      FComboBox = new TCustomActionCombo(this);
      ComboBox.TabStop = false;
      ComboBox.Width = 100;
      ComboBox.set_OnClick(new TNotifyEvent(ComboClick));
      ComboBox.FComboControl = this;
      if ((TComponentHelper.get_ComponentState(ComboBox) & TComponentState.csDesigning) != 0) {
        ComboBox.DragMode = TDragMode.dmAutomatic;
      }
    }

    /// <summary>
    /// FreeAndNil needs an object-typed reference, so the field is copied to a local and the result
    /// is cast back into the field. Disposed_ makes a second call do nothing.
    /// </summary>
    public override void Dispose() {
      if (!Disposed_) {
        object ComboBoxObject = FComboBox;
        Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref ComboBoxObject);
        FComboBox = ComboBoxObject as TCustomActionCombo;
        base.Dispose();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Runs only when the combo window exists; otherwise the width stays as base computed it. With
    /// a caption, a base width of 40 and a combo width of 100 give 140. Without a caption the width
    /// becomes exactly 100.
    /// </summary>
    public override void CalcBounds() {
      base.CalcBounds();
      if (ComboBox.HandleAllocated()) {
        if (ShowCaption) {
          this.Width = this.Width + ComboBox.Width;
        }
        else {
          this.Width = ComboBox.Width;
        }
      }
    }

    /// <summary>
    /// In the designing state the control is marked selected before the base click runs.
    /// </summary>
    protected internal override void Click() {
      if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0) {
        SetSelected(true);
      }
      base.Click();
    }

    /// <summary>
    /// The combo is centred vertically on this control: Top 10, Height 22 and combo height 20 give
    /// T = 10 + 11 − 10 = 11. With a caption it starts 5 pixels past the caption's right edge, so
    /// ALeft 0 and TextBounds.Right 40 put it at 45. Without a caption it takes the whole width.
    /// CalcLayout runs last, on the updated bounds.
    /// </summary>
    public override void SetBounds(int ALeft, int ATop, int AWidth, int AHeight) {
      int T;
      base.SetBounds(ALeft, ATop, AWidth, AHeight);
      if (FComboBox != null) {
        T = Top + (this.Height / 2) - (ComboBox.Height / 2);
        if (ShowCaption) {
          ((TWinControl)ComboBox).SetBounds(ALeft + TextBounds.Right + 5, T, ComboBox.Width, ComboBox.Height);
        }
        else {
          ((TWinControl)ComboBox).SetBounds(ALeft, T, this.Width, ComboBox.Height);
        }
      }
      CalcLayout();
    }

    [Browsable(false)]
    public TCustomActionCombo ComboBox {
      get {
        var  result = FComboBox;
        return result;
      }
    }
    /// <summary>
    /// Class-reference object for TCustomComboControl. The constructor records the instance type
    /// and the parent class reference. The static constructor creates the shared ComboControlClass
    /// and runs the control's static constructor. CreateInstance builds a new control for the given
    /// owner.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class ComboControlFactory : TCustomActionControl.ActionControlFactory {
      public static ComboControlFactory ComboControlClass;
      public ComboControlFactory() {
        this.FInstanceTypeHandle = typeof(TCustomComboControl).TypeHandle;
        this.FClassParent = TCustomActionControl.ActionControlFactory.Instance6;
      }
      static ComboControlFactory() {
        ComboControlClass = new ComboControlFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomComboControl).TypeHandle);
      }
      public override object CreateInstance(Component AOwner) {
        object result = new TCustomComboControl(AOwner);
        return result;
      }
    }
    /// <summary>
    /// Runs the ActnCtrls unit's class constructor, so it has run before this class is first used.
    /// </summary>
    static TCustomComboControl() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  [TUnitName("Elrevia.Vcl.ActnCtrls")]
  public class TCustomActionCombo : TCustomComboBoxEx {
    /// <summary>
    /// Back-link to the owning combo control, set by TCustomComboControl's constructor.
    /// BeginAutoDrag, DragOver and DragDrop dereference it without a null check, so a combo created
    /// alone by its factory has no owner to forward to.
    /// </summary>
    internal TCustomComboControl FComboControl;
    /// <summary>
    /// Forwards the drag start, so the drag begins from the owning action control rather than from
    /// the combo window.
    /// </summary>
    protected internal override void BeginAutoDrag() {
      ((TCustomActionControl)FComboControl).BeginAutoDrag();
    }

    /// <summary>
    /// The base result is overwritten. Because &amp;&amp; binds before ||, an action drag object is
    /// accepted only when the owning control already has an action client. Item and category drag
    /// objects are accepted in every case.
    /// </summary>
    protected internal override void DragOver(object Source, int X, int Y, TDragState State, ref bool Accept) {
      base.DragOver(Source, X, Y, State, ref Accept);
      Accept = ((FComboControl.ActionClient != null) && (Source is TActionDragObject)) || (Source is TActionItemDragObject) || (Source is TCategoryDragObject);
    }

    /// <summary>
    /// In automatic drag mode, messages 256 through 264 are not passed to the base handler. The
    /// unsigned cast makes any message below 256 wrap to a large value, so those messages still
    /// pass. For example, 100 − 256 becomes a huge uint, which is ≥ 9.
    /// </summary>
    protected internal override void ComboWndProc(ref TMessage Message, uint ComboWnd, IntPtr ComboProc) {
      if ((DragMode != TDragMode.dmAutomatic) || ((uint)(Message.Msg - 256) >= 9u)) {
        base.ComboWndProc(ref Message, ComboWnd, ComboProc);
      }
    }

    /// <summary>
    /// Re-exposes the inherited drag mode, so the owning control can set it and ComboWndProc can
    /// test it.
    /// </summary>
    protected internal TDragMode DragMode {
      get {
        var  result = base.DragMode;
        return result;
      }
      set {
        base.DragMode = value;
      }
    }

    /// <summary>
    /// The OnClick accessors are marked Synchronized, so each call takes a lock on this instance
    /// before delegating to the base accessor.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal TNotifyEvent get_OnClick() {
      TNotifyEvent result = base.get_OnClick();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal void set_OnClick(TNotifyEvent Value) {
      base.set_OnClick(Value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal bool stored_OnClick() {
      bool result = base.stored_OnClick();
      return result;
    }

    /// <summary>
    /// Adding or removing a handler runs under the same instance lock as the get and set methods
    /// above.
    /// </summary>
    [Browsable(false)]
    protected internal new event TNotifyEvent OnClick {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        base.OnClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        base.OnClick -= value;
      }
    }

    /// <summary>
    /// For message 513 this reports true whatever the base handler returned; every other message
    /// keeps the base result.
    /// </summary>
    public override bool DesignWndProc(ref TMessage Message) {
      bool result = base.DesignWndProc(ref Message);
      var Msg = Message.Msg;
      if ((Msg == 513)) {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// The drop is handed entirely to the owning control; the base DragDrop is not called.
    /// </summary>
    public override void DragDrop(object Source, int X, int Y) {
      FComboControl.DoDragDrop(Source, X, Y);
    }

    public TCustomActionCombo(Component AOwner)
        : base(AOwner) {
    }
    /// <summary>
    /// Class-reference object for TCustomActionCombo, parented on the shared combo-box-ex class
    /// info. It creates the ActionComboClass singleton statically, and CreateInstance builds an
    /// unlinked combo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class ActionComboFactory : TCustomComboBoxEx.ComboBoxExClassInfo {
      public static ActionComboFactory ActionComboClass;
      public ActionComboFactory() {
        this.FInstanceTypeHandle = typeof(TCustomActionCombo).TypeHandle;
        this.FClassParent = TCustomComboBoxEx.ComboBoxExClassInfo.SharedInstance;
      }
      static ActionComboFactory() {
        ActionComboClass = new ActionComboFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomActionCombo).TypeHandle);
      }
      public override object CreateInstance(Component AOwner) {
        object result = new TCustomActionCombo(AOwner);
        return result;
      }
    }
    /// <summary>
    /// Runs the ActnCtrls unit's class constructor before this class is used.
    /// </summary>
    static TCustomActionCombo() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  [TUnitName("Elrevia.Vcl.XPActnCtrls")]
  public class TXPStyleButton : TCustomButtonControl {
    /// <summary>
    /// Only chooses the brush color; base does the filling. The selected color is used only when
    /// the button is enabled, not in design mode, hovered or checked, and has a non-separator
    /// action client. Every other case uses the bar's normal color.
    /// </summary>
    protected internal override void DrawBackground(ref TRect PaintRect) {
      if (Enabled && !ActionBar.DesignMode) {
        if (MouseInControl || IsChecked()) {
          if ((ActionClient != null) && !ActionClient.Separator) {
            Canvas.Brush.Color = ActionBar.ColorMap.SelectedColor;
          }
          else {
            Canvas.Brush.Color = ActionBar.ColorMap.Color;
          }
        }
        else {
          Canvas.Brush.Color = ActionBar.ColorMap.Color;
        }
      }
      else {
        Canvas.Brush.Color = ActionBar.ColorMap.Color;
      }
      base.DrawBackground(ref PaintRect);
    }

    /// <summary>
    /// Draws an outline only at run time while enabled, and only when pressed, not flat, hovered or
    /// checked. A clear brush makes Rectangle draw just the border over the background. Base is not
    /// called, so nothing is drawn otherwise.
    /// </summary>
    protected internal override void DrawFrame(TRect ARect, bool Down) {
      if (!ActionBar.DesignMode && Enabled) {
        if ((FState == TButtonState.bsDown) || !Flat || MouseInControl || IsChecked()) {
          Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
          Canvas.Brush.Style = TBrushStyle.bsClear;
          Canvas.Rectangle(ARect);
        }
      }
    }

    /// <summary>
    /// When an unchecked, enabled button with a glyph is hovered at run time, the image is drawn as
    /// a shadow at Location + (1,1) in a darkened selected color. The glyph is then moved to
    /// Location − (1,1), so hovering at (4,4) puts the shadow at (5,5) and the glyph at (3,3). A
    /// pressed button with the mouse button held is shifted by +1,+1 instead, to look pushed in.
    /// </summary>
    protected internal override void DrawGlyph(TPoint Location) {
      TPoint Loc;
      TBitmap TmpImage;
      TCustomActionList ActnList;
      TColor TextColor;
      Loc = Location;
      if (!ActionBar.DesignMode && MouseInControl && !IsChecked() && Enabled && ActionClient.HasGlyph()) {
        TextColor = Canvas.Brush.Color;
        TmpImage = new TBitmap();
        try {
          ActnList = ActionClient.Action.ActionList;
          if (ActnList.Images.GetBitmap(ActionClient.ImageIndex, TmpImage)) {
            // The shadow brush is the selected color darkened by GetShadowColor with −50.
            // DrawState paints the bitmap's image with this brush.
            Canvas.Brush.Color = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ActionBar.ColorMap.SelectedColor, -50);
            TmpImage.Width = ActnList.Images.Width;
            TmpImage.Height = ActnList.Images.Width;
            Elrevia.Vcl.Units.Windows.DrawState(Canvas.Handle, Canvas.Brush.Handle, null, unchecked((int)TmpImage.Handle), 0, Loc.X + 1, Loc.Y + 1, 0, 0, 132u);
          }
        }
        finally {
          // The finally block frees the bitmap and puts back the brush color saved earlier, even
          // if drawing fails.
          TmpImage.Free();
          Canvas.Brush.Color = TextColor;
        }
        if (!IsChecked()) {
          Loc.X = (Loc.X-1);
          Loc.Y = (Loc.Y-1);
        }
      }
      if (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) && (FState == TButtonState.bsDown) && !IsChecked() && Elrevia.Vcl.Units.XPActnCtrls.IsMouseButtonPressed()) {
        Loc.X = (Loc.X + 1);
        Loc.Y = (Loc.Y + 1);
      }
      base.DrawGlyph(Loc);
    }

    protected internal override void DrawText(ref TRect ARect, ref uint Flags, string Text) {
      // The hot font color is applied only while hovered and only when the color map's value
      // differs from 0x20000000.
      if (MouseInControl && ActionBar.ColorMap.HotFontColor != (TColor)0x20000000) {
        Canvas.Font.Color = ActionBar.ColorMap.HotFontColor;
      }
      base.DrawText(ref ARect, ref Flags, Text);
    }

    public TXPStyleButton(Component AOwner)
        : base(AOwner) {
    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class XPStyleButtonFactory : TCustomButtonControl.CustomButtonControlFactory {
      public static XPStyleButtonFactory XPStyleButtonClass;
      public XPStyleButtonFactory() {
        this.FInstanceTypeHandle = typeof(TXPStyleButton).TypeHandle;
        this.FClassParent = TCustomButtonControl.CustomButtonControlFactory.Instance11;
      }
      static XPStyleButtonFactory() {
        XPStyleButtonClass = new XPStyleButtonFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TXPStyleButton).TypeHandle);
      }
      public override object CreateInstance(Component AOwner) {
        object result = new TXPStyleButton(AOwner);
        return result;
      }
    }
    static TXPStyleButton() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  [TUnitName("Elrevia.Vcl.XPActnCtrls")]
  public class TXPStyleMenuItem : TCustomMenuItem {
    /// <summary>
    /// Does nothing without an action client. Rect1 becomes the left gutter, ending at x = 25 after
    /// the assignment below. Rect, the remaining area handed to base, starts at 25 − Rect1.Left, so
    /// PaintRect.Left 0 gives a gutter of 0..25 and Rect.Left 25. The gutter uses the unused color
    /// for unused items, otherwise the bar color.
    /// </summary>
    protected internal override void DrawBackground(ref TRect PaintRect) {
      TRect Rect;
      TRect Rect1;
      TRect Rect2;
      if (ActionClient != null) {
        if (ActionClient.Color != (TColor)0x20000000) {
          Canvas.Brush.Color = ActionClient.Color;
        }
        Rect = PaintRect;
        Rect2 = TextBounds;
        if (Rect2.Left > GlyphPos.X) {
          Rect.Left = 0;
        }
        Rect1 = PaintRect;
        {
          Rect2 = TextBounds;
          if (Rect2.Left > GlyphPos.X) {
            Rect1.Right = TextBounds.Left-3;
          }
          else {
            Rect1.Right = TextBounds.Right+3;
          }
          Rect1.Right = 25;
          Rect.Left = Rect1.Right - Rect1.Left;
          if (ActionClient.Unused()) {
            Canvas.Brush.Color = ActionBar.ColorMap.UnusedColor;
          }
          else {
            Canvas.Brush.Color = ActionBar.ColorMap.Color;
          }
          Canvas.FillRect(Rect1);
          Canvas.Brush.Color = Menu.ColorMap.MenuColor;
          // An item counts as highlighted when selected and enabled, or selected but not by mouse.
          // Only enabled, non-separator items at run time get the selected brush. The right edge
          // is pulled in by 1 for the fill.
          if (Selected && Enabled || Selected && !MouseSelected) {
            if (Enabled && !ActionBar.DesignMode) {
              if (!Separator || Separator && ActionBar.DesignMode) {
                Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
              }
            }
            PaintRect.Right = (PaintRect.Right-1);
          }
          base.DrawBackground(ref Rect);
          // While no drag is in progress, a highlighted non-separator is filled and then framed
          // with the right edge restored. PaintRect 0..150 is filled to 149 and framed to 150.
          if (ActionBar.DesignMode || !Separator) {
            if (!Elrevia.Vcl.Units.Controls.Mouse.IsDragging) {
              if (Selected && Enabled || Selected && !MouseSelected) {
                Canvas.FillRect(PaintRect);
                Canvas.Brush.Color = ActionBar.ColorMap.BtnFrameColor;
                PaintRect.Right = (PaintRect.Right+1);
                Canvas.FrameRect(PaintRect);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// A checked action with no glyph gets a check mark at Location + (6,3). When IsChecked holds,
    /// a selected-color box from X−1 to X+20 is drawn first, running the item's height minus 1
    /// pixel at top and bottom. Otherwise the glyph is drawn with an offset, and the brush color
    /// saved on entry is restored at the end.
    /// </summary>
    protected internal override void DrawGlyph(TPoint Location) {
      TColor TextColor;
      TPoint TmpLocation;
      TColor TmpColor;
      TBitmap TmpImage;
      TCustomImageList il;
      TRect R;
      if (ActionClient != null && !ActionClient.HasGlyph() && (Action is TCustomAction) && ((TCustomAction)Action).Checked) {
        if (IsChecked()) {
          R = Elrevia.Vcl.Units.Types.Rect(Location.X - 1, 1, Location.X + 20, this.Height - 1);
          Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
          Canvas.FillRect(R);
          Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
          Canvas.Rectangle(R);
        }
        Canvas.Pen.Color = ActionBar.ColorMap.FontColor;
        Elrevia.Vcl.Units.GraphUtil.DrawCheck(Canvas, Elrevia.Vcl.Units.Types.Point(Location.X + 6, Location.Y + 3), 2, true);
      }
      else {
        if (IsChecked()) {
          R = Elrevia.Vcl.Units.Types.Rect(Location.X - 1, 1, Location.X + 20, this.Height - 1);
          Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
          Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
          Canvas.Rectangle(R);
        }
        TextColor = Canvas.Brush.Color;
        if (Selected && Enabled || Selected && !MouseSelected) {
          Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
        }
        else {
          Canvas.Brush.Color = Menu.ColorMap.ShadowColor;
        }
        TmpLocation = Location;
        // The image list comes from the action's list, or else from the owning collection's action
        // manager. The mask is drawn as a shadow at TmpLocation + (3,2), and the glyph is drawn at
        // X + 1. The shadow therefore sits 2 pixels right and 2 pixels down of the glyph.
        if (Selected && Enabled && ActionClient.HasGlyph()) {
          TmpColor = Canvas.Brush.Color;
          TmpImage = new TBitmap();
          try {
            if (ActionClient.Action != null && ActionClient.Action.ActionList != null) {
              il = ActionClient.Action.ActionList.Images;
            }
            else {
              il = ActionClient.OwningCollection.ActionManager.Images;
            }
            if (il != null) {
              Canvas.Brush.Color = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(Menu.ColorMap.SelectedColor, -50);
              TmpImage.Width = il.Width;
              TmpImage.Height = il.Width;
              il.Draw(TmpImage.Canvas, 0, 0, ActionClient.ImageIndex, TDrawingStyle.dsNormal, TImageType.itMask, true);
              Elrevia.Vcl.Units.Windows.DrawState(Canvas.Handle, Canvas.Brush.Handle, null, unchecked((int)TmpImage.Handle), 0, TmpLocation.X + 3, TmpLocation.Y + 2, 0, 0, 132u);
            }
          }
          finally {
            TmpImage.Free();
            Canvas.Brush.Color = TmpColor;
          }
          TmpLocation.X = (TmpLocation.X+1);
          base.DrawGlyph(TmpLocation);
        }
        else {
          // Without the hover shadow, the glyph is drawn at Location + (2,1).
          TmpLocation.X = (TmpLocation.X+2);
          TmpLocation.Y = (TmpLocation.Y+1);
          base.DrawGlyph(TmpLocation);
        }
        Canvas.Brush.Color = TextColor;
      }
    }

    /// <summary>
    /// The brush and pen are snapshotted first, and the recalls are freed in the finally block even
    /// if drawing throws. The separator line runs from x = 32 to the client width at half the
    /// client height. A 3-pixel-high item puts it at y = 1.
    /// </summary>
    protected internal override void DrawSeparator(int Offset) {
      TBrushRecall BrushRecall;
      TPenRecall PenRecall;
      TRect Rect;
      BrushRecall = new TBrushRecall(Canvas.Brush);
      PenRecall = new TPenRecall(Canvas.Pen);
      try {
        if ((ActionClient != null) && ActionClient.Unused() && !Transparent) {
          Canvas.Brush.Style = TBrushStyle.bsSolid;
        }
        else {
          Canvas.Brush.Color = Menu.ColorMap.Color;
          Rect = BoundsRect;
          Elrevia.Vcl.Units.Windows.DrawEdge(Canvas.Handle, ref Rect, 4u, 1u);
          Elrevia.Vcl.Units.Windows.DrawEdge(Canvas.Handle, ref Rect, 4u, 4u);
        }
        Canvas.Pen.Color = Menu.ColorMap.DisabledFontColor;
        Canvas.MoveTo(32, ClientHeight / 2);
        Canvas.LineTo(ClientWidth, ClientHeight / 2);
      }
      finally {
        BrushRecall.Free();
        PenRecall.Free();
      }
    }

    /// <summary>
    /// After the base glyph, draws a right-pointing arrow with pen and brush set to the same font
    /// color, so the arrow is solid. Width 200 and Height 22 put it at (189, 8).
    /// </summary>
    protected internal override void DrawSubMenuGlyph() {
      TCanvas Canvas;
      base.DrawSubMenuGlyph();
      Canvas = this.Canvas;
      Canvas.Pen.Color = Menu.ColorMap.FontColor;
      Canvas.Brush.Color = Canvas.Pen.Color;
      Elrevia.Vcl.Units.GraphUtil.DrawArrow(Canvas, TScrollDirection.sdRight, Elrevia.Vcl.Units.Types.Point(Width - 11, Height / 2 - 3), 3);
    }

    /// <summary>
    /// Shifts text 6 pixels right. DrawShadowedText below applies the same shift, so plain and
    /// shadowed text line up.
    /// </summary>
    protected internal override void DrawText(ref TRect Rect, ref uint Flags, string Text) {
      Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, 6, 0);
      base.DrawText(ref Rect, ref Flags, Text);
    }

    /// <summary>
    /// Replaces the base unused-edge drawing with nothing.
    /// </summary>
    protected internal override void DrawUnusedEdges() {
    }

    protected internal override void DrawShadowedText(TRect Rect, uint Flags, string Text, TColor TextColor, TColor ShadowColor) {
      Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, 6, 0);
      base.DrawShadowedText(Rect, Flags, Text, TextColor, ShadowColor);
    }

    /// <summary>
    /// Moves the glyph down 1 pixel after base layout.
    /// </summary>
    protected internal override void CalcLayout() {
      base.CalcLayout();
      GlyphPos = Elrevia.Vcl.Units.Types.Point(GlyphPos.X, GlyphPos.Y + 1);
    }

    /// <summary>
    /// Separators become 3 pixels high, and other items gain 2 pixels, so a base height of 20
    /// becomes 22. Items without a glyph also have their text moved down 1 pixel.
    /// </summary>
    public override void CalcBounds() {
      TRect Rect;
      base.CalcBounds();
      if (Separator) {
        Height = 3;
      }
      else {
        Height = (Height+2);
      }
      if (!HasGlyph()) {
        Rect = TextBounds;
        Rect.Top = (Rect.Top+1);
        TextBounds = Rect;
      }
    }

    public TXPStyleMenuItem(Component AOwner)
        : base(AOwner) {
    }
    /// <summary>
    /// Class-reference object for TXPStyleMenuItem. It creates the XPStyleMenuItemClass singleton
    /// statically and builds menu items for an owner.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class XPStyleMenuItemFactory : TCustomMenuItem.TCustomMenuItemClass {
      public static XPStyleMenuItemFactory XPStyleMenuItemClass;
      public XPStyleMenuItemFactory() {
        this.FInstanceTypeHandle = typeof(TXPStyleMenuItem).TypeHandle;
        this.FClassParent = TCustomMenuItem.TCustomMenuItemClass.Instance15;
      }
      static XPStyleMenuItemFactory() {
        XPStyleMenuItemClass = new XPStyleMenuItemFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TXPStyleMenuItem).TypeHandle);
      }
      public override object CreateInstance(Component AOwner) {
        object result = new TXPStyleMenuItem(AOwner);
        return result;
      }
    }
    static TXPStyleMenuItem() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  /// <summary>
  /// Uses a fresh TPen as storage and the given pen as reference. The base constructor copies the
  /// pen's state immediately.
  /// </summary>
  [TUnitName("Elrevia.Vcl.Graphics")]
  public class TPenRecall : TRecall {
    public TPenRecall(TPen APen)
        : base(new TPen(), APen) {
    }
    /// <summary>
    /// Its CreateInstance takes a pen and is a new virtual method, not an override of the base
    /// factory's two-argument version.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class PenRecallFactory : TRecall.RecallFactory {
      public static PenRecallFactory PenRecallClass;
      public PenRecallFactory() {
        this.FInstanceTypeHandle = typeof(TPenRecall).TypeHandle;
        this.FClassParent = TRecall.RecallFactory.RecallClass;
      }
      static PenRecallFactory() {
        PenRecallClass = new PenRecallFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TPenRecall).TypeHandle);
      }
      public virtual object CreateInstance(TPen APen) {
        object result = new TPenRecall(APen);
        return result;
      }
    }
    static TPenRecall() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Graphics).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  /// <summary>
  /// FStorage is owned by the recall and freed by Forget. FReference is the watched object and is
  /// not freed here.
  /// </summary>
  [TUnitName("Elrevia.Vcl.Classes")]
  public class TRecall : System.IDisposable {
    internal MarshalByRefObject FStorage;
    internal MarshalByRefObject FReference;
    protected internal bool Disposed_;
    /// <summary>
    /// Store runs at once, so the snapshot reflects the reference as it is at construction.
    /// </summary>
    public TRecall(MarshalByRefObject AStorage, MarshalByRefObject AReference) {
      FStorage = AStorage;
      FReference = AReference;
      Store();
    }

    /// <summary>
    /// Assigns the snapshot back into the reference, then frees the snapshot. If Forget was called
    /// earlier, FReference is null and nothing is restored, which keeps the changes made since.
    /// Disposed_ makes a second call do nothing.
    /// </summary>
    public virtual void Dispose() {
      if (!Disposed_) {
        if (FReference != null) {
          (Elrevia.Delphi.Units.System.HelperCast(FReference, typeof(TPersistentHelper)) as IPersistentObject).Assign(FStorage);
        }
        Forget();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Copies the reference's current state into storage. It can be called again to take a newer
    /// snapshot, and does nothing when the reference is null.
    /// </summary>
    public void Store() {
      if (FReference != null) {
        (Elrevia.Delphi.Units.System.HelperCast(FStorage, typeof(TPersistentHelper)) as IPersistentObject).Assign(FReference);
      }
    }

    /// <summary>
    /// Drops the reference without restoring it and frees the snapshot. After this, Store and
    /// Dispose have nothing left to act on.
    /// </summary>
    public void Forget() {
      FReference = null;
      TObjectHelper.Free(FStorage);
      FStorage = null;
    }

    [Browsable(false)]
    public MarshalByRefObject Reference {
      get {
        var  result = FReference;
        return result;
      }
    }
    /// <summary>
    /// Delegates freeing to TObjectHelper.
    /// </summary>
    public void Free() {
      TObjectHelper.Free(this);
    }
    [return: TAliasType(typeof(ClassReference))]
    public ClassReference ClassType() {
      ClassReference result = TObjectHelper.ClassType(this);
      return result;
    }
    /// <summary>
    /// These class-level helpers take the factory as Self and delegate directly to the matching
    /// TObjectHelper method.
    /// </summary>
    [TMethod(4u)]
    public static string ClassName(RecallFactory Self) {
      string result = TObjectHelper.ClassName(Self);
      return result;
    }
    [TMethod(4u)]
    public static bool ClassNameIs(RecallFactory Self, string Name) {
      bool result = TObjectHelper.ClassNameIs(Self, Name);
      return result;
    }
    [TMethod(4u)]
    [return: TAliasType(typeof(ClassReference))]
    public static ClassReference ClassParent(RecallFactory Self) {
      ClassReference result = TObjectHelper.ClassParent(Self);
      return result;
    }
    [TMethod(4u)]
    public static global::System.Type ClassInfo(RecallFactory Self) {
      global::System.Type result = TObjectHelper.ClassInfo(Self);
      return result;
    }
    [TMethod(4u)]
    public static bool InheritsFrom(RecallFactory Self, ClassReference AClass) {
      bool result = TObjectHelper.InheritsFrom(Self, AClass);
      return result;
    }
    [TMethod(4u)]
    public static MemberInfo MethodAddress(RecallFactory Self, string AName) {
      MemberInfo result = TObjectHelper.MethodAddress(Self, AName);
      return result;
    }
    [TMethod(4u)]
    public static string MethodName(RecallFactory Self, MemberInfo ACode) {
      string result = TObjectHelper.MethodName(Self, ACode);
      return result;
    }
    public object FieldAddress(string AName) {
      object result = TObjectHelper.FieldAddress(this, AName);
      return result;
    }
    public void Dispatch(ref object Message) {
      TObjectHelper.Dispatch(this, ref Message);
    }
    /// <summary>
    /// Root class reference for recalls; unlike the derived factories, it sets no parent class.
    /// CreateInstance takes storage and reference objects explicitly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class RecallFactory : ClassReference {
      public static RecallFactory RecallClass;
      public RecallFactory() {
        this.FInstanceTypeHandle = typeof(TRecall).TypeHandle;
      }
      static RecallFactory() {
        RecallClass = new RecallFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TRecall).TypeHandle);
      }
      public virtual object CreateInstance(MarshalByRefObject AStorage, MarshalByRefObject AReference) {
        object result = new TRecall(AStorage, AReference);
        return result;
      }
    }
    /// <summary>
    /// Runs the Classes unit's class constructor before TRecall is used.
    /// </summary>
    static TRecall() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
    }
  }
}

namespace Elrevia.Vcl {
  /// <summary>
  /// Uses a fresh TBrush as storage and the given brush as reference, so the brush's state is
  /// captured on construction.
  /// </summary>
  [TUnitName("Elrevia.Vcl.Graphics")]
  public class TBrushRecall : TRecall {
    public TBrushRecall(TBrush ABrush)
        : base(new TBrush(), ABrush) {
    }
    /// <summary>
    /// Class-reference object for brush recalls, parented on RecallClass, with a one-argument
    /// CreateInstance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class BrushRecallFactory : TRecall.RecallFactory {
      public static BrushRecallFactory BrushRecallClass;
      public BrushRecallFactory() {
        this.FInstanceTypeHandle = typeof(TBrushRecall).TypeHandle;
        this.FClassParent = TRecall.RecallFactory.RecallClass;
      }
      static BrushRecallFactory() {
        BrushRecallClass = new BrushRecallFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TBrushRecall).TypeHandle);
      }
      public virtual object CreateInstance(TBrush ABrush) {
        object result = new TBrushRecall(ABrush);
        return result;
      }
    }
    static TBrushRecall() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Graphics).TypeHandle);
    }
  }
}
