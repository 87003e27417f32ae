/*
 * Implements a docking action toolbar that, when not auto-sizing, hides the controls that no
 * longer fit and offers them through a drop-down scroll button. Each bounds change on such a bar
 * runs HideUnusedItems. That method uses ItemDoesNotFit to compare the last visible control with
 * the scroll button's bounds, then hides one control by pushing it onto FHiddenItems or restores
 * the most recently hidden one. FHideLevel suspends this while Reset and SetOrientation unhide
 * everything and rebuild, and EnableHiding reruns it once the level is back at zero. Clicking the
 * scroll button copies the hidden items into a temporary customize popup, shows it and frees it
 * again.
 */
namespace Elrevia.Vcl
{
  using Elrevia.Delphi;
  using Elrevia.Delphi.System;
  using System;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  
  [TUnitName("Elrevia.Vcl.ActnCtrls")]
  public class TCustomActionToolBar : TCustomActionDockBar
  {
    
    /// <summary>
    /// Stack of controls hidden for lack of room, with the most recently hidden on top. It is
    /// created on the first hide and freed once it empties, so null means nothing is hidden.
    /// </summary>
    internal TStack FHiddenItems;
    /// <summary>
    /// Nesting depth of DisableHiding calls; while it is above zero, HideUnusedItems returns at
    /// once.
    /// </summary>
    internal int FHideLevel;
    /// <summary>
    /// Customize popup currently on screen. It is non-null only inside ScrollBtnClick, which checks
    /// it to avoid opening a second popup.
    /// </summary>
    internal TCustomActionBar FPopupBar;
    /// <summary>
    /// Drop-down button that reserves space at the bar's end; SetupDropDownBtn creates it only for
    /// a fixed-size bar that has an action client.
    /// </summary>
    internal TCustomToolScrollBtn FScrollBtn;
    /// <summary>
    /// Darker and lighter variants of the bar color, recomputed on every color change.
    /// </summary>
    internal TColor FShadowClr;
    internal TColor FHighlightClr;
    
    [Elrevia.Delphi.MessageMethod(0xb00d)]
    public virtual void CMColorchanged(ref TMessage Message)
    {
      
      // The base handler runs first so that Color already holds the new value when the two shades
      // are derived, 85 luma steps below and above it.
      base.CMColorChanged(ref Message);
      FShadowClr = Units.GraphUtil.ColorAdjustLuma(this.Color, -85, false);
      FHighlightClr = Units.GraphUtil.ColorAdjustLuma(this.Color, 85, false);
    }
    
    public TCustomActionToolBar(Component AOwner) : base(AOwner)
    {
      
      // Defaults: docked along the top, 29 pixels high, no edge borders, and separators enabled in
      // both directions between wrapped rows.
      this.Align = TAlign.alTop;
      this.Height = 29;
      this.HorzMargin = 1;
      this.EdgeBorders = (TEdgeBorders) (0);
      this.EdgeInner = TEdgeStyle.esRaised;
      this.EdgeOuter = TEdgeStyle.esNone;
      this.HorzSeparator = true;
      this.VertSeparator = true;
    }
    
    static TCustomActionToolBar()
    {
      // Forces the ActnCtrls unit's static initialization before the first toolbar is used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }
    
    public override void Dispose()
    {
      
      // Disposed_ makes repeated calls harmless, and the owned helpers are freed before the base
      // teardown. FreeAndNil works on a local object reference, so its result is cast back to
      // clear the field.
      if (!Disposed_)
      {
        {
          
          Object Obj = this.FHiddenItems;
          Units.SysUtils.FreeAndNil(ref Obj);
          this.FHiddenItems = Obj as TStack;
        }
        if ((Object) (this.FScrollBtn) != null)
        {
          
          {
            
            Object Obj = this.FScrollBtn;
            Units.SysUtils.FreeAndNil(ref Obj);
            this.FScrollBtn = Obj as TCustomToolScrollBtn;
          }
        }
        base.Dispose();
        Disposed_ = true;
      }
    }
    
    internal int GetHiddenCount()
    {
      int Result;
      
      // Returns 0 when no stack exists.
      Result = 0;
      if ((Object) (this.FHiddenItems) != null)
      {
        Result = this.FHiddenItems.Count();
      }
      return Result;
    }
    
    public override TCustomActionControl CreateControl(TActionClientItem AnItem)
    {
      TCustomActionControl Result;
      
      // The base builds the control; every toolbar control then gets Spacing 3 and a 4-pixel
      // margin on each side.
      Result = base.CreateControl(AnItem);
      Result.Spacing = 3;
      Result.Margins = Units.Types.Rect(4, 4, 4, 4);
      // Layout and icon size come from the bar's action client when one is assigned; the cast
      // requires that client to be a TActionBarItem.
      if ((Object) (this.ActionClient) != null)
      {
        Result.GlyphLayout = ((TActionBarItem) (this.ActionClient)).GlyphLayout;
        Result.SmallIcon = this.ActionClient.Items.SmallIcons;
      }
      return Result;
    }
    
    protected internal override void AutoSizingChanged()
    {
      
      base.AutoSizingChanged();
      // Turning auto-sizing off creates the scroll button for overflow. Turning it on shows every
      // hidden control, frees the stack and the button, and calls Resize to recompute the layout.
      if (!this.AutoSizing)
      {
        this.SetupDropDownBtn();
      }
      else
      {
        while (this.FHiddenItems != null && this.FHiddenItems.Count() > 0)
        {
          ((TCustomActionControl) (this.FHiddenItems.Pop())).Visible = true;
        }
        {
          
          Object Obj = this.FHiddenItems;
          Units.SysUtils.FreeAndNil(ref Obj);
          this.FHiddenItems = Obj as TStack;
        }
        {
          
          Object Obj = this.FScrollBtn;
          Units.SysUtils.FreeAndNil(ref Obj);
          this.FScrollBtn = Obj as TCustomToolScrollBtn;
        }
        ((TCustomActionBar) this).Resize();
      }
    }
    
    /// <summary>
    /// Returns the widest item width in pixels, or -1 for an empty bar; for widths 23, 40 and 31 it
    /// returns 40.
    /// </summary>
    protected internal int CalcButtonWidth()
    {
      int Result = default(int);
      
      int Index, Last;
      
      
      Result = -1;
      for (Index = 0, Last = this.ItemCount() - 1; Index <= Last; Index++)
      {
        if (this[Index].Width > Result)
        {
          Result = this[Index].Width;
        }
      }
      return Result;
    }
    
    protected internal void DisableHiding()
    {
      
      
      // Calls nest and must be paired with EnableHiding, as Reset and SetOrientation do in
      // try/finally.
      this.FHideLevel++;
    }
    
    protected internal override void DrawBackground()
    {
      TActionClientItem LastItem = default(TActionClientItem);
      
      int Row, LastRow;
      
      
      base.DrawBackground();
      // Row separators matter only when auto-sizing has wrapped items onto several rows, which
      // shows up as the first and last item controls having different tops.
      if (this.ItemCount() == 0 || !this.AutoSizing)
      {
        return;
      }
      {
        
        TActionClientItem FirstItem = this.FindFirst();
        LastItem = this.FindLast();
        if ((Object) (FirstItem) == null || (Object) (LastItem) == null || (Object) (FirstItem.Control) == null || (Object) (LastItem.Control) == null || FirstItem.Control.Top == LastItem.Control.Top)
        {
          return;
        }
      }
      if (this.HorzSeparator)
      {
        if ((TBarOrientation) (this.Orientation) == TBarOrientation.boLeftToRight || (TBarOrientation) (this.Orientation) == TBarOrientation.boRightToLeft)
        {
          
          // Horizontal bars get one line between each pair of rows at 2*VertMargin + H +
          // (Row-1)*(2*VertMargin + 2 + H) + 1, where H is the last item's height for every row.
          // With VertMargin 2 and H 22, rows 1 and 2 give 27 and 53; the 2 matches the separator's
          // two-pixel thickness.
          for (Row = 1, LastRow = this.VRowCount - 1; Row <= LastRow; Row++)
          {
            this.DrawSeparator((this.VertMargin << 1) + LastItem.Control.Height + (Row - 1) * ((this.VertMargin << 1) + 2 + LastItem.Control.Height) + 1, 2);
          }
        }
      }
      if (this.VertSeparator)
      {
        if ((TBarOrientation) (this.Orientation) >= TBarOrientation.boTopToBottom && (TBarOrientation) (this.Orientation) <= TBarOrientation.boBottomToTop)
        {
          
          // Vertical bars use the same formula, with HorzMargin and the last item's width, to
          // place lines between columns.
          for (Row = 1, LastRow = this.HRowCount - 1; Row <= LastRow; Row++)
          {
            this.DrawSeparator((this.HorzMargin << 1) + LastItem.Control.Width + (Row - 1) * ((this.HorzMargin << 1) + 2 + LastItem.Control.Width) + 1, 2);
          }
        }
      }
    }
    
    protected internal virtual void DrawSeparator([In]
                                                  int Pos, [In]
                                                  int Offset)
    {
      
      TCanvas ACanvas = default(TCanvas);
      TPoint StartPoint = default(TPoint);
      TPoint EndPoint = default(TPoint);
      
      
      // Vertical orientations separate columns, so the line runs top to bottom at x = Pos - 1,
      // with Offset trimming both ends. Otherwise the line spans the width between the left and
      // right banners at y = Pos - 1.
      if ((TBarOrientation) (this.Orientation) >= TBarOrientation.boTopToBottom && (TBarOrientation) (this.Orientation) <= TBarOrientation.boBottomToTop)
      {
        StartPoint = Units.Types.Point(Pos - 1, Offset - 1);
        EndPoint = Units.Types.Point(Pos - 1, this.ClientHeight - Offset + 1);
      }
      else
      {
        StartPoint = Units.Types.Point(Offset + this.GetBannerWidth(TBarEdge.beLeft), Pos - 1);
        EndPoint = Units.Types.Point(this.ClientWidth - Offset - this.GetBannerWidth(TBarEdge.beRight), Pos - 1);
      }
      {
        
        ACanvas = this.Canvas;
        ACanvas.Pen.Width = 1;
        // The line is two pixels wide: ShadowColor on Pos - 1, then UnusedColor one pixel further.
        ACanvas.Pen.Color = this.ColorMap.ShadowColor;
        ACanvas.MoveTo(StartPoint.X, StartPoint.Y);
        ACanvas.LineTo(EndPoint.X, EndPoint.Y);
      }
      ACanvas.Pen.Color = this.ColorMap.UnusedColor;
      // Equal X coordinates mean a vertical line, so the second pixel shifts right; otherwise it
      // shifts down.
      if (StartPoint.X == EndPoint.X)
      {
        ACanvas.MoveTo(StartPoint.X + 1, StartPoint.Y);
        ACanvas.LineTo(StartPoint.X + 1, EndPoint.Y);
      }
      else
      {
        ACanvas.MoveTo(StartPoint.X, StartPoint.Y + 1);
        ACanvas.LineTo(EndPoint.X, EndPoint.Y + 1);
      }
    }
    
    protected internal void EnableHiding()
    {
      
      // Extra calls at level zero are ignored. Leaving the outermost level reruns hiding so the
      // overflow catches up with changes made in the meantime.
      if (this.FHideLevel > 0)
      {
        this.FHideLevel--;
        if (this.FHideLevel == 0)
        {
          this.HideUnusedItems();
        }
      }
    }
    
    [return: TAliasType(typeof(TCustomActionControl.ActionControlFactory))]
    protected internal override TCustomActionControl.ActionControlFactory GetControlClass(TActionClientItem AnItem)
    {
      TCustomActionControl.ActionControlFactory Result = default(TCustomActionControl.ActionControlFactory);
      
      
      // The bar's style chooses the control type for each item.
      Result = this.Style().GetControlClass(this, AnItem);
      return Result;
    }
    
    [return: TAliasType(typeof(TCustomToolScrollBtn.ToolScrollBtnFactoryBase))]
    protected internal TCustomToolScrollBtn.ToolScrollBtnFactoryBase GetScrollBtnClass()
    {
      TCustomToolScrollBtn.ToolScrollBtnFactoryBase Result = default(TCustomToolScrollBtn.ToolScrollBtnFactoryBase);
      
      // Both this and GetPopupClass require the style to be a TActionBarStyleEx; otherwise the
      // cast throws.
      TActionBarStyleEx Style = (TActionBarStyleEx) (this.Style());
      Result = Style.GetScrollBtnClass();
      return Result;
    }
    
    [return: TAliasType(typeof(TCustomActionBar.ActionBarClass))]
    protected internal virtual TCustomActionBar.ActionBarClass GetPopupClass()
    {
      TCustomActionBar.ActionBarClass Result = default(TCustomActionBar.ActionBarClass);
      
      TActionBarStyleEx Style = (TActionBarStyleEx) (this.Style());
      Result = Style.GetPopupClass(this);
      return Result;
    }
    
    protected internal void HideUnusedItems()
    {
      
      // Skipped while auto-sizing or while hiding is disabled.
      if (this.AutoSizing || this.FHideLevel > 0)
      {
        return;
      }
      ToolBarLayoutState State = new ToolBarLayoutState();
      if ((Object) (this.FScrollBtn) != null)
      {
        State.ScrollBtnBounds = this.FScrollBtn.BoundsRect;
      }
      else
      {
        // With no scroll button, the reserved bounds are an empty rectangle.
        State.ScrollBtnBounds = Units.Types.EmptyRect;
      }
      State.LastItem = this.FindLastVisibleItem();
      if ((Object) (State.LastItem) == null)
      {
        return;
      }
      // When the last visible control overlaps the button, at most one control is hidden per call:
      // the least used one when HideUnused is set, otherwise the last one. Nothing is hidden when
      // the last visible item is also the first, so a single remaining item stays.
      if (ItemDoesNotFit(this, ref State, State.LastItem.Control))
      {
        TActionClientItem AItem = default(TActionClientItem);
        if (this.ActionClient.Items.HideUnused)
        {
          AItem = this.FindLeastUsedItem(true);
        }
        else
        {
          AItem = State.LastItem;
        }
        if ((Object) (AItem) != null && AItem.Visible && !object.Equals(State.LastItem, this.FindFirstVisibleItem()))
        {
          // The stack and the scroll button are created together on the first hide.
          if (this.FHiddenItems == null)
          {
            this.FHiddenItems = new HiddenItemStack();
            this.SetupDropDownBtn();
          }
          // At design time csNoDesignVisible keeps the control hidden in the designer as well; the
          // flag is cleared again on restore.
          if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
          {
            AItem.Control.ControlStyle = AItem.Control.ControlStyle | TControlStyle.csNoDesignVisible;
          }
          this.FHiddenItems.Push(AItem.Control);
          AItem.Control.Visible = false;
        }
      }
      else if (this.FHiddenItems != null && this.FHiddenItems.Count() > 0 && !ItemDoesNotFit(this, ref State, this.FHiddenItems.Peek() as TCustomActionControl))
      {
        // Otherwise the most recently hidden control is restored if it would fit after the last
        // visible one. It is popped and shown only when its action client is visible.
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
        {
          TControl HiddenControl = this.FHiddenItems.Peek() as TControl;
          HiddenControl.ControlStyle = HiddenControl.ControlStyle & ~TControlStyle.csNoDesignVisible;
        }
        if (((TCustomActionControl) (this.FHiddenItems.Peek())).ActionClient.Visible)
        {
          ((TCustomActionControl) (this.FHiddenItems.Pop())).Visible = true;
        }
        // An emptied stack is freed so that HiddenCount and the null checks read as nothing
        // hidden.
        if (this.FHiddenItems != null && this.FHiddenItems.Count() == 0)
        {
          
          Object Obj = this.FHiddenItems;
          Units.SysUtils.FreeAndNil(ref Obj);
          this.FHiddenItems = Obj as TStack;
        }
      }
      if ((Object) (this.FScrollBtn) != null)
      {
        // The button is disabled at design time, and also when nothing is hidden and the action
        // manager has no default action bars.
        if (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0) || (this.HiddenCount <= 0 && (Object) (this.ActionManager.DefaultActionBars) == null))
        {
          this.FScrollBtn.Enabled = false;
        }
        else
        {
          this.FScrollBtn.Enabled = true;
        }
      }
    }
    
    protected internal override void Reset()
    {
      
      // Hiding stays suspended while everything is unhidden and the base resets; EnableHiding then
      // rebuilds the overflow against the new layout.
      this.DisableHiding();
      try
      {
        if (this.FHiddenItems != null)
        {
          while (this.FHiddenItems.Count() > 0)
          {
            ((TCustomActionControl) (this.FHiddenItems.Pop())).Visible = true;
          }
          {
            
            Object Obj = this.FHiddenItems;
            Units.SysUtils.FreeAndNil(ref Obj);
            this.FHiddenItems = Obj as TStack;
          }
        }
        base.Reset();
      }
      finally
      {
        this.EnableHiding();
      }
    }
    
    protected internal void ScrollBtnClick(Object Sender)
    {
      
      TActionClientItem AItem = default(TActionClientItem);
      TCustomizeActionToolBar Popup = default(TCustomizeActionToolBar);
      TCustomizeActionClientItem CustomActionClient = default(TCustomizeActionClientItem);
      TPoint p = default(TPoint);
      
      int Index, Last;
      
      // A popup is built only when none is open and the bar has an action client.
      if ((Object) (this.FPopupBar) == null && (Object) (this.ActionClient) != null)
      {
        // The temporary client holds copies of the items whose controls are on the hidden stack,
        // in bar order and with UsageCount -1, and is itself invisible.
        CustomActionClient = new TCustomizeActionClientItem(this.ActionClient.Items);
        CustomActionClient.Visible = false;
        for (Index = 0, Last = this.ActionClient.Items.Count - 1; Index <= Last; Index++)
        {
          if (this.FHiddenItems != null && (this.FHiddenItems as HiddenItemStack).List.IndexOf(this.ActionClient.Items[Index].Control) != -1)
          {
            AItem = CustomActionClient.Items.Add();
            AItem.ChangesAllowed = TChangesAllowedSet.caModify | TChangesAllowedSet.caMove | TChangesAllowedSet.caDelete;
            AItem.Assign(this.ActionClient.Items[Index]);
            AItem.UsageCount = -1;
          }
        }
        // The popup's owner is this bar, which its constructor records as the toolbar to act on.
        // The cast requires the style's popup class to be a TCustomizeActionToolBar.
        this.FPopupBar = this.GetPopupClass().CreateInstance(this) as TCustomActionBar;
        try
        {
          Popup = (TCustomizeActionToolBar) (this.FPopupBar);
          Popup.ColorMap = this.ColorMap;
          Popup.RootMenu = this.FPopupBar as TCustomizeActionToolBar;
          Popup.ParentControl = this.FScrollBtn;
          Popup.Parent = this;
          Popup.ActionClient = CustomActionClient;
          Popup.Expand(true);
          Popup.Realign();
          // Top-to-bottom bars open the popup below the button and bottom-to-top bars above it.
          // Horizontal bars open it below with the right edges aligned: with the button at Left
          // 289 and Width 11 and a popup 150 wide, x = 289 - 150 + 11 = 150 in client coordinates.
          if ((TBarOrientation) (this.Orientation) >= TBarOrientation.boTopToBottom)
          {
            if ((TBarOrientation) (this.Orientation) == TBarOrientation.boTopToBottom)
            {
              p = this.ClientToScreen(Units.Types.Point(this.FScrollBtn.Left, this.FScrollBtn.Top + this.FScrollBtn.Height));
            }
            else if ((TBarOrientation) (this.Orientation) == TBarOrientation.boBottomToTop)
            {
              p = this.ClientToScreen(Units.Types.Point(this.FScrollBtn.Left, this.FScrollBtn.Top - this.FPopupBar.Height));
            }
          }
          else
          {
            p = this.ClientToScreen(Units.Types.Point(this.FScrollBtn.Left - this.FPopupBar.Width + this.FScrollBtn.Width, this.FScrollBtn.Top + this.FScrollBtn.Height));
          }
          Popup.Popup(p.X, p.Y);
        }
        finally
        {
          // Once Popup returns, even on error, the popup, the temporary client and its control are
          // freed, and Resize lets the bar lay out again.
          this.FPopupBar.Free();
          this.FPopupBar = null;
          CustomActionClient.Control.Free();
          CustomActionClient.Free();
          ((TCustomActionBar) this).Resize();
        }
      }
    }
    
    protected internal override void SetOrientation([In]
                                                    TBarOrientation Value)
    {
      
      // All hidden controls are shown and the stack is freed before the base changes orientation,
      // so hiding restarts from a full bar under the new orientation.
      this.DisableHiding();
      try
      {
        if (this.FHiddenItems != null)
        {
          while (this.FHiddenItems.Count() > 0)
          {
            ((TCustomActionControl) (this.FHiddenItems.Pop())).Visible = true;
          }
        }
        {
          
          Object Obj = this.FHiddenItems;
          Units.SysUtils.FreeAndNil(ref Obj);
          this.FHiddenItems = Obj as TStack;
        }
        base.SetOrientation(Value);
        if ((Object) (this.FScrollBtn) != null)
        {
          // ArrowDirection and BtnAlignment are tables indexed by the orientation ordinal, so the
          // button's arrow and alignment follow the new orientation.
          this.FScrollBtn.Direction = Units.ActnCtrls.ArrowDirection[(int) (this.Orientation)];
          this.FScrollBtn.Align = Units.ActnCtrls.BtnAlignment[(int) (this.Orientation)];
        }
      }
      finally
      {
        this.EnableHiding();
      }
    }
    
    protected internal void SetupDropDownBtn()
    {
      TCustomToolScrollBtn ScrollBtn = default(TCustomToolScrollBtn);
      
      // Creates the button once, and only for a fixed-size bar with an action client.
      if (!this.AutoSizing && (Object) (this.FScrollBtn) == null && (Object) (this.ActionClient) != null)
      {
        this.FScrollBtn = this.GetScrollBtnClass().CreateInstance(this) as TCustomToolScrollBtn;
        ScrollBtn = this.FScrollBtn;
        ScrollBtn.Hint = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SMoreButtons");
        ScrollBtn.Direction = Units.ActnCtrls.ArrowDirection[(int) (this.Orientation)];
        ScrollBtn.Align = Units.ActnCtrls.BtnAlignment[(int) (this.Orientation)];
        ScrollBtn.Parent = this;
        ScrollBtn.ParentColor = true;
        // Top or bottom alignment gives a strip 13 pixels high; side alignment gives one 11 pixels
        // wide.
        if (ScrollBtn.Align == TAlign.alTop || ScrollBtn.Align == TAlign.alBottom)
        {
          ScrollBtn.Height = 13;
        }
        else
        {
          ScrollBtn.Width = 11;
        }
        // The button is transparent when the action client has a background.
        ScrollBtn.Transparent = this.ActionClient.HasBackground();
        ScrollBtn.set_OnClick(new TNotifyEvent(ScrollBtnClick));
      }
    }
    
    public override void DoDropCategory(TCategoryDragObject Source, [In]
                                                                    int X, [In]
                                                                    int Y)
    {
      
      // Actions are inserted at the nearest control's index, or at 0 when there is no nearest
      // control. Every insert uses the same Pos, so category actions A, B and C end up in the
      // order C, B, A.
      int Pos = 0;
      TCustomActionControl NearestControl = this.FindNearestControl(Units.Types.Point(X, Y));
      if ((Object) (NearestControl) != null)
      {
        Pos = NearestControl.ActionClient.Index;
      }
      for (int Index = 0; Index <= Source.ActionCount - 1; Index++)
      {
        ((TActionClientItem) (this.ActionClient.Items.Insert(Pos))).Action = Source[Index];
      }
    }
    
    public override void DragDrop(Object Source, int X, int Y)
    {
      
      base.DragDrop(Source, X, Y);
      // Reapplying the current bounds reruns layout and hiding after the drop.
      this.SetBounds(this.Left, this.Top, this.Width, this.Height);
      if (!this.AutoSizing)
      {
        this.HideUnusedItems();
      }
    }
    
    public override void SetBounds(int ALeft, int ATop, int AWidth, int AHeight)
    {
      
      // Every bounds change on a fixed-size bar re-evaluates overflow.
      base.SetBounds(ALeft, ATop, AWidth, AHeight);
      if (!this.AutoSizing)
      {
        this.HideUnusedItems();
      }
    }
    
    /// <summary>
    /// Two checks share this method. When AnItem belongs to the last visible item, it reports
    /// whether that item's leading edge reaches the scroll button, and only while its action client
    /// is visible. For any other control, it reports whether placing that control after the last
    /// item, with Spacing between them, would run into the button. A null control gives false.
    /// </summary>
    private static bool ItemDoesNotFit([In]
                                       TCustomActionToolBar Self, [In]
                                                                  ref ToolBarLayoutState State, TCustomActionControl AnItem)
    {
      bool Result = false;
      
      if ((Object) (AnItem) != null)
      {
        if (object.Equals(State.LastItem, AnItem.ActionClient))
        {
          switch ((TBarOrientation) (Self.Orientation))
          {
            case TBarOrientation.boLeftToRight:
              Result = AnItem.BoundsRect.Right >= State.ScrollBtnBounds.Left;
              break;
            case TBarOrientation.boRightToLeft:
              Result = AnItem.Left <= State.ScrollBtnBounds.Left + (State.ScrollBtnBounds.Right - State.ScrollBtnBounds.Left);
              break;
            case TBarOrientation.boBottomToTop:
              Result = AnItem.Top <= State.ScrollBtnBounds.Top + (State.ScrollBtnBounds.Bottom - State.ScrollBtnBounds.Top);
              break;
            case TBarOrientation.boTopToBottom:
              Result = AnItem.BoundsRect.Bottom >= State.ScrollBtnBounds.Top;
              break;
          }
          Result = Result && AnItem.ActionClient.Visible;
        }
        else
        {
          switch ((TBarOrientation) (Self.Orientation))
          {
            case TBarOrientation.boLeftToRight:
              // Example for left to right: with ClientWidth 300, HorzMargin 1, no right banner and
              // an 11-pixel button, the limit is 288. A 40-pixel control after a last item ending
              // at 250, with Spacing 2, reaches 292 and does not fit.
              Result = State.LastItem.Control.BoundsRect.Right + Self.Spacing + AnItem.Width > Self.ClientWidth - Self.HorzMargin - Self.GetBannerWidth(TBarEdge.beRight) - (State.ScrollBtnBounds.Right - State.ScrollBtnBounds.Left);
              break;
            case TBarOrientation.boRightToLeft:
              // Right to left and bottom to top compare the control's size with the gap between
              // the button's far edge and the last item's leading side, less Spacing.
              Result = AnItem.Width > State.LastItem.Control.Left - Self.Spacing - (State.ScrollBtnBounds.Left + (State.ScrollBtnBounds.Right - State.ScrollBtnBounds.Left));
              break;
            case TBarOrientation.boBottomToTop:
              Result = AnItem.Height > State.LastItem.Control.Top - Self.Spacing - (State.ScrollBtnBounds.Top + (State.ScrollBtnBounds.Bottom - State.ScrollBtnBounds.Top));
              break;
            case TBarOrientation.boTopToBottom:
              Result = State.LastItem.Control.BoundsRect.Bottom + AnItem.Height > Self.ClientHeight - Self.Spacing - Self.VertMargin - (State.ScrollBtnBounds.Bottom - State.ScrollBtnBounds.Top);
              break;
          }
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Browsable(false) keeps this count out of the designer's property list.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int HiddenCount
    {
      get
      {
        int Result = default(int);
        
        Result = this.GetHiddenCount();
        return Result;
      }
    }
    
    [CLSCompliant(false), ComVisible(false)]
    public class ToolBarFactory : TCustomActionDockBar.DockBarFactory
    {
      
      /// <summary>
      /// Shared factory instance, filled by the static constructor.
      /// </summary>
      public static TCustomActionToolBar.ToolBarFactory Instance10;
      
      public ToolBarFactory()
      {
        FInstanceTypeHandle = typeof(TCustomActionToolBar).TypeHandle;
        // Links to the dock bar factory as its parent class.
        FClassParent = TCustomActionDockBar.DockBarFactory.Instance7;
      }
      
      static ToolBarFactory()
      {
        // Fills the shared instance before running the toolbar's static constructor.
        TCustomActionToolBar.ToolBarFactory.Instance10 = new TCustomActionToolBar.ToolBarFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomActionToolBar).TypeHandle);
      }
      
      public override Object CreateInstance(Component AOwner)
      {
        Object Result = null;
        
        Result = new TCustomActionToolBar(AOwner);
        return Result;
      }
    }
  }
}
