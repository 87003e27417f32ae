/*
 * Defines three toolbar button controls in a chain of inheritance: a general button with press,
 * toggle and hover tracking, a utility button that draws an arrow and can repeat its click on a
 * timer, and a menu expand button built on the utility button. Mouse and message handlers change
 * the shared fields FState, FDown, FDragging and FMouseInControl, then repaint. Paint draws the
 * background, the frame and, for utility buttons, the arrows. Each class has a nested factory
 * whose static Instance points to its parent's factory through FClassParent, and static
 * constructors force the related unit classes to initialize first.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl
{
  [TUnitName(@"Elrevia.Vcl.ActnMenus")]
  public class TCustomMenuExpandBtn : TCustomUtilityButton
  {
    /// <summary>
    /// Casts the owning action bar to a menu bar, so the button has to sit on a
    /// TCustomActionMenuBar or the cast throws.
    /// </summary>
    internal TCustomActionMenuBar GetMenu()
    {
      TCustomActionMenuBar Result;
      Result = ((TCustomActionMenuBar)ActionBar);
      return Result;
    }

    /// <summary>
    /// Moves the rect down 1 pixel, then shrinks it by 2 on each side horizontally and 4
    /// vertically, so (0,0,20,16) becomes (2,5,18,13). The fill uses the menu's unused colour while
    /// the mouse is over the button and its normal colour otherwise.
    /// </summary>
    protected internal override void DrawBackground(ref TRect PaintRect)
    {
      Elrevia.Vcl.Units.Types.OffsetRect(ref PaintRect, 0, 1);
      Elrevia.Vcl.Units.Windows.InflateRect(ref PaintRect, -2, -4);
      if (MouseInControl)
        Canvas.Brush.Color = Menu.ColorMap.UnusedColor;
      else
        Canvas.Brush.Color = Menu.ColorMap.Color;
      base.DrawBackground(ref PaintRect);
    }

    /// <summary>
    /// Applies the same offset and inset as DrawBackground so the frame lines up with the filled
    /// area.
    /// </summary>
    protected internal override void DrawFrame(TRect ARect, bool Down)
    {
      Elrevia.Vcl.Units.Types.OffsetRect(ref ARect, 0, 1);
      Elrevia.Vcl.Units.Windows.InflateRect(ref ARect, -2, -4);
      base.DrawFrame(ARect, Down);
    }

    /// <summary>
    /// Rejects every drag drop onto the expand button.
    /// </summary>
    protected internal override void DragOver(object Source, Int32 X, Int32 Y, TDragState State, ref bool Accept)
    {
      Accept = false;
    }

    protected internal TCustomActionMenuBar Menu
    {
      get
      {
        TCustomActionMenuBar Result;
        Result = GetMenu();
        return Result;
      }
    }

    /// <summary>
    /// AutoScroll is set to true, so hovering starts the inherited repeat timer. The arrows are
    /// small down-pointing chevrons and the hint comes from a resource string. csNoDesignVisible is
    /// added to the existing style flags.
    /// </summary>
    public TCustomMenuExpandBtn(System.ComponentModel.Component AOwner) : base(AOwner)
    {
      Align = TAlign.alCustom;
      AutoScroll = true;
      ArrowSize = 2;
      Hint = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), @"Elrevia.Vcl.Consts:SExpand");
      ArrowType = TArrowType.atArrows;
      Direction = TScrollDirection.sdDown;
      ControlStyle = ControlStyle | TControlStyle.csNoDesignVisible;
    }

    /// <summary>
    /// Forces the class constructor of the unit class to run before this type is used.
    /// </summary>
    static TCustomMenuExpandBtn()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
    }
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class CustomMenuExpandBtnFactory : TCustomUtilityButton.CustomUtilityButtonFactory
    {
      /// <summary>
      /// Single shared factory, created by the static constructor.
      /// </summary>
      public static TCustomMenuExpandBtn.CustomMenuExpandBtnFactory Instance14;

      public CustomMenuExpandBtnFactory()
      {
        FInstanceTypeHandle = typeof(TCustomMenuExpandBtn).TypeHandle;
        // Links to the utility button factory so the factory chain follows the class inheritance.
        FClassParent = TCustomUtilityButton.CustomUtilityButtonFactory.Instance13;
      }

      static CustomMenuExpandBtnFactory()
      {
        Instance14 = new TCustomMenuExpandBtn.CustomMenuExpandBtnFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMenuExpandBtn).TypeHandle);
      }

      public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
      {
        System.Object Result;
        Result = new TCustomMenuExpandBtn(AOwner);
        return Result;
      }
    }
  }

  [TUnitName(@"Elrevia.Vcl.ActnCtrls")]
  public class TCustomUtilityButton : TCustomButtonControl
  {
    /// <summary>
    /// Arrow size passed to the drawing helpers; DrawArrows also uses it to centre the arrow.
    /// </summary>
    internal int FArrowSize;
    internal TScrollDirection FDirection;
    /// <summary>
    /// Timer owned by this button. It fires OnDelay, which raises Click, and it is freed in
    /// Dispose.
    /// </summary>
    internal TTimer FScrollTimer;
    internal TNotifyEvent FOnClick;
    /// <summary>
    /// Interval in milliseconds used after the first timer tick. The constructor does not set it.
    /// </summary>
    internal int FRepeatRate;
    internal bool FAutoScroll;
    internal TArrowType FArrowType;
    /// <summary>
    /// Setters of this shape only store the value and repaint when it differs, so assigning the
    /// current value causes no repaint.
    /// </summary>
    internal void SetArrowSize([System.Runtime.InteropServices.InAttribute] Int32 Value)
    {
      if (FArrowSize != Value)
      {
        FArrowSize = Value;
        Invalidate();
      }
    }

    internal void SetArrowType([System.Runtime.InteropServices.InAttribute] TArrowType Value)
    {
      if (FArrowType != Value)
      {
        FArrowType = Value;
        Invalidate();
      }
    }

    internal void SetDirection([System.Runtime.InteropServices.InAttribute] TScrollDirection Value)
    {
      if (FDirection != Value)
      {
        FDirection = Value;
        Invalidate();
      }
    }

    /// <summary>
    /// Works out the arrow's anchor from the client size and arrow size, then draws a solid arrow
    /// or a chevron in the current pen. For up or down, Width 20, Height 16 and ArrowSize 2 give X
    /// = 10-2+Offset[0] and Y = 8-1+Offset[0]. Left and right swap which axis uses the half size.
    /// An arrow type other than the two listed draws nothing.
    /// </summary>
    protected internal virtual void DrawArrows()
    {
      int Flags;
      TPoint P = default(TPoint);
      TButtonState State;
      State = TButtonState.bsUp;
      Flags = 0;
      switch (FDirection)
      {
        case TScrollDirection.sdUp:
        case TScrollDirection.sdDown:
          P = Elrevia.Vcl.Units.Types.Point(Width / 2 - FArrowSize + Elrevia.Vcl.Units.ActnCtrls.Offset[Flags], Height / 2 - FArrowSize / 2 + Elrevia.Vcl.Units.ActnCtrls.Offset[State == TButtonState.bsDown ? 1 : 0]);
          break;
        case TScrollDirection.sdLeft:
        case TScrollDirection.sdRight:
          P = Elrevia.Vcl.Units.Types.Point(Width / 2 - FArrowSize / 2 + Elrevia.Vcl.Units.ActnCtrls.Offset[State == TButtonState.bsDown ? 1 : 0], Height / 2 - FArrowSize + Elrevia.Vcl.Units.ActnCtrls.Offset[State == TButtonState.bsDown ? 1 : 0]);
          break;
      }
      switch (FArrowType)
      {
        case TArrowType.atSolid:
          GraphUtil.DrawArrow(Canvas, FDirection, P, FArrowSize);
          break;
        case TArrowType.atArrows:
          GraphUtil.DrawChevron(Canvas, FDirection, P, FArrowSize);
          break;
      }
    }

    /// <summary>
    /// A left press stops the repeat timer, so holding the button down does not keep raising
    /// clicks.
    /// </summary>
    protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, Int32 X, Int32 Y)
    {
      if (Button == TMouseButton.mbLeft)
        FScrollTimer.Enabled = false;
      base.MouseDown(Button, Shift, X, Y);
    }

    /// <summary>
    /// The first tick comes after the 750 ms set in the constructor. If AutoScroll is on, the timer
    /// stays enabled and switches to RepeatRate, so later ticks repeat faster. If it is off, the
    /// timer stops after this one click.
    /// </summary>
    protected internal void OnDelay(System.Object Sender)
    {
      FScrollTimer.Enabled = FAutoScroll;
      if (FAutoScroll)
        FScrollTimer.Interval = (uint)RepeatRate;
      Click();
    }

    [Elrevia.Delphi.MessageMethod(45075)]
    public virtual void CMMouseEnter(ref TMessage Message)
    {
      base.CMMouseEnter(ref Message);
      // Hovering starts repeated clicks only when AutoScroll is set.
      if (FAutoScroll)
        FScrollTimer.Enabled = true;
    }

    [Elrevia.Delphi.MessageMethod(45076)]
    public virtual void CMMouseLeave(ref TMessage Message)
    {
      base.CMMouseLeave(ref Message);
      // Leaving the button always stops the timer, whatever AutoScroll is.
      FScrollTimer.Enabled = false;
    }

    protected internal override void Paint()
    {
      base.Paint();
      // The pen colour set here is the one DrawArrows uses, so it has to be set before the arrows
      // are drawn.
      Canvas.Pen.Color = ActionBar.ColorMap.FontColor;
      DrawArrows();
    }

    public TCustomUtilityButton(System.ComponentModel.Component AOwner) : base(AOwner)
    {
      FAutoScroll = false;
      FArrowSize = 2;
      FArrowType = TArrowType.atArrows;
      // The timer is created disabled, so it ticks only after a mouse enter with AutoScroll on.
      FScrollTimer = new TTimer(this);
      FScrollTimer.Enabled = false;
      FScrollTimer.OnTimer += OnDelay;
      FScrollTimer.Interval = 750;
    }

    /// <summary>
    /// Disposed_ makes repeated calls do nothing. FreeAndNil takes an object reference, so the
    /// timer goes through a temporary variable and the result is cast back, leaving the field null.
    /// </summary>
    public override void Dispose()
    {
      if (!Disposed_)
      {
        System.Object tempRefparam = FScrollTimer;
        SysUtils.FreeAndNil(ref tempRefparam);
        FScrollTimer = tempRefparam as TTimer;
        base.Dispose();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Overrides the base Click without calling it, so a utility button only raises its own OnClick
    /// and is not marked selected.
    /// </summary>
    protected internal override void Click()
    {
      if (FOnClick != null)
        FOnClick(this);
    }

    [System.ComponentModel.Browsable(false)]
    public bool AutoScroll
    {
      get
      {
        bool Result;
        Result = FAutoScroll;
        return Result;
      }
      set
      {
        FAutoScroll = value;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public Int32 ArrowSize
    {
      get
      {
        Int32 Result;
        Result = FArrowSize;
        return Result;
      }
      [param: System.Runtime.InteropServices.InAttribute]
      set
      {
        SetArrowSize(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public TArrowType ArrowType
    {
      get
      {
        TArrowType Result;
        Result = FArrowType;
        return Result;
      }
      [param: System.Runtime.InteropServices.InAttribute]
      set
      {
        SetArrowType(value);
      }
    }

    /// <summary>
    /// Passes straight through to the inherited Color; stored_Color likewise defers to the base
    /// decision.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public TColor get_Color()
    {
      TColor Result;
      Result = base.Color;
      return Result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Color(TColor Value)
    {
      base.Color = Value;
    }

    public bool stored_Color()
    {
      bool Result;
      Result = base.stored_Color();
      return Result;
    }

    [System.ComponentModel.Browsable(false)]
    public TScrollDirection Direction
    {
      get
      {
        TScrollDirection Result;
        Result = FDirection;
        return Result;
      }
      [param: System.Runtime.InteropServices.InAttribute]
      set
      {
        SetDirection(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public Int32 RepeatRate
    {
      get
      {
        Int32 Result;
        Result = FRepeatRate;
        return Result;
      }
      set
      {
        FRepeatRate = value;
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnClick()
    {
      TNotifyEvent Result;
      Result = FOnClick;
      return Result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void set_OnClick(TNotifyEvent Value)
    {
      FOnClick = Value;
    }

    /// <summary>
    /// Holds a single handler, not a multicast list. Adding replaces any earlier handler, and
    /// removing clears it only if the same delegate instance is passed.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public event TNotifyEvent OnClick
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        set_OnClick(value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        if (object.ReferenceEquals(get_OnClick(), value))
          set_OnClick(null);
      }
    }
    /// <summary>
    /// Makes sure the unit class holding shared tables such as Offset is initialized before this
    /// class is used.
    /// </summary>
    static TCustomUtilityButton()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class CustomUtilityButtonFactory : TCustomButtonControl.CustomButtonControlFactory
    {
      /// <summary>
      /// Shared factory instance, linked to the button control factory as its parent.
      /// </summary>
      public static TCustomUtilityButton.CustomUtilityButtonFactory Instance13;
      public CustomUtilityButtonFactory()
      {
        FInstanceTypeHandle = typeof(TCustomUtilityButton).TypeHandle;
        FClassParent = TCustomButtonControl.CustomButtonControlFactory.Instance11;
      }

      static CustomUtilityButtonFactory()
      {
        Instance13 = new TCustomUtilityButton.CustomUtilityButtonFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomUtilityButton).TypeHandle);
      }

      public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
      {
        System.Object Result;
        Result = new TCustomUtilityButton(AOwner);
        return Result;
      }
    }
  }

  [TUnitName(@"Elrevia.Vcl.ActnCtrls")]
  public class TCustomButtonControl : TCustomActionControl
  {
    internal bool FAllowAllUp;
    /// <summary>
    /// True while the button is latched down as a grouped toggle. It is only changed through
    /// SetDown.
    /// </summary>
    internal bool FDown;
    /// <summary>
    /// Set by a left press and cleared on release, so MouseMove and MouseUp only track presses that
    /// started on this button.
    /// </summary>
    internal bool FDragging;
    /// <summary>
    /// Hover flag kept by the mouse enter and leave handlers and by UpdateTracking. Drawing code
    /// reads it to choose hover colours.
    /// </summary>
    internal bool FMouseInControl;
    internal TMouseButton FTrackButton;
    protected internal bool FFlat;
    /// <summary>
    /// Visual state: bsUp, bsDown while pressed, or bsExclusive while latched down.
    /// </summary>
    protected internal TButtonState FState;
    /// <summary>
    /// A button that is not grouped can never be down, so true becomes false. Once down, it can
    /// only be released when AllowAllUp is set. With FDown true and FAllowAllUp false, assigning
    /// false changes nothing. Going down sets bsExclusive, and going up sets bsUp and repaints at
    /// once.
    /// </summary>
    internal void SetDown(bool Value)
    {
      if (!IsGrouped())
        Value = false;
      if (Value != FDown)
      {
        if (!FDown || FAllowAllUp)
        {
          FDown = Value;
          if (Value)
          {
            if (FState == TButtonState.bsUp)
              Invalidate();
            FState = TButtonState.bsExclusive;
          }
          else
          {
            FState = TButtonState.bsUp;
            Repaint();
          }
        }
      }
    }

    internal void SetAllowAllUp(bool Value)
    {
      if (FAllowAllUp != Value)
        FAllowAllUp = Value;
    }

    /// <summary>
    /// Does nothing while the component is being destroyed, or unless the button is flat and
    /// enabled. It checks whether the control under the cursor is this button and repaints to
    /// match.
    /// </summary>
    internal void UpdateTracking()
    {
      if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDestroying) == 0)
      {
        if (FFlat && Enabled)
        {
          TPoint CursorPos;
          Elrevia.Vcl.Units.Windows.GetCursorPos(out CursorPos);
          FMouseInControl = object.Equals(Elrevia.Vcl.Units.Controls.FindDragTarget(CursorPos, true), this);
          Invalidate();
        }
      }
    }

    internal void SetFlat([System.Runtime.InteropServices.InAttribute] bool Value)
    {
      if (FFlat != Value)
      {
        FFlat = Value;
        Invalidate();
      }
    }

    internal void SetState([System.Runtime.InteropServices.InAttribute] TButtonState Value)
    {
      if (FState != Value)
      {
        FState = Value;
        Invalidate();
      }
    }

    /// <summary>
    /// A checked button that is not hovered gets a pattern brush mixing its colour with a highlight
    /// of that colour, so it looks different from an unchecked one.
    /// </summary>
    protected internal override void DrawBackground(ref TRect PaintRect)
    {
      if (IsChecked() && !MouseInControl)
        Canvas.Brush.Bitmap = Graphics.AllocPatternBitmap(Canvas.Brush.Color, GraphUtil.GetHighLightColor(Canvas.Brush.Color, 19));
      base.DrawBackground(ref PaintRect);
    }

    protected internal virtual void DrawFrame(TRect ARect, bool Down)
    {
    }

    protected internal override bool GetShowShortCut()
    {
      bool Result;
      Result = false;
      return Result;
    }

    /// <summary>
    /// After streaming, the linked action is applied again, so the action's properties reach the
    /// button even though they were set while loading.
    /// </summary>
    protected internal override void Loaded()
    {
      base.Loaded();
      if (Action != null)
        ActionChange(Action, true);
    }

    /// <summary>
    /// Only a left press on an enabled button starts tracking. A button already latched down keeps
    /// its exclusive look instead of switching to bsDown.
    /// </summary>
    protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, Int32 X, Int32 Y)
    {
      base.MouseDown(Button, Shift, X, Y);
      if (Button == TMouseButton.mbLeft && Enabled)
      {
        if (!FDown)
        {
          State = TButtonState.bsDown;
          Invalidate();
        }
        FDragging = true;
      }
    }

    /// <summary>
    /// While dragging, the state follows the pointer: inside the client area (X from 0 to
    /// ClientWidth-1, Y from 0 to ClientHeight) it is bsDown, or bsExclusive if latched; outside it
    /// is bsUp, or bsExclusive if latched. State is only set when it changes, which avoids
    /// repaints. With no drag and no hover flag, UpdateTracking checks the hover state again.
    /// </summary>
    protected internal override void MouseMove(TShiftState Shift, Int32 X, Int32 Y)
    {
      base.MouseMove(Shift, X, Y);
      if (FDragging)
      {
        TButtonState Flags;
        if (!FDown)
          Flags = TButtonState.bsUp;
        else
          Flags = TButtonState.bsExclusive;
        if (X >= 0 && X < ClientWidth && Y >= 0 && Y <= ClientHeight)
        {
          if (FDown)
            Flags = TButtonState.bsExclusive;
          else
            Flags = TButtonState.bsDown;
        }
        if (Flags != FState)
          State = Flags;
      }
      else if (!MouseInControl)
        UpdateTracking();
    }

    /// <summary>
    /// Only releases that end a drag started here are handled, and a click needs the pointer to be
    /// inside the same area MouseMove uses.
    /// </summary>
    protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, Int32 X, Int32 Y)
    {
      bool DoClick;
      base.MouseUp(Button, Shift, X, Y);
      if (FDragging)
      {
        FDragging = false;
        if (X < 0 || X >= ClientWidth || Y < 0 || Y > ClientHeight)
          DoClick = false;
        else
          DoClick = true;
        // Actions with no group, or auto-check actions that are already checked, are not latched.
        // The button just returns to up and clears its hover flag. Any other button toggles Down
        // when released inside. When released outside, it keeps or restores the latched look.
        if (ActionClient != null && ActionClient.Action is TCustomAction
          && (((ActionClient.Action as TCustomAction).GroupIndex == 0) || (((ActionClient.Action as TCustomAction).AutoCheck) && ((ActionClient.Action as TCustomAction).Checked))))
        {
          FState = TButtonState.bsUp;
          FMouseInControl = false;
          if (DoClick)
          {
            switch (FState)
            {
              case TButtonState.bsDown:
              case TButtonState.bsExclusive:
                break;
              default:
                Invalidate();
                break;
            }
          }
        }
        else
        {
          if (DoClick)
          {
            SetDown(!FDown);
            if (FDown)
              Repaint();
          }
          else
          {
            if (FDown)
              FState = TButtonState.bsExclusive;
            Repaint();
          }
        }
        // Click runs after the state update, so handlers see the new Down value, and
        // UpdateTracking then sets the hover state again.
        if (DoClick)
        {
          Click();
        }
        UpdateTracking();
      }
    }

    /// <summary>
    /// Separators get no frame. Other buttons draw the frame pressed when checked or currently in
    /// bsDown.
    /// </summary>
    protected internal override void Paint()
    {
      base.Paint();
      if (!Separator)
      {
        Canvas.Pen.Width = 1;
        bool Flags;
        if (!IsChecked() && FState != TButtonState.bsDown)
          Flags = false;
        else
          Flags = true;
        DrawFrame(ClientRect, Flags);
      }
    }

    /// <summary>
    /// Can disable the button but never enable it. It stays enabled only if it already was, has a
    /// client item and is not a separator.
    /// </summary>
    protected internal override void SetActionClient(TActionClientItem Value)
    {
      base.SetActionClient(Value);
      bool Flags;
      if (!Enabled || Value == null || Separator)
        Flags = false;
      else
        Flags = true;
      Enabled = Flags;
    }

    /// <summary>
    /// After any layout change, the gap between glyph and caption is reset to 4.
    /// </summary>
    protected internal override void SetGlyphLayout([System.Runtime.InteropServices.InAttribute] TButtonLayout Value)
    {
      base.SetGlyphLayout(Value);
      Spacing = 4;
    }

    /// <summary>
    /// Selecting or deselecting drops the hover flag, so hover colours do not stay after selection.
    /// </summary>
    protected internal override void SetSelected(bool Value)
    {
      base.SetSelected(Value);
      FMouseInControl = false;
    }

    /// <summary>
    /// A double click is raised only while the button is latched down.
    /// </summary>
    [Elrevia.Delphi.MessageMethod(515)]
    public virtual void WMLButtonDblClk(ref TWMMouse Message)
    {
      base.WMLButtonDblClk(ref Message);
      if (FDown)
        DblClick();
    }

    /// <summary>
    /// The handler takes an object reference, so the message goes through a temporary variable and
    /// is cast back afterwards.
    /// </summary>
    [Elrevia.Delphi.MessageMethod(45062)]
    public virtual void CMDialogChar(ref TWMKey Message)
    {
      System.Object TempRefparam1;
      TempRefparam1 = Message;
      DefaultHandler(ref TempRefparam1);
      Message = TempRefparam1 as TWMKey;
    }

    [Elrevia.Delphi.MessageMethod(45068)]
    public virtual void CMEnabledChanged(ref TMessage Message)
    {
      UpdateTracking();
      base.CMEnabledChanged(ref Message);
    }

    [Elrevia.Delphi.MessageMethod(45074)]
    public virtual void CMTextChanged(ref TMessage Message)
    {
      // Separators ignore text changes and take a fixed size instead: 8 pixels wide on a
      // horizontal bar, otherwise 6 pixels high, including when there is no bar.
      if (Separator)
      {
        if (ActionBar != null)
        {
          switch (ActionBar.Orientation)
          {
            case TBarOrientation.boLeftToRight:
            case TBarOrientation.boRightToLeft:
              Width = 8;
              break;
            default:
              Height = 6;
              break;
          }
        }
        else
          Height = 6;
      }
      else
        base.CMTextChanged(ref Message);
    }

    [Elrevia.Delphi.MessageMethod(45075)]
    public virtual void CMMouseEnter(ref TMessage Message)
    {
      base.CMMouseEnter(ref Message);
      // Hover starts only on flat, enabled buttons that are not already hovered, and only when no
      // window has mouse capture.
      if (FFlat && !FMouseInControl && Enabled && Elrevia.Vcl.Units.Windows.GetCapture() == 0)
      {
        FMouseInControl = true;
        Repaint();
      }
    }

    [Elrevia.Delphi.MessageMethod(45076)]
    public virtual void CMMouseLeave(ref TMessage Message)
    {
      base.CMMouseLeave(ref Message);
      // Leaving also ends any drag and returns an unchecked button to up, so a release outside the
      // button does not find a drag still running.
      if (FFlat && FMouseInControl && Enabled)
      {
        FMouseInControl = false;
        if (!IsChecked())
          FState = TButtonState.bsUp;
        FDragging = false;
        Invalidate();
      }
    }

    /// <summary>
    /// At run time the large glyph moves 1 pixel right and down while pressed or checked, so it
    /// looks pushed in. In the designer it stays in place.
    /// </summary>
    protected internal override void DrawLargeGlyph(TPoint Location)
    {
      TPoint P;
      P = Location;
      if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0)
      {
        if (FState == TButtonState.bsDown || IsChecked())
        {
          P.X = P.X + 1;
          P.Y = P.Y + 1;
        }
      }
      base.DrawLargeGlyph(P);
    }

    protected internal bool MouseInControl
    {
      get
      {
        bool Result;
        Result = FMouseInControl;
        return Result;
      }
    }

    public TCustomButtonControl(System.ComponentModel.Component AOwner) : base(AOwner)
    {
      // Replaces the inherited style flags with only double clicks and parent background, instead
      // of adding to them.
      ControlStyle = TControlStyle.csDoubleClicks | TControlStyle.csParentBackground;
      FFlat = true;
      FState = TButtonState.bsUp;
    }

    /// <summary>
    /// Adds one pixel to whatever width the base calculation produced.
    /// </summary>
    public override void CalcBounds()
    {
      base.CalcBounds();
      Width = Width + 1;
    }

    /// <summary>
    /// Marks the button selected before the base click processing runs.
    /// </summary>
    protected internal override void Click()
    {
      SetSelected(true);
      base.Click();
    }

    /// <summary>
    /// The internal layout depends on size, so it is recalculated after every bounds change.
    /// </summary>
    public override void SetBounds(Int32 ALeft, Int32 ATop, Int32 AWidth, Int32 AHeight)
    {
      base.SetBounds(ALeft, ATop, AWidth, AHeight);
      CalcLayout();
    }

    [System.ComponentModel.Browsable(false)]
    public bool AllowAllUp
    {
      get
      {
        bool Result;
        Result = FAllowAllUp;
        return Result;
      }
      set
      {
        SetAllowAllUp(value);
      }
    }

    /// <summary>
    /// Passes straight through to the inherited Caption; stored_Caption defers to the base
    /// decision.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: TCaption]
    public string get_Caption()
    {
      string Result;
      Result = base.Caption;
      return Result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Caption([System.Runtime.InteropServices.InAttribute][TCaption] string Value)
    {
      base.Caption = Value;
    }

    public bool stored_Caption()
    {
      bool Result;
      Result = base.stored_Caption();
      return Result;
    }

    /// <summary>
    /// Goes through SetDown, so the grouping and AllowAllUp rules apply to assignments from outside
    /// too.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public bool Down
    {
      get
      {
        bool Result;
        Result = FDown;
        return Result;
      }
      set
      {
        SetDown(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public bool Flat
    {
      get
      {
        bool Result;
        Result = FFlat;
        return Result;
      }
      [param: System.Runtime.InteropServices.InAttribute]
      set
      {
        SetFlat(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public bool ShowCaption
    {
      get
      {
        bool Result;
        Result = base.ShowCaption;
        return Result;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public bool ShowShortCut
    {
      get
      {
        bool Result;
        Result = base.ShowShortCut;
        return Result;
      }
    }

    /// <summary>
    /// Assigning through this property repaints only on a real change, unlike the direct FState
    /// writes used inside the mouse handlers.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public TButtonState State
    {
      get
      {
        TButtonState Result;
        Result = FState;
        return Result;
      }
      [param: System.Runtime.InteropServices.InAttribute]
      set
      {
        SetState(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public TMouseButton TrackButton
    {
      get
      {
        TMouseButton Result;
        Result = FTrackButton;
        return Result;
      }
      set
      {
        FTrackButton = value;
      }
    }
    static TCustomButtonControl()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class CustomButtonControlFactory : TCustomActionControl.ActionControlFactory
    {
      /// <summary>
      /// Shared factory instance, linked to the action control factory as its parent.
      /// </summary>
      public static TCustomButtonControl.CustomButtonControlFactory Instance11;
      public CustomButtonControlFactory()
      {
        FInstanceTypeHandle = typeof(TCustomButtonControl).TypeHandle;
        FClassParent = TCustomActionControl.ActionControlFactory.Instance6;
      }

      static CustomButtonControlFactory()
      {
        Instance11 = new TCustomButtonControl.CustomButtonControlFactory();
        // Forces the button's own static initialization once the factory exists.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomButtonControl).TypeHandle);
      }

      public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
      {
        System.Object Result;
        Result = new TCustomButtonControl(AOwner);
        return Result;
      }
    }
  }
}
