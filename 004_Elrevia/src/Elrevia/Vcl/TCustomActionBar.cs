/*
 * Shows an action client's items as a bar of child controls inside a tool window. It lays them out
 * in rows or columns according to Orientation, paints a background and edge borders, and accepts
 * design-time drops of actions, categories and items. Assigning ActionClient first clears the old
 * controls, then links the owning manager and builds one control per item through the style's
 * factory or the OnGetControlClass handler. Each alignment pass resets FWidest, FTallest,
 * FHRowCount and FVRowCount, then grows them control by control. GetBarHeight and GetBarWidth
 * later read those values when SetBounds sizes the bar. When no explicit color map is assigned, a
 * default map created from the style takes its place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Vcl.Design.DesignIntf;
using Elrevia.Vcl.Design.ActnEditors;
namespace Elrevia.Vcl {
  using HRGN = System.UInt32;
  using HMENU = System.UInt32;
  using HPEN = System.UInt32;
  using HRSRC = System.UInt32;
  using HINST = System.UInt32;
  using HFILE = System.Int32;
  using HPALETTE = System.UInt32;
  using HLOCAL = System.UInt32;
  using HMODULE = System.UInt32;
  using WPARAM = System.UInt32;
  using LPARAM = System.Int32;
  using LRESULT = System.Int32;
  using FARPROC = System.UInt32;
  using HWND = System.UInt32;
  using BOOL = System.Boolean;
  using DWORD = System.UInt32;
  using UINT = System.UInt32;
  using LONG = System.Int32;
  using BYTE = System.Byte;
  using SmallInt = System.Int16;
  using UTF8String = System.String;
  using HKEY = System.UInt32;
  using WCHAR = System.Char;
  using HGLOBAL = System.UInt32;
  using HFONT = System.UInt32;
  using HDC = System.UInt32;
  using COLORREF = System.UInt32;
  using HICON = System.UInt32;
  using HBITMAP = System.UInt32;
  using HRESULT = System.Int32;
  
  
  /// <summary>
  /// Each child control is created with alCustom alignment, so its position comes from
  /// CustomAlignInsertBefore and CustomAlignPosition rather than from the standard align modes.
  /// </summary>
  [Elrevia.Delphi.TUnitName("Elrevia.Vcl.ActnMan")]
  public class TCustomActionBar : TToolWindow {
    
    #region Nested type declarations
      
      #region Nested class ActionBarClass
      
      
      /// <summary>
      /// Factory object for the bar type: it records the bar's type handle and its parent factory,
      /// and builds new bars for a given owner through CreateInstance.
      /// </summary>
      [System.CLSCompliant(false)]
      [System.Runtime.InteropServices.ComVisible(false)]
      public class ActionBarClass : TToolWindow.ToolWindowClass {
        
        /// <summary>
        /// Shared factory instance, created once by the static constructor below.
        /// </summary>
        public static ActionBarClass Instance;
        /// <summary>
        /// Links this factory to TCustomActionBar and chains it under the tool window factory as
        /// its parent.
        /// </summary>
        public ActionBarClass() : 
            base() {
          FInstanceTypeHandle = typeof(TCustomActionBar).TypeHandle;
          FClassParent = TToolWindow.ToolWindowClass.Instance;
        }
        
        /// <summary>
        /// Creates the shared instance first, then forces TCustomActionBar's static constructor to
        /// run, which in turn prepares the ActnMan unit's static state.
        /// </summary>
        static ActionBarClass() {
          Instance = new ActionBarClass();
          RuntimeHelpers.RunClassConstructor(typeof(TCustomActionBar).TypeHandle);
        }
        
        /// <summary>
        /// Returns a new bar owned by AOwner, typed as object so callers cast it to the class they
        /// expect.
        /// </summary>
        public override object CreateInstance(System.ComponentModel.Component AOwner) {
          object Result;
          Result = new TCustomActionBar(AOwner);
          return Result;
        }
      }
      
      #endregion
      
    #endregion
    
    #region Virtual methods
    
    /// <summary>
    /// After the base handling, passes the same message on through Broadcast. The struct is boxed
    /// because Broadcast takes a ref object, and it is unboxed afterwards so any result set by a
    /// receiver reaches the caller's Message.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(45068)]
    public virtual  void CMEnabledchanged(ref TMessage Message) {
      base.CMEnabledChanged(ref Message);
      Object TempObject0 = (Object)Message;
      Broadcast(ref TempObject0);
      Message = (TMessage)TempObject0;
    }
    
    /// <summary>
    /// Outside design mode only the base handling runs. In design mode a fresh message with id
    /// 46097 and zero parameters is also broadcast.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(45076)]
    public virtual  void CMMouseLeave(ref TMessage Message) {
      base.CMMouseLeave(ref Message);
      if (DesignMode) {
        TMessage TempRec0 = new TMessage(46097u, 0, 0);
        Object TempObject0 = TempRec0;
        Broadcast(ref TempObject0);
        TempRec0 = (TMessage)TempObject0;
      }
    }
    
    /// <summary>
    /// The message content is ignored; the bar simply rebuilds itself from the manager through
    /// Reset.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(46089)]
    public virtual  void CMResetBar(ref TMessage Message) {
      Reset();
    }
    
    /// <summary>
    /// After the base handling, asks the color map to recompute its colors. ColorMap falls back to
    /// a default map, so there is always an object to call.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(45093)]
    public virtual  void CMWinINIChange(ref Elrevia.Vcl.TWMWinIniChange Message) {
      base.CMWinIniChange(ref Message);
      ColorMap.UpdateColors();
    }
    
    /// <summary>
    /// Chooses the context list or the normal list of the action client, based on ContextBar. Every
    /// use of the Items property goes through here, so a context bar indexes ContextItems
    /// throughout. Returns null when there is no client.
    /// </summary>
    internal TActionClients GetItems() {
      TActionClients Result;
      Result = null;
      if (ActionClient != null) {
        if (ContextBar) {
          Result = ActionClient.ContextItems;
        }
        else {
          Result = ActionClient.Items;
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Shows a popup only when the client has context items. The menu is created through the popup
    /// factory with the bar's owner as its owner. It is marked as a context bar so its own Items
    /// reads ContextItems, and it is parented to this bar. It is freed as soon as Popup returns, so
    /// it lives only for that call.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(123)]
    public virtual  void WMContextMenu(ref TWMContextMenu Message) {
      base.WMContextMenu(ref Message);
      if ((ActionClient != null) && (ActionClient.ContextItems.Count > 0)) {
        TCustomActionPopupMenu Menu = (TCustomActionPopupMenu)(GetPopupMenuClass().CreateInstance(TComponentHelper.get_Owner(this)) as TCustomActionBar);
        Menu.ContextBar = true;
        Menu.ParentWindow = Elrevia.Vcl.Units.Forms.Application.Handle;
        Menu.Parent = this;
        Menu.ActionClient = ActionClient;
        Menu.Popup(Message.XPos, Message.YPos);
        Menu.Free();
      }
    }
    
    /// <summary>
    /// Sets csCustomPaint only for the duration of the base paint, so paint code running inside it
    /// sees the flag; the flag is cleared again afterwards.
    /// </summary>
    [Elrevia.Delphi.MessageMethodAttribute(15)]
    public virtual  void WMPaint(ref TWMPaint Message) {
      ControlState = (TControlState)((TControlState)(ControlState) | TControlState.csCustomPaint);
      base.WMPaint(ref Message);
      ControlState = (TControlState)((TControlState)(ControlState) & (TControlState)(~(TControlState.csCustomPaint)));
    }
    
    /// <summary>
    /// True only when the client is a TActionBarItem whose AutoSize is set. A null client or any
    /// other client type gives false.
    /// </summary>
    internal Boolean GetAutoSizing() {
      Boolean Result;
      Result = (((object)ActionClient is TActionBarItem) && ((TActionBarItem)ActionClient).AutoSize);
      return Result;
    }
    
    /// <summary>
    /// An explicit map wins. Otherwise SetupDefaultColorMap runs on every read: it frees the
    /// previous default and creates a new one, so a default map obtained earlier must not be kept.
    /// </summary>
    internal TCustomActionBarColorMap GetColorMap() {
      TCustomActionBarColorMap Result;
      Result = FColorMap;
      if (Result == null) {
        SetupDefaultColorMap();
        Result = FDefaultColorMap;
      }
      return Result;
    }
    
    /// <summary>
    /// Resets the row and column counters to 1 and the extent trackers to 0 before the base pass.
    /// For the alCustom children, that pass calls CustomAlignInsertBefore and CustomAlignPosition,
    /// which grow these values again.
    /// </summary>
    protected internal override void AlignControls(TControl AControl, ref TRect Rect) {
      FHRowCount = 1;
      FVRowCount = 1;
      FWidest = 0;
      FTallest = 0;
      base.AlignControls(AControl, ref Rect);
    }
    
    /// <summary>
    /// Empty hook; SetActionClient calls it after a new client is linked and before its controls
    /// are built.
    /// </summary>
    protected internal virtual  void AutoSizingChanged() {
    }
    
    /// <summary>
    /// Always returns the point (0,0).
    /// </summary>
    protected internal Elrevia.Vcl.TPoint BackgroundSize() {
      Elrevia.Vcl.TPoint Result;
      Result = Elrevia.Vcl.Units.Types.Point(0, 0);
      return Result;
    }
    
    /// <summary>
    /// Frees the controls from the last index down to 0 with alignment suspended, so freeing does
    /// not trigger a realign each time. It then tells the client to drop its bar link and forgets
    /// the client. The finally block keeps DisableAlign and EnableAlign balanced even if a Free
    /// throws.
    /// </summary>
    protected internal virtual  void Clear() {
      if (FActionClient != null) {
        DisableAlign();
        try {
          int i0;
          for (i0 = (int)(ItemCount() - 1); i0 >= 0; i0 += -1) {
            this[i0].Free();
          }
          FActionClient.ClearActionBar();
          FActionClient = null;
        }
        finally {
          EnableAlign();
        }
      }
    }
    
    /// <summary>
    /// Turns a drop point near Control into an insert index in Items. Example: with the control at
    /// index 3 in a left-to-right bar, X left of it gives 2 and X past its right edge gives 4. Only
    /// the left-to-right and top-to-bottom orientations shift the index; the other two keep the
    /// control's own index. Without a usable control, the index is the end of the list, or 0 when
    /// the list is empty.
    /// </summary>
    protected internal int CalcInsertPosition(TCustomActionControl Control, int X, int Y) {
      int Result;
      if ((Control != null) && (Control.ActionClient != null)) {
        Result = Control.ActionClient.Index;
        if (X < Control.Left) {
          {
            TBarOrientation _1 = Orientation;
            if (_1 == TBarOrientation.boLeftToRight) {
              Result--;
            }
          }
        }
        if (Y < Control.Top) {
          {
            TBarOrientation _2 = Orientation;
            if (_2 == TBarOrientation.boTopToBottom) {
              Result--;
            }
          }
        }
        if (X > Control.BoundsRect.Right) {
          {
            TBarOrientation _3 = Orientation;
            if (_3 == TBarOrientation.boLeftToRight) {
              Result++;
            }
          }
        }
        if (Y > Control.BoundsRect.Bottom) {
          {
            TBarOrientation _4 = Orientation;
            if (_4 == TBarOrientation.boTopToBottom) {
              Result++;
            }
          }
        }
        // Count itself is allowed as the result: it means append after the last item. Example:
        // with 5 items and the control at index 4, a drop right of it yields 5.
        if (Result > Items.Count) {
          Result = Items.Count;
        }
        if (Result < 0) {
          Result = 0;
        }
      }
      else {
        if (HasItems()) {
          Result = Items.Count;
        }
        else {
          Result = 0;
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Builds one control per item of the context or normal list, read straight from the client's
    /// fields. Alignment stays disabled until the end, so a single realign places them all.
    /// </summary>
    protected internal virtual  void CreateControls() {
      if (FActionClient != null) {
        DisableAlign();
        try {
          TCustomActionControl Control;
          int i1;
          int i2;
          TActionClients ActionClients;
          if (ContextBar) {
            ActionClients = FActionClient.FContextItems;
          }
          else {
            ActionClients = FActionClient.FItems;
          }
          // This return sits inside the try, so the finally block still re-enables alignment.
          if (ActionClients == null) {
            return;
          }
          for (i1 = 0, i2 = ActionClients.Count - 1; i1 <= i2; i1++) {
            Control = CreateControl(ActionClients[i1]);
            if (Control != null) {
              // Controls are transparent only when there is a full-area background (normal,
              // stretch or tile layout), so the image shows through. With a banner layout the
              // image covers a strip only, and the controls stay opaque.
              Control.Transparent = FActionClient.HasBackground() && !((FActionClient.BackgroundLayout == TBackgroundLayout.blLeftBanner) || (FActionClient.BackgroundLayout == TBackgroundLayout.blRightBanner));
              DoControlCreated(Control);
            }
          }
        }
        finally {
          EnableAlign();
        }
      }
    }
    
    /// <summary>
    /// Orders two action controls by the index of their client items; any other pair, or a missing
    /// client, sorts as false. As a side effect it records the largest visible width and height
    /// seen in FWidest and FTallest, which CustomAlignPosition uses for rows and columns.
    /// </summary>
    protected internal override Boolean CustomAlignInsertBefore(TControl C1, TControl C2) {
      Boolean Result;
      Result = (((object)C1 is TCustomActionControl) && ((object)C2 is TCustomActionControl));
      if (Result) {
        if ((((TCustomActionControl)C1).ActionClient != null) && (((TCustomActionControl)C2).ActionClient != null)) {
          Result = (((TCustomActionControl)C1).ActionClient.Index < ((TCustomActionControl)C2).ActionClient.Index);
        }
        else {
          Result = false;
        }
        if (C1.Visible && (C1.Height > FTallest)) {
          FTallest = C1.Height;
        }
        if (C1.Visible && (C1.Width > FWidest)) {
          FWidest = C1.Width;
        }
        if (C2.Visible && (C2.Height > FTallest)) {
          FTallest = C2.Height;
        }
        if (C2.Visible && (C2.Width > FWidest)) {
          FWidest = C2.Width;
        }
        // A floating bar must stay wide (or tall) enough for its largest control. Example: widest
        // 40, HorzMargin 2 and a 16-pixel banner give MinWidth 40 + 4 + 16 = 60; the shift by 1
        // doubles the margin.
        if (Floating) {
          {
            TBarOrientation _5 = Orientation;
            if (_5 == TBarOrientation.boRightToLeft || _5 == TBarOrientation.boLeftToRight) {
              Constraints.MinWidth = (TConstraintSize)((uint)(FWidest + (HorzMargin << 1) + GetBannerWidth(TBarEdge.beEither)));
            }
            else if (_5 == TBarOrientation.boTopToBottom || _5 == TBarOrientation.boBottomToTop) {
              Constraints.MinHeight = (TConstraintSize)((uint)(FTallest + (VertMargin << 1)));
            }
          }
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Places one control per call. AlignRect is a cursor shared across the calls of one pass: it
    /// is reset at index 0, and each control advances it. Controls wrap to a new row or column only
    /// when the bar is floating or auto-sizing, and each wrap increments FVRowCount or FHRowCount.
    /// </summary>
    protected internal override void CustomAlignPosition(TControl Control, ref Int32 NewLeft, ref Int32 NewTop, ref Int32 NewWidth, ref Int32 NewHeight, ref TRect AlignRect, TAlignInfo AlignInfo) {
      if ((object)Control is TCustomActionControl) {
        TCustomActionControl C = (TCustomActionControl)(object)Control;
        // With a single control there is no pair for CustomAlignInsertBefore to measure, so the
        // extent trackers are taken straight from this control.
        if (AlignInfo.AlignList.Count == 1) {
          FWidest = Control.Width;
          FTallest = Control.Height;
        }
        if (AlignInfo.ControlIndex == 0) {
          // The first control starts the cursor at the client area, inset by the margins and by
          // the banner width on each edge.
          AlignRect = Elrevia.Vcl.Units.Types.Rect(HorzMargin + GetBannerWidth(TBarEdge.beLeft), VertMargin, ClientWidth - VertMargin - GetBannerWidth(TBarEdge.beRight), ClientHeight - VertMargin);
        }
        switch (FOrientation) {
          case TBarOrientation.boLeftToRight:
            if (Floating || AutoSizing) {
              // Wraps when this control plus the horizontal margin no longer fits in the space
              // left. The new row starts back at the left margin plus banner, one FTallest +
              // 2×VertMargin + separator size lower. Example: with top 1, tallest 22 and
              // VertMargin 1, the next row starts at 25 plus the separator size.
              if ((AlignInfo.ControlIndex != 0) && ((C.Width + FHorzMargin) > (AlignRect.Right - AlignRect.Left))) {
                AlignRect = Elrevia.Vcl.Units.Types.Rect(FHorzMargin + GetBannerWidth(TBarEdge.beLeft), AlignRect.Top + FTallest + ((FVertMargin << 1) + Elrevia.Vcl.Units.ActnMan.SepSize[FHorzSeparator?1:0]), ClientWidth - FHorzMargin - GetBannerWidth(TBarEdge.beRight), ClientHeight - AlignRect.Top - FVertMargin);
                FVRowCount++;
              }
            }
            NewTop = AlignRect.Top;
            NewLeft = AlignRect.Left;
            NewHeight = FTallest;
            // The unsigned casts give the same bits as plain int addition in unchecked code, so
            // this just moves the cursor right by width plus spacing. Every control in the row
            // gets height FTallest.
            AlignRect.Left = (int)((uint)(AlignRect.Left) + (uint)((C.Width + FSpacing)));
            break;
          case TBarOrientation.boRightToLeft:
            if (Floating || AutoSizing) {
              // Right-to-left wrapping compares only the control width with the space left, with
              // no margin term.
              if ((AlignInfo.ControlIndex != 0) && (C.Width > (AlignRect.Right - AlignRect.Left))) {
                AlignRect = Elrevia.Vcl.Units.Types.Rect(FHorzMargin + GetBannerWidth(TBarEdge.beLeft), AlignRect.Top + FTallest + ((FVertMargin << 1) + Elrevia.Vcl.Units.ActnMan.SepSize[FHorzSeparator?1:0]), ClientWidth - FHorzMargin - GetBannerWidth(TBarEdge.beRight), ClientHeight - AlignRect.Top - FVertMargin);
                FVRowCount++;
              }
            }
            NewTop = AlignRect.Top;
            // The first control is anchored HorzMargin in from the right edge, and the cursor
            // moves left by VertMargin + width + spacing. Later controls sit flush against the
            // cursor, and only the last one skips the trailing spacing.
            if (AlignInfo.ControlIndex == 0) {
              NewLeft = (int)((uint)(AlignRect.Right - C.Width) - (uint)(FHorzMargin));
              AlignRect.Right = (int)((uint)(AlignRect.Right) - (uint)((FVertMargin + C.Width + FSpacing)));
            }
            else {
              NewLeft = AlignRect.Right - C.Width;
              if (AlignInfo.ControlIndex == (int)(AlignInfo.AlignList.Count - 1)) {
                AlignRect.Right = (int)((uint)(AlignRect.Right) - (uint)(C.Width));
              }
              else {
                AlignRect.Right = (int)((uint)(AlignRect.Right) - (uint)((C.Width + FSpacing)));
              }
            }
            NewHeight = FTallest;
            break;
          case TBarOrientation.boTopToBottom:
            if (Floating || AutoSizing) {
              // Column wrapping for top-to-bottom bars: the new column starts FWidest +
              // 2×HorzMargin + separator size to the right, back at the top margin, and FHRowCount
              // counts the columns.
              if ((AlignInfo.ControlIndex != 0) && (C.Height > (AlignRect.Bottom - AlignRect.Top))) {
                AlignRect = Elrevia.Vcl.Units.Types.Rect(AlignRect.Left + FWidest + (HorzMargin << 1) + Elrevia.Vcl.Units.ActnMan.SepSize[FHorzSeparator?1:0], VertMargin, ClientWidth - HorzMargin - GetBannerWidth(TBarEdge.beRight), ClientHeight - VertMargin);
                FHRowCount++;
              }
            }
            if (AlignInfo.ControlIndex == 0) {
              NewTop = VertMargin;
            }
            else {
              NewTop = AlignRect.Top;
            }
            // Narrows the cursor to one column, FWidest plus any banner wide. Every control is
            // stretched to FWidest and stacked downward by height plus spacing.
            AlignRect.Right = FWidest + GetBannerWidth(TBarEdge.beEither);
            NewLeft = AlignRect.Left;
            NewWidth = FWidest;
            AlignRect.Top = (int)((uint)(AlignRect.Top) + (uint)((C.Height + FSpacing)));
            break;
          case TBarOrientation.boBottomToTop:
          // Bottom-to-top bars fill from the bottom. A column wrap moves the right edge left by
          // FWidest + 2×HorzMargin + separator size, and each control is right-aligned in a column
          // FWidest wide.
          if (Floating || AutoSizing) {
            if ((AlignInfo.ControlIndex != 0) && (C.Height > (AlignRect.Bottom - AlignRect.Top))) {
              AlignRect = Elrevia.Vcl.Units.Types.Rect(HorzMargin + GetBannerWidth(TBarEdge.beLeft), VertMargin, AlignRect.Right - FWidest - (HorzMargin << 1) - Elrevia.Vcl.Units.ActnMan.SepSize[FHorzSeparator?1:0], ClientHeight - VertMargin);
              FHRowCount++;
            }
          }
          // The first control sits HorzMargin above the client bottom. Later ones stand on the
          // cursor's bottom edge minus Spacing, and the cursor then rises by height plus spacing.
          if (AlignInfo.ControlIndex == 0) {
            NewTop = ClientHeight - Control.Height - HorzMargin;
          }
          else {
            NewTop = AlignRect.Bottom - Control.Height - Spacing;
          }
          NewLeft = AlignRect.Right - FWidest;
          NewWidth = FWidest;
          AlignRect.Bottom = AlignRect.Bottom - (C.Height + FSpacing);
            break;
        }
      }
    }
    
    /// <summary>
    /// Asks the style for a factory first, then lets the OnGetControlClass handler replace it by
    /// ref. If the handler sets it to null, CreateControl makes no control for the item.
    /// </summary>
    protected internal virtual  TCustomActionControl.ActionControlFactory DoGetControlClass(TActionClientItem AnItem) {
      TCustomActionControl.ActionControlFactory Result;
      Result = GetControlClass(AnItem);
      if (FOnGetControlClass != null) {
        FOnGetControlClass(this, AnItem, ref Result);
      }
      return Result;
    }
    
    /// <summary>
    /// The handler receives the control by ref, but it only reaches this method's parameter, so a
    /// replacement assigned there does not get back to CreateControls.
    /// </summary>
    protected internal virtual  void DoControlCreated(TCustomActionControl Control) {
      if (FOnControlCreated != null) {
        FOnControlCreated(this, ref Control);
      }
    }
    
    /// <summary>
    /// Inserts the dragged actions at the computed position, keeping their order. Each new item
    /// lands right after the previous one, so three actions dropped at index 2 end up at 2, 3 and
    /// 4. Inserts go to ActionClient.Items, the normal list, whatever ContextBar says.
    /// </summary>
    protected internal virtual  void DoDropActions(TActionDragObject Source, int X, int Y) {
      int ClientIndex;
      int i3;
      int i4;
      TActionClientItem ClientItem;
      TActionDragObject TempObject1 = Source;
      ClientIndex = CalcInsertPosition(FindNearestControl(Elrevia.Vcl.Units.Types.Point(X, Y)), X, Y);
      if (TempObject1.ActionCount != 0) {
        for (i3 = 0, i4 = TempObject1.ActionCount - 1; i3 <= i4; i3++) {
          ClientItem = (TActionClientItem)ActionClient.Items.Insert(ClientIndex);
          ActionClient.Items[ClientIndex].Action = TempObject1[i3];
          ClientIndex = ClientItem.Index + 1;
        }
      }
    }
    
    /// <summary>
    /// Moves the dragged item into this bar's list and gives it a new control. Dropping it onto its
    /// own control does nothing.
    /// </summary>
    protected internal virtual  void DoDropItem(TActionItemDragObject Source, int X, int Y) {
      Int32 I;
      TCustomActionControl Closest;
      Closest = FindNearestControl(Elrevia.Vcl.Units.Types.Point(X, Y));
      if ((Source.ClientItem.Control == null) || (!object.Equals(Closest, Source.ClientItem.Control))) {
        if (Closest == null) {
          Source.ClientItem.Collection = Items;
        }
        else {
          I = 0;
          if ((X > Closest.BoundsRect.Right) || (Y > Closest.BoundsRect.Bottom)) {
            if (Closest.ActionClient.Index < (int)(Closest.ActionClient.ActionClients.Count - 1)) {
              I = 1;
            }
          }
          if ((X < Closest.BoundsRect.Left) || (Y < Closest.BoundsRect.Top)) {
            I = 0;
          }
          // Assigning Collection moves the item into this bar's list. When there is no nearest
          // control, this is the only placement made.
          Source.ClientItem.Collection = Items;
          Source.ClientItem.Index = Closest.ActionClient.Index + I;
        }
        // CreateControl frees any control the item already has before building the new one, so the
        // item never keeps two controls.
        CreateControl(Source.ClientItem);
      }
    }
    
    /// <summary>
    /// The base decision is overwritten: drops are accepted only when the bar is Designable and the
    /// source is an action or item drag object.
    /// </summary>
    protected internal override void DragOver(Object Source, Int32 X, Int32 Y, TDragState State, ref Boolean Accept) {
      base.DragOver(Source, X, Y, State, ref Accept);
      (Accept) = (Designable && ((Source is TActionDragObject) || (Source is TActionItemDragObject)));
    }
    
    /// <summary>
    /// Returns the last item of the current list, or null when there is no client or the list is
    /// empty.
    /// </summary>
    protected internal virtual  TActionClientItem FindLast() {
      TActionClientItem Result;
      if ((FActionClient != null) && HasItems()) {
        Result = Items[(int)(Items.Count - 1)];
      }
      else {
        Result = null;
      }
      return Result;
    }
    
    /// <summary>
    /// Returns the action control directly under P, or null when the hit is some other control or
    /// nothing. It uses the same ControlAtPos flags as FindNearestControl.
    /// </summary>
    protected internal TCustomActionControl FindItemAt(Elrevia.Vcl.TPoint P) {
      TCustomActionControl Result;
      TControl Control;
      Control = ControlAtPos(P, true, false, false);
      if (Control is TCustomActionControl) {
        Result = (TCustomActionControl)Control;
      }
      else {
        Result = null;
      }
      return Result;
    }
    
    /// <summary>
    /// Returns the first control whose caption matches, ignoring case, by scanning in item order;
    /// returns null when none matches.
    /// </summary>
    protected internal TCustomActionControl FindItemCaption(String ACaption) {
      TCustomActionControl Result;
      int I;
      int Last;
      String S;
      Int32 nIdx;
      Result = null;
      for (I = 0, Last = ItemCount() - 1; I <= Last; I++) {
        S = this[I].Caption;
        nIdx = String.Compare(S, ACaption, true);
        if (nIdx == 0) {
          Result = this[I];
          return Result;
        }
      }
      return Result;
    }
    
    /// <summary>
    /// A direct hit wins. Otherwise the point is clamped into each visible control's rectangle, and
    /// the control with the smallest squared distance wins. Example: point (50,10) and a control
    /// spanning x 60–100, y 0–20 clamp to (60,10), giving distance 100. Only controls in the same
    /// row or column as the point are considered, so the result is null when that row has none.
    /// </summary>
    protected internal TCustomActionControl FindNearestControl(Elrevia.Vcl.TPoint Point) {
      TCustomActionControl Result;
      int I;
      int TX;
      int TY;
      int Dist;
      int D;
      int MyRow;
      TControl Tempcontrol0;
      Tempcontrol0 = ControlAtPos(Point, true, false, false);
      if (Tempcontrol0 is TCustomActionControl) {
        Result = (TCustomActionControl)Tempcontrol0;
      }
      else {
        Result = null;
        // Starts at int.MaxValue, so the first candidate always becomes the best. Squared
        // distances are compared directly, with no square root taken.
        Dist = 0x7FFFFFFF;
        MyRow = GetRowAt(this, Point);
        for (I = 0; I <= (int)(ItemCount() - 1); I++) {
          if ((Items[I].Control != null) && Items[I].Control.Visible) {
            if (GetRowAt(this, Items[I].Control.BoundsRect.TopLeft) == MyRow) {
              TX = Point.X;
              TY = Point.Y;
              if (Point.X < Items[I].Control.Left) {
                TX = Items[I].Control.Left;
              }
              if (Point.Y < Items[I].Control.Top) {
                TY = Items[I].Control.Top;
              }
              if (Point.X > Items[I].Control.BoundsRect.Right) {
                TX = Items[I].Control.BoundsRect.Right;
              }
              if (Point.Y > Items[I].Control.BoundsRect.Bottom) {
                TY = Items[I].Control.BoundsRect.Bottom;
              }
              D = (Point.X - TX) * (Point.X - TX) + (Point.Y - TY) * (Point.Y - TY);
              if (D < Dist) {
                Dist = D;
                Result = Items[I].Control;
              }
            }
          }
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Steps forward without wrapping. It skips items whose control exists but is hidden; items
    /// with no control are returned as they are.
    /// </summary>
    protected internal TActionClientItem FindNextVisibleItem(TActionClientItem AClient) {
      TActionClientItem Result;
      Result = FindNext(AClient, false);
      while ((Result != null) && ((Result.Control != null) && !Result.Control.Visible)) {
        Result = FindNext(Result, false);
      }
      return Result;
    }
    
    /// <summary>
    /// Unlike FindNextVisibleItem, this tests the item's own Visible flag rather than its
    /// control's.
    /// </summary>
    protected internal TActionClientItem FindPreviousVisibleItem(TActionClientItem AClient) {
      TActionClientItem Result;
      Result = FindPrevious(AClient, false);
      while ((Result != null) && !Result.Visible) {
        Result = FindPrevious(Result, false);
      }
      return Result;
    }
    
    /// <summary>
    /// Picks the item unused for the most sessions, measured as SessionCount − LastSession.
    /// Example: with SessionCount 10, an item at LastSession 3 (age 7) beats one at 8 (age 2).
    /// Because of &lt;=, ties go to the later index. The scan starts at index 1, and index 0 only
    /// enters as the starting Result.
    /// </summary>
    protected internal TActionClientItem FindLeastUsedItem(Boolean Visible = true) {
      TActionClientItem Result;
      int I;
      int R;
      Result = FindFirst();
      if (Result != null) {
        // FindPrevious from index 0 without wrapping returns null. So a hidden first control
        // leaves Result null until the scan below finds a candidate, and FindLastVisibleItem is
        // the final fallback.
        while ((Result != null) && (Result.Control.Visible == false)) {
          Result = FindPrevious(Result, false);
        }
        R = 0;
        for (I = 1; I <= (int)(ItemCount() - 1); I++) {
          if ((Items[I].Control == null) || (Items[I].Control.Visible == Visible)) {
            if (((Items[I] != null) && (this[I] != null)) && (R <= ActionManager.ActionBars.SessionCount - Items[I].LastSession)) {
              Result = Items[I];
              R = ActionManager.ActionBars.SessionCount - this[I].ActionClient.LastSession;
            }
          }
        }
        if (Result == null) {
          Result = FindLastVisibleItem();
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Example with 3 items: index 1 gives index 2; index 2 with Wrap gives index 0; a single item
    /// never wraps to itself. A null AClient starts at the first item, but only when Wrap is set.
    /// </summary>
    protected internal virtual  TActionClientItem FindNext(TActionClientItem AClient, Boolean Wrap = true) {
      TActionClientItem Result;
      Result = null;
      if (AClient != null) {
        if (HasItems() && (AClient.Index < Items.Count - 1)) {
          Result = Items[(int)(AClient.Index + 1)];
        }
        else if (Wrap && (ItemCount() > 1)) {
          Result = Items[0];
        }
      }
      else if (Wrap) {
        Result = FindFirst();
      }
      return Result;
    }
    
    /// <summary>
    /// Mirror of FindNext: steps back one index. At index 0 it wraps to the last item when Wrap is
    /// set and there are at least two items. A null AClient starts from the last item.
    /// </summary>
    protected internal virtual  TActionClientItem FindPrevious(TActionClientItem AClient, Boolean Wrap = true) {
      TActionClientItem Result;
      Result = null;
      if (AClient != null) {
        if (AClient.Index > 0) {
          Result = Items[(int)(AClient.Index - 1)];
        }
        else if (Wrap && (ItemCount() > 1)) {
          Result = Items[(int)(Items.Count - 1)];
        }
      }
      else if (Wrap) {
        Result = FindLast();
      }
      return Result;
    }
    
    /// <summary>
    /// Returns the banner bitmap width for the asked edge, or 0 when the layout has no banner on
    /// that edge or there is no client. beEither matches a banner on either side.
    /// </summary>
    protected internal virtual  int GetBannerWidth(TBarEdge BarEdge) {
      int Result;
      Result = 0;
      if (ActionClient != null) {
        switch (BarEdge) {
          case TBarEdge.beLeft:
            if (ActionClient.BackgroundLayout == TBackgroundLayout.blLeftBanner) {
              Result = ActionClient.Background.Bitmap.Width;
            }
            break;
          case TBarEdge.beRight:
            if (ActionClient.BackgroundLayout == TBackgroundLayout.blRightBanner) {
              Result = ActionClient.Background.Bitmap.Width;
            }
            break;
          case TBarEdge.beEither:
          {
            TBackgroundLayout _6 = ActionClient.BackgroundLayout;
            if ((_6 == TBackgroundLayout.blLeftBanner || _6 == TBackgroundLayout.blRightBanner)) {
              Result = ActionClient.Background.Bitmap.Width;
            }
          }
            break;
        }
      }
      return Result;
    }
    
    /// <summary>
    /// For bars not aligned left, right or client and holding items, this computes the height from
    /// the last layout. Example: VertMargin 1, tallest 22 and 2 rows give 1 + 44 + 2 + 1 = 48, plus
    /// 2 for the separator gap when HorzSeparator is on. Each raised or lowered edge line then adds
    /// one pixel. Otherwise the current Height is kept.
    /// </summary>
    protected internal virtual  int GetBarHeight() {
      int Result;
      Result = Height;
      if (ItemCount() != 0) {
        TAlign _a = Align;
        if (!(_a == TAlign.alLeft || _a == TAlign.alRight || _a == TAlign.alClient)) {
          Result = VertMargin + FTallest * FVRowCount + (VertMargin << 1) * (FVRowCount - 1) + VertMargin;
          if (HorzSeparator && (FVRowCount > 1)) {
            Result += 2 * (FVRowCount - 1);
          }
          if ((EdgeBorders & TEdgeBorders.ebTop) != 0) {
            if (EdgeInner == TEdgeStyle.esRaised || EdgeInner == TEdgeStyle.esLowered) {
              Result++;
            }
            if (EdgeOuter == TEdgeStyle.esRaised || EdgeOuter == TEdgeStyle.esLowered) {
              Result++;
            }
          }
          if ((EdgeBorders & TEdgeBorders.ebBottom) != 0) {
            if (EdgeInner == TEdgeStyle.esRaised || EdgeInner == TEdgeStyle.esLowered) {
              Result++;
            }
          }
          if (EdgeOuter == TEdgeStyle.esRaised || EdgeOuter == TEdgeStyle.esLowered) {
            Result++;
          }
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Same idea across columns, but only while auto-sizing. Example: HorzMargin 0, widest 80 and 2
    /// columns give 160, and VertSeparator adds FHRowCount×2 = 4, for 164. Edge lines then add one
    /// pixel each.
    /// </summary>
    protected internal virtual  int GetBarWidth() {
      int Result;
      Result = Width;
      if ((ItemCount() != 0) && AutoSizing) {
        {
          TAlign _7 = Align;
          if (!(_7 == TAlign.alTop || _7 == TAlign.alBottom || _7 == TAlign.alClient)) {
            Result = HorzMargin + FWidest * FHRowCount + (HorzMargin << 1) * (FHRowCount - 1) + HorzMargin;
            if (VertSeparator && (FHRowCount > 1)) {
              Result += FHRowCount << 1;
            }
            if ((EdgeBorders & TEdgeBorders.ebLeft) != 0) {
              if (EdgeInner == TEdgeStyle.esRaised || EdgeInner == TEdgeStyle.esLowered) {
                Result++;
              }
              if (EdgeOuter == TEdgeStyle.esRaised || EdgeOuter == TEdgeStyle.esLowered) {
                Result++;
              }
            }
            if ((EdgeBorders & TEdgeBorders.ebRight) != 0) {
              if (EdgeInner == TEdgeStyle.esRaised || EdgeInner == TEdgeStyle.esLowered) {
                Result++;
              }
            }
            if (EdgeOuter == TEdgeStyle.esRaised || EdgeOuter == TEdgeStyle.esLowered) {
              Result++;
            }
          }
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Designable off forces false. Otherwise the bar counts as in design mode either at design
    /// time in the IDE or when runtime customizing has set FDesignMode.
    /// </summary>
    protected internal virtual  Boolean GetDesignMode() {
      Boolean Result;
      if (!Designable) {
        Result = false;
      }
      else {
        Result = (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0) || FDesignMode);
      }
      return Result;
    }
    
    /// <summary>
    /// Maps an item index to its control. The result is null outside 0..ItemCount()−1, and also for
    /// an item that has no control.
    /// </summary>
    protected internal virtual  TCustomActionControl GetActionControl(int Index) {
      TCustomActionControl Result;
      if ((Index >= 0) && (Index < ItemCount())) {
        Result = Items[Index].Control;
      }
      else {
        Result = null;
      }
      return Result;
    }
    
    /// <summary>
    /// Delegates to the current style, which falls back to the first registered style when the
    /// manager has none.
    /// </summary>
    protected internal virtual  TCustomActionBarColorMap.ColorMapFactoryBase GetDefaultColorMapClass() {
      TCustomActionBarColorMap.ColorMapFactoryBase Result;
      Result = Style().GetColorMapClass(this);
      return Result;
    }
    
    /// <summary>
    /// The style chooses the control factory per item. DoGetControlClass wraps this call so the
    /// event handler can override the choice.
    /// </summary>
    protected internal virtual  TCustomActionControl.ActionControlFactory GetControlClass(TActionClientItem AnItem) {
      TCustomActionControl.ActionControlFactory Result;
      Result = Style().GetControlClass(this, AnItem);
      return Result;
    }
    
    /// <summary>
    /// Returns the factory that WMContextMenu uses to build popup menus.
    /// </summary>
    protected internal TCustomActionBar.ActionBarClass GetPopupMenuClass() {
      TCustomActionBar.ActionBarClass Result;
      Result = TCustomActionPopupMenu.PopupMenuFactory.Instance9;
      return Result;
    }
    
    /// <summary>
    /// A context bar checks its context list field directly, treating null as empty. Other bars ask
    /// the client through its HasItems.
    /// </summary>
    protected internal Boolean HasItems() {
      Boolean Result;
      Result = false;
      if (ActionClient != null) {
        if (ContextBar) {
          Result = ((ActionClient.FContextItems != null) && (ActionClient.FContextItems.Count > 0));
        }
        else {
          Result = ActionClient.HasItems;
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Gives 0 when there is no client or no items, so the loops that run to ItemCount()−1 do not
    /// execute.
    /// </summary>
    protected internal virtual  int ItemCount() {
      int Result;
      if ((FActionClient != null) && HasItems()) {
        Result = Items.Count;
      }
      else {
        Result = 0;
      }
      return Result;
    }
    
    protected internal override void Loaded() {
      base.Loaded();
      if (FActionManager != null) {
        TCustomActionManager MyAM;
        MyAM = FActionManager;
        SetActionManager(MyAM);
      }
      // A bar loaded without an explicit map gets the default map through the ColorMap setter,
      // which registers the bar with the map and adopts the map's color.
      if (FColorMap == null) {
        ColorMap = SetupDefaultColorMap();
      }
    }
    
    /// <summary>
    /// Draws the edge borders in the non-client frame; it does nothing when no edge is selected.
    /// The combination index is 3×outer + 4×inner − 3, taken from the two enum ordinals, and each
    /// case picks highlight and shadow shades of the map color. Unlisted combinations draw flat in
    /// the map color.
    /// </summary>
    protected internal override void NCPaint(HDC DC) {
      Int32 SavedDC;
      Elrevia.Vcl.TColor TopLeftOuterColor;
      Elrevia.Vcl.TColor TopLeftInnerColor;
      Elrevia.Vcl.TColor BottomRightOuterColor;
      Elrevia.Vcl.TColor BottomRightInnerColor;
      Elrevia.Vcl.TRect WRect;
      Elrevia.Vcl.TRect R;
      if (EdgeBorders != (TEdgeBorders)0) {
        EdgeCombination _8 = (EdgeCombination)(byte)((byte)EdgeOuter + (byte)EdgeInner + ((byte)EdgeOuter << 1) + (byte)EdgeInner * 3 - 3);
        TopLeftInnerColor = ColorMap.Color;
        BottomRightInnerColor = ColorMap.Color;
        switch (_8) {
          case EdgeCombination.ecOuterRaised:
          case EdgeCombination.ecInnerRaised:
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            break;
          case EdgeCombination.ecOuterLowered:
          case EdgeCombination.ecInnerLowered:
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            break;
          case EdgeCombination.ecBothRaised:
            TopLeftInnerColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19), -30);
            BottomRightInnerColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -25);
            break;
          case EdgeCombination.ecInnerRaisedOuterLowered:
            TopLeftInnerColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            BottomRightInnerColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            break;
          case EdgeCombination.ecInnerLoweredOuterRaised:
            TopLeftInnerColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            BottomRightInnerColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            break;
          case EdgeCombination.ecBothLowered:
            TopLeftInnerColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            BottomRightInnerColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            TopLeftOuterColor = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ColorMap.Color, -50);
            BottomRightOuterColor = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ColorMap.Color, 19);
            break;
          default:
            TopLeftOuterColor = ColorMap.Color;
            BottomRightOuterColor = ColorMap.Color;
            TopLeftInnerColor = ColorMap.Color;
            BottomRightInnerColor = ColorMap.Color;
            break;
        }
        // MapWindowPoints from the desktop makes R hold the window's corners in client
        // coordinates. Shifting the client rectangle by −R.Left and −R.Top then expresses it in
        // window coordinates. Example: a 2-pixel frame gives R.Left = −2, so client (0,0,100,20)
        // becomes (2,2,102,22).
        Elrevia.Vcl.Units.Windows.GetClientRect(Handle, out WRect);
        Elrevia.Vcl.Units.Windows.GetWindowRect(Handle, out R);
        Elrevia.Vcl.Units.Windows.MapWindowPoints(0u, Handle, ref R, 2u);
        Elrevia.Vcl.Units.Types.OffsetRect(ref WRect, -R.Left, -R.Top);
        // Clips the client area out of the DC, so only the frame is painted. R is then rebased to
        // start at (0,0) and spans the whole window.
        Elrevia.Vcl.Units.Windows.ExcludeClipRect(DC, WRect.Left, WRect.Top, WRect.Right, WRect.Bottom);
        Elrevia.Vcl.Units.Types.OffsetRect(ref R, -R.Left, -R.Top);
        // The canvas is borrowed for this DC, and its previous handle is put back in the finally
        // block, even if drawing throws.
        SavedDC = (Int32)(Canvas.Handle);
        try {
          Canvas.Handle = DC;
          Canvas.Pen.Width = 1;
          Boolean OuterEdge = (EdgeOuter == TEdgeStyle.esRaised || EdgeOuter == TEdgeStyle.esLowered);
          Boolean InnerEdge = (EdgeInner == TEdgeStyle.esRaised || EdgeInner == TEdgeStyle.esLowered);
          // Outer top and left lines run along row R.Top and column R.Left; the inner pair of
          // lines sits one pixel further in.
          if ((EdgeBorders & TEdgeBorders.ebTop) != 0 || (EdgeBorders & TEdgeBorders.ebLeft) != 0 && (OuterEdge || EdgeOuter == TEdgeStyle.esNone && InnerEdge)) {
            Canvas.Pen.Color = TopLeftOuterColor;
            if ((EdgeBorders & TEdgeBorders.ebTop) != 0) {
              Canvas.MoveTo(R.Right, R.Top);
              Canvas.LineTo(R.Left - 1, R.Top);
            }
            if ((EdgeBorders & TEdgeBorders.ebLeft) != 0) {
              Canvas.MoveTo(R.Left, R.Top);
              Canvas.LineTo(R.Left, R.Bottom);
            }
          }
          if ((EdgeBorders & TEdgeBorders.ebTop) != 0 || (EdgeBorders & TEdgeBorders.ebLeft) != 0 && OuterEdge && InnerEdge) {
            Canvas.Pen.Color = TopLeftInnerColor;
            if ((EdgeBorders & TEdgeBorders.ebTop) != 0) {
              Canvas.MoveTo(R.Right - 1, R.Top + 1);
              Canvas.LineTo(R.Left + 1, R.Top + 1);
            }
            if ((EdgeBorders & TEdgeBorders.ebLeft) != 0) {
              Canvas.MoveTo(R.Left + 1, R.Top + 1);
              Canvas.LineTo(R.Left + 1, R.Bottom - 2);
            }
          }
          // Bottom and right outer lines run at R.Right−1 and R.Bottom−1; the inner pair sits at
          // −2.
          if ((EdgeBorders & TEdgeBorders.ebBottom) != 0 || (EdgeBorders & TEdgeBorders.ebRight) != 0 && (OuterEdge || EdgeOuter == TEdgeStyle.esNone && InnerEdge)) {
            Canvas.Pen.Color = BottomRightOuterColor;
            if ((EdgeBorders & TEdgeBorders.ebRight) != 0) {
              Canvas.MoveTo(R.Right - 1, R.Top);
              Canvas.LineTo(R.Right - 1, R.Bottom - 1);
            }
            if ((EdgeBorders & TEdgeBorders.ebBottom) != 0) {
              Canvas.MoveTo(R.Right - 1, R.Bottom - 1);
              Canvas.LineTo(R.Left - 1, R.Bottom - 1);
            }
          }
          if ((EdgeBorders & TEdgeBorders.ebBottom) != 0 || (EdgeBorders & TEdgeBorders.ebRight) != 0 && OuterEdge && InnerEdge) {
            Canvas.Pen.Color = BottomRightInnerColor;
            if ((EdgeBorders & TEdgeBorders.ebRight) != 0) {
              Canvas.MoveTo(R.Right - 2, R.Top + 1);
              Canvas.LineTo(R.Right - 2, R.Bottom - 2);
            }
            if ((EdgeBorders & TEdgeBorders.ebBottom) != 0) {
              Canvas.MoveTo(R.Right - 2, R.Bottom - 2);
              Canvas.LineTo(R.Left, R.Bottom - 2);
            }
          }
        }
        finally {
          Canvas.Handle = (uint)SavedDC;
        }
      }
    }
    
    /// <summary>
    /// If the manager is removed, the controls are cleared and the reference dropped. If the
    /// explicit color map is removed while the bar is not itself being destroyed, SetColorMap(null)
    /// installs a default map in its place.
    /// </summary>
    protected internal override void Notification(Component AComponent, TOperation Operation) {
      base.Notification(AComponent, Operation);
      if (Operation == TOperation.opRemove) {
        if (object.Equals(AComponent, FActionManager)) {
          Clear();
          FActionManager = null;
        }
        else if (object.Equals(AComponent, FColorMap) && ((TComponentHelper.get_ComponentState(this) & TComponentState.csDestroying) == 0)) {
          SetColorMap(null);
        }
      }
    }
    
    /// <summary>
    /// Draws the client's background graphic according to its layout: a right banner is anchored to
    /// the right edge, normal and left-banner layouts are drawn at the origin, and stretch fills
    /// ClientRect.
    /// </summary>
    protected internal virtual  void DrawBackground() {
      int OfsX;
      int TR;
      int LC;
      int R;
      int C;
      if ((FActionClient != null) && FActionClient.HasBackground()) {
        switch (FActionClient.BackgroundLayout) {
          case TBackgroundLayout.blRightBanner:
            Canvas.Draw(Width - FActionClient.Background.Graphic.Width, 0, FActionClient.Background.Graphic);
            break;
          case TBackgroundLayout.blNormal:
          case TBackgroundLayout.blLeftBanner:
            Canvas.Draw(0, 0, FActionClient.Background.Graphic);
            break;
          case TBackgroundLayout.blStretch:
            Canvas.StretchDraw(ClientRect, FActionClient.Background.Graphic);
            break;
          // Tiles the graphic in a grid whose loop bounds are inclusive, so a partial last tile is
          // also drawn. Example: client width 100 and tile width 30 give columns at x = 0, 30, 60
          // and 90.
          case TBackgroundLayout.blTile:
            OfsX = FActionClient.Background.Graphic.Width;
            TR = (int)(FActionClient.Background.Graphic.Height);
            LC = 0;
            for (R = 0; R <= (int)(ClientWidth / OfsX - LC); R++) {
              for (C = 0; C <= (int)(ClientHeight / TR - 0); C++) {
                Canvas.Draw(OfsX * R, TR * C, FActionClient.Background.Graphic);
              }
            }
            break;
        }
      }
    }
    
    /// <summary>
    /// The background is drawn first, so an OnPaint handler draws on top of it.
    /// </summary>
    protected internal virtual  void Paint() {
      DrawBackground();
      if (FOnPaint != null) {
        FOnPaint(this);
      }
    }
    
    /// <summary>
    /// Binds the bar's canvas to the paint DC only while Paint runs. The inner finally detaches the
    /// handle before the outer finally releases the lock, so the canvas is never left unlocked
    /// while still tied to the DC.
    /// </summary>
    protected internal override void PaintWindow(HDC DC) {
      FCanvas.Lock();
      try {
        FCanvas.Handle = DC;
        try {
          TControlCanvas TempObject2 = (TControlCanvas)(FCanvas);
          TempObject2.UpdateTextFlags();
          Paint();
        }
        finally {
          FCanvas.Handle = 0u;
        }
      }
      finally {
        FCanvas.Unlock();
      }
    }
    
    /// <summary>
    /// Asks the manager to rebuild the bar at the client's index. Afterwards it reassigns the saved
    /// client. That reassignment only has an effect when the reset left a different object in
    /// FActionClient, because SetActionClient ignores an equal value.
    /// </summary>
    protected internal virtual  void Reset() {
      if (ActionManager != null) {
        DisableAlign();
        TActionClient MyAC;
        MyAC = ActionClient;
        try {
          ActionManager.ResetActionBar(MyAC.Index);
        }
        finally {
          ActionClient = MyAC;
          EnableAlign();
        }
      }
    }
    
    protected internal override void RequestAlign() {
      base.RequestAlign();
    }
    
    protected internal override void Resize() {
      base.Resize();
    }
    
    /// <summary>
    /// Order matters here. Clear must run while FActionClient still names the old client. Setting
    /// ActionManager may call Clear again, which nulls FActionClient, which is why the field is
    /// assigned once more before the controls are built.
    /// </summary>
    protected internal virtual  void SetActionClient(TActionClient Value) {
      if (!object.Equals(FActionClient, Value)) {
        Clear();
        FActionClient = Value;
        if (FActionClient == null) {
          Invalidate();
        }
        else {
          // The client's color is copied only when it is not clDefault; otherwise the bar keeps
          // its current color.
          if (FActionClient.Color != TColor.clDefault) {
            Color = FActionClient.Color;
          }
          ActionManager = Value.OwningCollection.ActionManager;
          FActionClient = Value;
          AutoSizingChanged();
          CreateControls();
        }
      }
    }
    
    /// <summary>
    /// The flag is stored only for TActionBarItem clients, but AdjustSize runs in every case, so
    /// SetBounds recomputes the bar size.
    /// </summary>
    protected internal virtual  void SetAutoSizing(Boolean Value) {
      if ((ActionClient is TActionBarItem)) ((TActionBarItem)ActionClient).AutoSize = Value;
      AdjustSize();
    }
    
    /// <summary>
    /// Unregisters the bar from the old map and registers it with the new one, falling back to a
    /// default map when given null. It then takes the map's color and repaints. When a window
    /// exists, message 133 with wParam 1 is sent to the bar's own handle.
    /// </summary>
    protected internal virtual  void SetColorMap(TCustomActionBarColorMap Value) {
      if (!object.Equals(FColorMap, Value)) {
        if (FColorMap != null) {
          FColorMap.Remove(this);
        }
        FColorMap = Value;
        if (FColorMap == null) {
          FColorMap = SetupDefaultColorMap();
        }
        FColorMap.Add(this);
        Color = FColorMap.Color;
        Invalidate();
        if (HandleAllocated()) {
          Elrevia.Vcl.Units.Windows.SendMessage(Handle, 133u, 1, 0);
        }
      }
    }
    
    /// <summary>
    /// Runtime customizing only; at IDE design time only the flag is stored. When changes are not
    /// permitted, the whole bar is disabled while customizing, and its earlier Enabled state is
    /// restored on exit. Sizing follows DesignMode rather than FDesignMode, and DesignMode stays
    /// false when Designable is off.
    /// </summary>
    protected internal virtual  void SetDesignMode(Boolean Value) {
      int I;
      if (FDesignMode != Value) {
        FDesignMode = Value;
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) {
          if ((ActionClient != null) && (!Items.Customizable || (ActionClient.ChangesAllowed == (TChangesAllowedSet)0))) {
            if (FDesignMode) {
              FEnabledState = Enabled;
              Enabled = false;
            }
            else {
              Enabled = FEnabledState;
            }
          }
          if (DesignMode) {
            // Inside this branch DesignMode is true, so this saves the auto-sizing state as it was
            // before customizing began, together with the current size.
            FSavedWrapState = (DesignMode && AutoSizing);
            FSavedSize = Elrevia.Vcl.Units.Types.Point(Width, Height);
          }
          // Example: entering with items turns auto-sizing on. On leaving, it returns to the saved
          // state, and the cross-axis size (height for horizontal bars, width for vertical ones)
          // is restored from FSavedSize.
          AutoSizing = ((FSavedWrapState || DesignMode) && (ItemCount() > 0));
          if (!DesignMode) {
            switch (Orientation) {
              case TBarOrientation.boRightToLeft:
              case TBarOrientation.boLeftToRight:
                Height = FSavedSize.Y;
                break;
              case TBarOrientation.boBottomToTop:
              case TBarOrientation.boTopToBottom:
                Width = FSavedSize.X;
                break;
            }
          }
          for (I = 0; I <= (int)(ItemCount() - 1); I++) {
            TActionClientItem TempNode0 = Items[I];
            if (TempNode0.Control != null) {
              // While customizing, every control is shown. It is enabled only if both the item and
              // the bar allow some change, and its drag mode uses table entry 1 when the bar
              // allows moves (in design mode) or deletes.
              if (FDesignMode) {
                if (!TempNode0.Control.Visible) {
                  TempNode0.Control.Visible = true;
                }
                TempNode0.Control.Enabled = (TempNode0.ChangesAllowed != (TChangesAllowedSet)0) && (ActionClient.ChangesAllowed != (TChangesAllowedSet)0);
                TempNode0.Control.DragMode = Elrevia.Vcl.Units.ActnMan.ControlDragMode[(((DesignMode && ((ActionClient.ChangesAllowed & TChangesAllowedSet.caMove) != 0)) || ((ActionClient.ChangesAllowed & TChangesAllowedSet.caDelete) != 0))?1:0)];
              }
              else {
                // On leaving, dragging goes back to manual and items flagged invisible are hidden
                // again. The action refreshes its own state; a control without an action is simply
                // re-enabled. The selection is cleared.
                TempNode0.Control.DragMode = TDragMode.dmManual;
                if (!TempNode0.Visible) {
                  TempNode0.Control.Visible = TempNode0.Visible;
                }
                if (TempNode0.Action != null) {
                  TempNode0.Action.Update();
                }
                else {
                  TempNode0.Control.Enabled = true;
                }
                TempNode0.Control.Selected = false;
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Each control recalculates its bounds for the new orientation, with alignment suspended so
    /// one realign follows at EnableAlign.
    /// </summary>
    protected internal virtual  void SetOrientation(TBarOrientation Value) {
      int I;
      int i7;
      if (FOrientation != Value) {
        FOrientation = Value;
        if (ItemCount() > 0) {
          DisableAlign();
          try {
            for (I = 0, i7 = ItemCount() - 1; I <= i7; I++) {
              this[I].CalcBounds();
            }
          }
          finally {
            EnableAlign();
          }
        }
      }
    }
    
    /// <summary>
    /// Only stores a changed value; Refresh then redraws the bar so captions are drawn with the new
    /// setting.
    /// </summary>
    protected internal virtual  void SetPersistentHotKeys(Boolean Value) {
      if (FPersistentHotKeys != Value) {
        FPersistentHotKeys = Value;
        Refresh();
      }
    }
    
    /// <summary>
    /// Spacing is the gap that CustomAlignPosition adds between controls, so a change triggers a
    /// realign.
    /// </summary>
    protected internal virtual  void SetSpacing(Int32 Value) {
      if (FSpacing != Value) {
        FSpacing = Value;
        Realign();
      }
    }
    
    /// <summary>
    /// Only horizontal bars follow the BiDi mode: left-to-right picks boLeftToRight, and every
    /// right-to-left variant picks boRightToLeft. Vertical bars keep their orientation.
    /// </summary>
    protected internal override void SetBiDiMode(TBiDiMode Value) {
      base.SetBiDiMode(Value);
      switch (FOrientation) {
        case TBarOrientation.boLeftToRight:
        case TBarOrientation.boRightToLeft:
        switch (Value) {
          case TBiDiMode.bdLeftToRight:
            Orientation = TBarOrientation.boLeftToRight;
            break;
          case TBiDiMode.bdRightToLeft:
          case TBiDiMode.bdRightToLeftNoAlign:
          case TBiDiMode.bdRightToLeftReadingOnly:
            Orientation = TBarOrientation.boRightToLeft;
            break;
        }
          break;
      }
    }
    
    /// <summary>
    /// Frees any previous default map, then creates a new one through the style's factory, owned by
    /// the bar. It is named, marked as a subcomponent and registered with the bar. Every call
    /// replaces the earlier object.
    /// </summary>
    protected internal TCustomActionBarColorMap SetupDefaultColorMap() {
      TCustomActionBarColorMap Result;
      Object Temp0 = FDefaultColorMap;
      Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref Temp0);
      FDefaultColorMap = Temp0 as TCustomActionBarColorMap;
      FDefaultColorMap = GetDefaultColorMapClass().CreateInstance(this) as TCustomActionBarColorMap;
      FDefaultColorMap.Name = "DefaultColorMap";
      FDefaultColorMap.SetSubComponent(true);
      FDefaultColorMap.Add(this);
      Result = FDefaultColorMap;
      return Result;
    }
    
    /// <summary>
    /// Runs after the base handling and throws, naming the bar, whenever a visibility change is
    /// announced while AllowHiding is off.
    /// </summary>
    protected internal override void VisibleChanging() {
      base.VisibleChanging();
      if (!AllowHiding) {
        throw ExceptionHelper.CreateFmt(typeof(Exception), Elrevia.Delphi.Units.System.SourceGateway(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCannotHideActionBand"), new Object[] {Name});
      }
    }
    
    #endregion
    
    #region Properties
    
    /// <summary>
    /// Number of columns found by the last layout of a vertical bar; at least 1 after any alignment
    /// pass.
    /// </summary>
    protected internal int HRowCount {
      get {
        int Result;
        Result = FHRowCount;
        return Result;
      }
    }
    
    /// <summary>
    /// Follows ContextBar: the context list for context bars, the normal list otherwise; null
    /// without a client.
    /// </summary>
    protected internal TActionClients Items {
      get {
        TActionClients Result;
        Result = GetItems();
        return Result;
      }
    }
    
    protected internal Boolean ParentColor {
      get {
        Boolean Result;
        Result = base.ParentColor;
        return Result;
      }
      set {
        base.ParentColor = value;
      }
    }
    
    /// <summary>
    /// Number of rows found by the last layout of a horizontal bar.
    /// </summary>
    protected internal int VRowCount {
      get {
        int Result;
        Result = FVRowCount;
        return Result;
      }
    }
    
    /// <summary>
    /// Largest visible control width seen by the last alignment pass.
    /// </summary>
    protected internal int Widest {
      get {
        int Result;
        Result = FWidest;
        return Result;
      }
    }
    
    /// <summary>
    /// The setter clears the controls when the manager changes, and keeps the free-notification
    /// registration in step.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public TCustomActionManager ActionManager {
      get {
        TCustomActionManager Result;
        Result = FActionManager;
        return Result;
      }
      set {
        SetActionManager(value);
      }
    }
    
    /// <summary>
    /// Assigning rebuilds all controls for the new client; assigning the same object does nothing.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public TActionClient ActionClient {
      get {
        TActionClient Result;
        Result = FActionClient;
        return Result;
      }
      set {
        SetActionClient(value);
      }
    }
    
    /// <summary>
    /// Read by VisibleChanging to refuse any change of visibility.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean AllowHiding {
      get {
        Boolean Result;
        Result = FAllowHiding;
        return Result;
      }
      set {
        FAllowHiding = value;
      }
    }
    
    /// <summary>
    /// Derived from the client's AutoSize rather than stored on the bar.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean AutoSizing {
      get {
        Boolean Result;
        Result = GetAutoSizing();
        return Result;
      }
      set {
        SetAutoSizing(value);
      }
    }
    
    [return: TCaption]
    public String get_Caption() {
      String Result;
      Result = base.Caption;
      return Result;
    }
    
    public void set_Caption([TCaption] String Value) {
      base.Caption = Value;
    }
    
    public Boolean stored_Caption() {
      Boolean Result;
      Result = base.stored_Caption();
      return Result;
    }
    
    /// <summary>
    /// The bar's own control canvas; PaintWindow and NCPaint bind it to a DC only while they draw.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public TCanvas Canvas {
      get {
        TCanvas Result;
        Result = FCanvas;
        return Result;
      }
    }
    
    public TColor get_Color() {
      TColor Result;
      Result = base.Color;
      return Result;
    }
    
    public void set_Color(TColor Value) {
      base.Color = Value;
    }
    
    public Boolean stored_Color() {
      Boolean Result;
      Result = base.stored_Color();
      return Result;
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public TCustomActionBarColorMap ColorMap {
      get {
        TCustomActionBarColorMap Result;
        Result = GetColorMap();
        return Result;
      }
      set {
        SetColorMap(value);
      }
    }
    
    /// <summary>
    /// The setter only stores the flag; existing controls are not rebuilt until the client is
    /// reassigned or the controls are recreated.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean ContextBar {
      get {
        Boolean Result;
        Result = FContextBar;
        return Result;
      }
      set {
        FContextBar = value;
      }
    }
    
    /// <summary>
    /// When false, DesignMode always reads false and DragOver rejects every drop.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean Designable {
      get {
        Boolean Result;
        Result = FDesignable;
        return Result;
      }
      set {
        FDesignable = value;
      }
    }
    
    public TFont get_Font() {
      TFont Result;
      Result = base.Font;
      return Result;
    }
    
    public void set_Font(TFont Value) {
      base.Font = Value;
    }
    
    public Boolean stored_Font() {
      Boolean Result;
      Result = base.stored_Font();
      return Result;
    }
    
    /// <summary>
    /// Reads combine design-time state with the runtime flag; writes go through SetDesignMode.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean DesignMode {
      get {
        Boolean Result;
        Result = GetDesignMode();
        return Result;
      }
      set {
        SetDesignMode(value);
      }
    }
    
    /// <summary>
    /// Changing a margin or separator realigns the controls and re-sizes the bar.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public int HorzMargin {
      get {
        int Result;
        Result = FHorzMargin;
        return Result;
      }
      set {
        SetHorzMargin(value);
      }
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean HorzSeparator {
      get {
        Boolean Result;
        Result = FHorzSeparator;
        return Result;
      }
      set {
        SetHorzSeparator(value);
      }
    }
    
    /// <summary>
    /// Changing the orientation recalculates every control's bounds.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public TBarOrientation Orientation {
      get {
        TBarOrientation Result;
        Result = FOrientation;
        return Result;
      }
      set {
        SetOrientation(value);
      }
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean PersistentHotKeys {
      get {
        Boolean Result;
        Result = FPersistentHotKeys;
        return Result;
      }
      set {
        SetPersistentHotKeys(value);
      }
    }
    
    /// <summary>
    /// Indexed by item position; returns null for an index out of range or an item with no control.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("ActionControls")]
    [System.ComponentModel.BrowsableAttribute(false)]
    public TCustomActionControl this[int Index] {
      get {
        TCustomActionControl Result;
        Result = GetActionControl(Index);
        return Result;
      }
    }
    
    /// <summary>
    /// Gap between neighbouring controls along the layout direction.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public int Spacing {
      get {
        int Result;
        Result = FSpacing;
        return Result;
      }
      set {
        SetSpacing(value);
      }
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public int VertMargin {
      get {
        int Result;
        Result = FVertMargin;
        return Result;
      }
      set {
        SetVertMargin(value);
      }
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public Boolean VertSeparator {
      get {
        Boolean Result;
        Result = FVertSeparator;
        return Result;
      }
      set {
        SetVertSeparator(value);
      }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TControlCreatedEvent get_OnControlCreated() {
      TControlCreatedEvent Result;
      Result = FOnControlCreated;
      return Result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void set_OnControlCreated(TControlCreatedEvent Value) {
      FOnControlCreated = Value;
    }
    
    /// <summary>
    /// Holds a single handler: add replaces any existing one, and remove clears it only when the
    /// same delegate is passed.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public event TControlCreatedEvent OnControlCreated {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        set_OnControlCreated(value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        if ((object)get_OnControlCreated() == (object)value) {
          set_OnControlCreated(null);
        }
      }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TGetControlClassEvent get_OnGetControlClass() {
      TGetControlClassEvent Result;
      Result = FOnGetControlClass;
      return Result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void set_OnGetControlClass(TGetControlClassEvent Value) {
      FOnGetControlClass = Value;
    }
    
    /// <summary>
    /// Same single-handler rule as OnControlCreated; the handler may swap the factory that
    /// DoGetControlClass returns.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public event TGetControlClassEvent OnGetControlClass {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        set_OnGetControlClass(value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        if ((object)get_OnGetControlClass() == (object)value) {
          set_OnGetControlClass(null);
        }
      }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnPaint() {
      TNotifyEvent Result;
      Result = FOnPaint;
      return Result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void set_OnPaint(TNotifyEvent Value) {
      FOnPaint = Value;
    }
    
    /// <summary>
    /// Same single-handler rule; Paint calls it after the background is drawn.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public event TNotifyEvent OnPaint {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        set_OnPaint(value);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        if ((object)get_OnPaint() == (object)value) {
          set_OnPaint(null);
        }
      }
    }
    
    #endregion
    
    #region Constructors & Destructors
    
    /// <summary>
    /// Designable is set before anything else, so a DesignMode read during setup sees it. The
    /// default color map is installed and the canvas is bound to this control. The default size is
    /// 150×50, with VertMargin 1 and HorzMargin 0.
    /// </summary>
    public TCustomActionBar(Component AOwner) : 
        base(AOwner) {
      FDesignable = true;
      ColorMap = SetupDefaultColorMap();
      FActionManager = null;
      FActionClient = null;
      FCanvas = new TControlCanvas();
      ((TControlCanvas)FCanvas).Control = this;
      ControlStyle = (TControlStyle)((TControlStyle)(ControlStyle) | TControlStyle.csClickEvents | TControlStyle.csSetCaption | TControlStyle.csOpaque | TControlStyle.csDoubleClicks);
      Height = 50;
      Width = 150;
      DoubleBuffered = true;
      FVertMargin = 1;
      FHorzMargin = 0;
      FAllowHiding = true;
    }
    
    /// <summary>
    /// Detaches the manager first, which clears the controls and removes the free notification,
    /// then frees the canvas and the default map. The Disposed_ flag makes repeated calls do
    /// nothing.
    /// </summary>
    public override void Dispose() {
      if (!Disposed_) {
        ActionManager = null;
        Object Temp0 = FCanvas;
        Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref Temp0);
        FCanvas = Temp0 as TCanvas;
        Object Temp1 = FDefaultColorMap;
        Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref Temp1);
        FDefaultColorMap = Temp1 as TCustomActionBarColorMap;
        base.Dispose();
        Disposed_ = true;
      }
    }
    
    #endregion
    
    #region Methods
    
    /// <summary>
    /// Frees any control the item already has, then builds a new one from the chosen factory; a
    /// null factory leaves the item without a control. The new control gets alCustom so the custom
    /// align methods place it. It is linked both ways to the item and the bar, and requests
    /// alignment once alignment is re-enabled.
    /// </summary>
    public virtual  TCustomActionControl CreateControl(TActionClientItem AnItem) {
      TCustomActionControl Result;
      TCustomActionControl.ActionControlFactory ControlClass;
      if (AnItem.Control != null) {
        AnItem.Control.Free();
        AnItem.Control = null;
      }
      Result = null;
      ControlClass = DoGetControlClass(AnItem);
      if (ControlClass != null) {
        DisableAlign();
        try {
          Result = ControlClass.CreateInstance((System.ComponentModel.Component)this) as TCustomActionControl;
          Result.DragMode = Elrevia.Vcl.Units.ActnMan.ControlDragMode[(DesignMode?1:0)];
          Result.Align = TAlign.alCustom;
          ((TCustomActionControl)Result).FActionBar = this;
          Result.Parent = this;
          Result.BiDiMode = BiDiMode;
          Result.ActionClient = AnItem;
          AnItem.Control = Result;
          Result.RequestAlign();
        }
        finally {
          EnableAlign();
        }
      }
      return Result;
    }
    
    /// <summary>
    /// Message 45076 is the same id as CMMouseLeave. While the mouse is dragging, the bar
    /// dispatches it to itself and returns true. Every other message returns false.
    /// </summary>
    public override Boolean DesignWndProc(ref TMessage Message) {
      Boolean Result;
      Object TempObject3;
      Result = false;
      switch (Message.Msg) {
        case 45076:
          if (Elrevia.Vcl.Units.Controls.Mouse.IsDragging) {
            TempObject3 = Message;
            Dispatch(ref TempObject3);
            Message = (TMessage)TempObject3;
            Result = true;
          }
          break;
      }
      return Result;
    }
    
    /// <summary>
    /// Inserts one item at the drop position, captioned with the category. When the category
    /// carries actions, each becomes a child item in order, stamped with the manager's current
    /// session count. The item's control is then re-measured and shown, and enabled only when it
    /// has an action or visible children.
    /// </summary>
    public virtual  void DoDropCategory(TCategoryDragObject Source, int X, int Y) {
      int ClientIndex;
      TActionClientItem NewItem;
      Int32 i13;
      Int32 i14;
      TActionClientItem ClientItem2;
      TCategoryDragObject TempObject2;
      TCategoryDragObject TempObject3 = Source;
      ClientIndex = CalcInsertPosition(FindNearestControl(Elrevia.Vcl.Units.Types.Point(X, Y)), X, Y);
      NewItem = (TActionClientItem)Items.Insert(ClientIndex);
      TCategoryDragObject TempObject1 = Source;
      NewItem.Caption = TempObject1.Category;
      if (TempObject1.ActionCount != 0) {
        {
          TempObject2 = TempObject3;
          TActionClientItem TempNode0 = Items[NewItem.Index];
          TempNode0.Caption = TempObject2.Category;
          for (i13 = 0, i14 = TempObject2.ActionCount - 1; i13 <= i14; i13++) {
            ClientItem2 = (TActionClientItem)TempNode0.Items.Insert(i13);
            ClientItem2.Action = TempObject2[i13];
            ClientItem2.LastSession = TempObject2.ActionManager.ActionBars.SessionCount;
          }
          NewItem.Control.CalcBounds();
          NewItem.Visible = true;
          NewItem.Control.Enabled = (NewItem.Action != null) || (NewItem.HasItems && (NewItem.Items.VisibleCount() > 0));
        }
      }
    }
    
    /// <summary>
    /// Returns the first item whose caption's accelerator matches Accel, among items that are
    /// visible, show their caption and whose control's parent is showing. Nothing matches when the
    /// list's CaptionOptions is empty.
    /// </summary>
    public TActionClientItem FindAccelItem(UInt16 Accel) {
      TActionClientItem Result;
      Int32 i15;
      Int32 i16;
      for (i15 = 0, i16 = ItemCount() - 1; i15 <= i16; i15++) {
        Result = Items[i15];
        if ((Items.CaptionOptions != (TCaptionOptions)0) && Result.Control.Parent.Showing && Result.Visible && Result.ShowCaption && Elrevia.Vcl.Units.Forms.IsAccel(Accel, Result.Caption)) return Result;
      }
      Result = null;
      return Result;
    }
    
    /// <summary>
    /// A bar without a client first gets a new one added to the dragged source's manager, linked
    /// back to this bar. Category sources are tested before plain action sources. The finally block
    /// recomputes hotkeys, refreshes the client and realigns, even if a drop handler throws.
    /// </summary>
    public override void DragDrop(Object Source, Int32 X, Int32 Y) {
      TActionDragBaseClass TempVariable0;
      base.DragDrop(Source, X, Y);
      if (ActionClient == null) {
        TempVariable0 = (TActionDragBaseClass)Source;
        ActionManager = TempVariable0.ActionManager;
        FActionClient = TempVariable0.ActionManager.ActionBars.Add();
        FActionClient.FActionBar = this;
      }
      DisableAlign();
      try {
        if (Source is TCategoryDragObject) {
          DoDropCategory((TCategoryDragObject)Source, X, Y);
        }
        else if (Source is TActionDragObject) {
          DoDropActions((TActionDragObject)Source, X, Y);
        }
        else if (Source is TActionItemDragObject) {
          DoDropItem((TActionItemDragObject)Source, X, Y);
        }
      }
      finally {
        ActionClient.Items.InternalRethinkHotkeys(true);
        ActionClient.Refresh();
        EnableAlign();
        Realign();
      }
    }
    
    /// <summary>
    /// Also requires at least one child control, so a bar whose items have no controls yet reports
    /// no first item.
    /// </summary>
    public virtual  TActionClientItem FindFirst() {
      TActionClientItem Result;
      if ((FActionClient != null) && (HasItems() && (ControlCount > 0))) {
        Result = Items[0];
      }
      else {
        Result = null;
      }
      return Result;
    }
    
    /// <summary>
    /// Accepts items that have no control; only items whose control exists but is hidden are
    /// skipped.
    /// </summary>
    public TActionClientItem FindFirstVisibleItem() {
      TActionClientItem Result;
      Result = FindFirst();
      while ((Result != null) && ((Result.Control != null) && !Result.Control.Visible)) {
        Result = FindNext(Result, false);
      }
      return Result;
    }
    
    /// <summary>
    /// Unlike FindFirstVisibleItem, this also skips items with no control.
    /// </summary>
    public TActionClientItem FindLastVisibleItem() {
      TActionClientItem Result;
      Result = FindLast();
      while ((Result != null) && ((Result.Control == null) || ((Result.Control != null) && !Result.Control.Visible))) {
        Result = FindPrevious(Result, false);
      }
      return Result;
    }
    
    /// <summary>
    /// Frees every control of the client's normal list, then builds the controls again through
    /// CreateControls.
    /// </summary>
    public virtual  void RecreateControls() {
      int I;
      int i17;
      if (ActionClient != null) {
        for (I = 0, i17 = ActionClient.Items.Count - 1; I <= i17; I++) {
          ActionClient.Items[I].FControl.Free();
          ActionClient.Items[I].FControl = null;
        }
        CreateControls();
      }
    }
    
    /// <summary>
    /// Applies only to TActionBarItem clients while alignment is enabled. Top- or bottom-aligned
    /// bars and floating unaligned bars take their height from GetBarHeight. A computed width is
    /// applied only to docked bars whose width differs, so a floating bar keeps the caller's width.
    /// </summary>
    public override void SetBounds(Int32 ALeft, Int32 ATop, Int32 AWidth, Int32 AHeight) {
      Int32 TempInt4;
      if (!AlignDisabled && ((ActionClient is TActionBarItem))) {
        {
          TAlign _9 = Align;
          if ((_9 == TAlign.alTop || _9 == TAlign.alBottom) || Floating && Align == TAlign.alNone) {
            (AHeight) = GetBarHeight();
          }
        }
        {
          TAlign _10 = Align;
          if ((_10 == TAlign.alLeft || _10 == TAlign.alRight) || Floating && Align == TAlign.alNone) {
            (TempInt4) = GetBarWidth();
          }
          else {
            (TempInt4) = AWidth;
          }
        }
        if (((!Floating) && (TempInt4 != Width))) {
          (AWidth) = TempInt4;
        }
      }
      base.SetBounds(ALeft, ATop, AWidth, AHeight);
    }
    
    /// <summary>
    /// Uses the manager's style when both exist; otherwise the first entry of ActionBarStyles.
    /// </summary>
    public virtual  TActionBarStyle Style() {
      TActionBarStyle Result;
      if ((ActionManager != null) && (ActionManager.Style != null)) {
        Result = ActionManager.Style;
      }
      else {
        Result = Elrevia.Vcl.Units.ActnMan.ActionBarStyles[0];
      }
      return Result;
    }
    
    #endregion
    
    /// <summary>
    /// The client whose items the controls show; Clear sets it to null.
    /// </summary>
    internal TActionClient FActionClient;
    
    internal TCustomActionManager FActionManager;
    
    internal Boolean FAllowHiding;
    
    internal TCanvas FCanvas;
    
    /// <summary>
    /// The explicitly assigned map; null means the default map is in use.
    /// </summary>
    internal TCustomActionBarColorMap FColorMap;
    
    internal Boolean FDesignable;
    
    internal Boolean FDesignMode;
    
    /// <summary>
    /// The Enabled state saved when runtime customizing disabled the bar.
    /// </summary>
    internal Boolean FEnabledState;
    
    internal TBarOrientation FOrientation;
    
    internal int FSpacing;
    
    internal TControlCreatedEvent FOnControlCreated;
    
    internal TGetControlClassEvent FOnGetControlClass;
    
    internal TNotifyEvent FOnPaint;
    
    internal Boolean FPersistentHotKeys;
    
    /// <summary>
    /// Column counter for vertical layouts, reset to 1 by AlignControls.
    /// </summary>
    internal int FHRowCount;
    
    /// <summary>
    /// Row counter for horizontal layouts, reset to 1 by AlignControls.
    /// </summary>
    internal int FVRowCount;
    
    internal int FVertMargin;
    
    internal int FHorzMargin;
    
    internal Boolean FHorzSeparator;
    
    /// <summary>
    /// Bar size saved on entering customizing; its cross-axis part is restored on leaving.
    /// </summary>
    internal TPoint FSavedSize;
    
    internal Boolean FVertSeparator;
    
    /// <summary>
    /// Largest visible control height from the current alignment pass; every control in a
    /// horizontal row gets this height.
    /// </summary>
    internal int FTallest;
    
    internal int FWidest;
    
    internal Boolean FContextBar;
    
    /// <summary>
    /// Map created from the style and owned by the bar, replaced by each SetupDefaultColorMap call
    /// and freed in Dispose.
    /// </summary>
    protected internal TCustomActionBarColorMap FDefaultColorMap;
    
    /// <summary>
    /// Auto-sizing state saved on entering customizing, restored when leaving.
    /// </summary>
    protected internal Boolean FSavedWrapState;
    
    /// <summary>
    /// On a change, the old manager's notification is removed and the controls are cleared. The new
    /// manager is then registered, so its removal reaches Notification as opRemove.
    /// </summary>
    internal void SetActionManager(TCustomActionManager Value) {
      if (!object.Equals(FActionManager, Value)) {
        if (FActionManager != null) {
          FActionManager.RemoveFreeNotification(this);
          Clear();
        }
        FActionManager = Value;
        if (FActionManager != null) FActionManager.FreeNotification(this);
      }
    }
    
    /// <summary>
    /// Each margin or separator setter realigns the controls before AdjustSize, so the size is
    /// computed from fresh row counts.
    /// </summary>
    internal void SetHorzMargin(Int32 Value) {
      if (FHorzMargin != Value) {
        FHorzMargin = Value;
        Realign();
        AdjustSize();
      }
    }
    
    internal void SetHorzSeparator(Boolean Value) {
      if (FHorzSeparator != Value) {
        FHorzSeparator = Value;
        Realign();
        AdjustSize();
      }
    }
    
    internal void SetVertMargin(Int32 Value) {
      if (FVertMargin != Value) {
        FVertMargin = Value;
        Realign();
        AdjustSize();
      }
    }
    
    internal void SetVertSeparator(Boolean Value) {
      if (FVertSeparator != Value) {
        FVertSeparator = Value;
        Realign();
        AdjustSize();
      }
    }
    
    /// <summary>
    /// Returns the 1-based row or column band containing Pt. Example: height 50 and 2 rows give
    /// bands of 25, so y = 30 is row 2 and y = 25 is row 1. When there are also several columns,
    /// the column found from X replaces the row. With one row and one column the result is 1.
    /// </summary>
    private static int GetRowAt(TCustomActionBar Self, TPoint Pt) {
      int Result;
      Result = 1;
      int TempInt11;
      if (Self.FVRowCount > 1) {
        (TempInt11) = (int)((uint)(Self.GetBarHeight()) / (uint)(Self.FVRowCount));
        Result = 1;
        while (Pt.Y > TempInt11 * Result) Result++;
      }
      int TempInt12;
      if (Self.FHRowCount > 1) {
        (TempInt12) = (int)((uint)(Self.GetBarWidth()) / (uint)(Self.FHRowCount));
        Result = 1;
        while (Pt.X > TempInt12 * Result) Result++;
      }
      return Result;
    }
    
    /// <summary>
    /// Forces the ActnMan unit's static constructor to run, so its static tables are set up before
    /// this class uses them.
    /// </summary>
    static TCustomActionBar() {
      RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
    }
  }
}
