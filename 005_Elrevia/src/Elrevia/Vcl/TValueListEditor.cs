/*
 * Presents a TValueListStrings list as a two-column grid where column 0 shows each line's name and
 * column 1 the text after its first "=". Every cell read or write goes through GetCell and SetCell
 * into that list, not into separate cell storage. Grid rows map to list indexes by subtracting
 * FixedRows, which SetColTitleState sets to 1 or 0 as titles are shown or hidden. The row count
 * follows the list through AdjustRowCount, reached via Refresh, which stays idle while the
 * FEditUpdate nesting counter is above zero. Per-row TItemProp entries control read-only state,
 * edit length, mask, style and pick list, while key and selection handling add, insert and delete
 * rows.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using BOOL = System.Boolean;
using Variant = System.Object;
using DelphiSystem = Elrevia.Delphi.Units.System;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl
{
  #region Types from Elrevia.Vcl.ValEdit
  [TUnitName("Elrevia.Vcl.ValEdit")]
  public class TValueListEditor : TCustomDrawGrid
  {
    #region Fields
    /// <summary>
    /// Scroll-bar selector passed to SetScrollRange in CreateWnd; the VK_ constants below are the
    /// key codes KeyDown switches on.
    /// </summary>
    private const int SB_VERT = 1;
    private const ushort VK_ESCAPE = 27;
    private const ushort VK_UP = 38;
    private const ushort VK_DOWN = 40;
    private const ushort VK_INSERT = 45;
    private const ushort VK_DELETE = 46;

    /// <summary>
    /// Captions drawn in row 0 while doColumnTitles is set; GetCell picks entry ACol and returns ""
    /// for columns past the end. The constructor adds two captions and Dispose frees the list.
    /// </summary>
    internal TStrings FTitleCaptions;
    /// <summary>
    /// Holds every key/value row as one "name=value" line; the grid keeps no other cell data, so
    /// all cell reads and writes end here.
    /// </summary>
    internal TValueListStrings FStrings;
    /// <summary>
    /// Key column permissions; SetKeyOptions can change the flags before storing them here.
    /// </summary>
    internal TKeyOptions FKeyOptions;
    internal TDisplayOptions FDisplayOptions;
    /// <summary>
    /// Kept separately so the value survives until CreateEditor builds the editor and copies it
    /// across.
    /// </summary>
    internal int FDropDownRows;
    /// <summary>
    /// Key text that FStrings.KeyIsValid rejected on the last SetEditText call; the same text
    /// arriving again is written through and the field cleared.
    /// </summary>
    internal string FDupKeySave;
    /// <summary>
    /// Set for the span of DeleteRow; it blocks nested deletes and stops SelectCell from treating
    /// the row change during a delete as leaving an empty row.
    /// </summary>
    internal BOOL FDeleting;
    /// <summary>
    /// Re-entry guard: assigning column widths in AdjustColWidths leads to ColWidthsChanged, which
    /// calls AdjustColWidths again.
    /// </summary>
    internal BOOL FAdjustingColWidths;
    /// <summary>
    /// Nesting depth of DisableEditUpdate calls; Refresh does nothing while it is above zero.
    /// </summary>
    internal int FEditUpdate;
    /// <summary>
    /// Strings.Count captured when the outermost DisableEditUpdate starts, compared again by
    /// EnableEditUpdate.
    /// </summary>
    internal int FCountSave;
    /// <summary>
    /// Null until CreateEditor runs, which is why setters that touch the editor test EditList
    /// first.
    /// </summary>
    internal TInplaceEditList FEditList;
    /// <summary>
    /// Handlers stored in these fields are single-valued; the matching event add accessors replace
    /// rather than combine them.
    /// </summary>
    internal TGetPickListEvent FOnGetPickList;
    internal TNotifyEvent FOnEditButtonClick;
    internal TOnValidateEvent FOnValidate;
    #endregion

    #region Methods
    /// <summary>
    /// Starts a suspended-update span; only the outermost call records the count, so nested calls
    /// compare against the count from before the whole span.
    /// </summary>
    internal void DisableEditUpdate()
    {
      if (FEditUpdate == 0)
        FCountSave = Strings.Count;
      ++FEditUpdate;
    }

    /// <summary>
    /// Ends a span begun by DisableEditUpdate; calls must be paired, as SetEditText does with
    /// try/finally.
    /// </summary>
    internal void EnableEditUpdate()
    {
      --FEditUpdate;
      if (FEditUpdate == 0)
      {
        // Refreshes only when the number of lines changed during the span; for example three lines
        // before and four after gives a Refresh, while edits that keep three lines do not.
        if (FCountSave != Strings.Count)
          Refresh();
      }

    }

    /// <summary>
    /// Looks up by key or index through FStrings; how the Variant is interpreted is left to
    /// FStrings.
    /// </summary>
    internal TItemProp GetItemProp([In] Variant KeyOrIndex)
    {
      TItemProp result;
      result = FStrings.GetItemProp(KeyOrIndex);
      return result;
    }

    /// <summary>
    /// Index is a grid row, not a list index, because it passes straight to GetCell; with titles
    /// shown, row 1 holds the first key.
    /// </summary>
    internal string GetKey(int Index)
    {
      string result;
      result = GetCell(0, Index);
      return result;
    }

    /// <summary>
    /// Returns "" both for a missing key and for a key whose value is empty, so the result alone
    /// cannot tell the two apart.
    /// </summary>
    internal string GetValue([In] string Key)
    {
      string result;
      int Row = 0;
      // FindRow already adds FixedRows, so Row here is a grid row suitable for the Cells indexer.
      if (FindRow(Key, ref Row))
        result = this[1, Row];
      else
        result = "";
      return result;
    }

    /// <summary>
    /// The change and changing handlers live on FStrings, not on the grid.
    /// </summary>
    internal TNotifyEvent GetOnStringsChange()
    {
      TNotifyEvent result;
      result = FStrings.get_OnChange();
      return result;
    }

    internal TNotifyEvent GetOnStringsChanging()
    {
      TNotifyEvent result;
      result = FStrings.get_OnChanging();
      return result;
    }

    /// <summary>
    /// Returns the live list, so edits made through it change what GetCell returns.
    /// </summary>
    internal TStrings GetStrings()
    {
      TStrings result;
      result = FStrings;
      return result;
    }

    /// <summary>
    /// Stores per-row properties in FStrings, where CanEditModify, GetEditLimit, GetEditMask and
    /// GetEditStyle look them up.
    /// </summary>
    internal void PutItemProp([In] Variant KeyOrIndex, [In] TItemProp Value)
    {
      FStrings.PutItemProp(KeyOrIndex, Value);
    }

    /// <summary>
    /// Only a change in the doColumnTitles bit changes FixedRows; other bits just refit and
    /// repaint.
    /// </summary>
    internal void SetDisplayOptions([In] TDisplayOptions Value)
    {
      if (((DisplayOptions & TDisplayOptions.doColumnTitles) != 0) != ((Value & TDisplayOptions.doColumnTitles) != 0))
        SetColTitleState(this, (Value & TDisplayOptions.doColumnTitles) != 0);
      // SetColTitleState has already run with the old options stored, and the AdjustRowCount
      // inside Refresh then reads the new ones.
      FDisplayOptions = Value;
      AdjustColWidths();
      Refresh();
    }

    /// <summary>
    /// Stores the value even with no editor so CreateEditor can apply it later.
    /// </summary>
    internal void SetDropDownRows([In] int Value)
    {
      FDropDownRows = Value;
      if (!(EditList == null))
        EditList.DropDownRows = Value;
    }

    /// <summary>
    /// Index is a grid row; the write rebuilds that line through SetCell, keeping the row's current
    /// value.
    /// </summary>
    internal void SetKey(int Index, [In] string Value)
    {
      SetCell(0, Index, Value);
    }

    internal void SetKeyOptions(TKeyOptions Value)
    {
      // When keyEdit is being turned off, the bit with value 2 is also cleared from the new value.
      if (((Value & TKeyOptions.keyEdit) == 0) && (FKeyOptions & TKeyOptions.keyEdit) != 0)
        Value = (TKeyOptions)(byte)((byte)Value & ~2);
      // Turning keyAdd on from off forces keyEdit on, because a new row starts with an empty key
      // and SelectCell refuses column 0 without keyEdit; going from no flags to keyAdd alone
      // stores keyAdd plus keyEdit.
      if (((Value & TKeyOptions.keyAdd) != 0) && (FKeyOptions & TKeyOptions.keyAdd) == 0)
        Value |= TKeyOptions.keyEdit;
      // With keys no longer editable the cursor leaves column 0, matching the rule SelectCell
      // applies.
      if (((Value & TKeyOptions.keyEdit) == 0) && Col == 0)
        Col = 1;
      FKeyOptions = Value;
    }

    /// <summary>
    /// Copies the captions in, so Value stays with the caller.
    /// </summary>
    internal void SetTitleCaptions([In] TStrings Value)
    {
      FTitleCaptions.Assign(Value);
      Refresh();
    }

    /// <summary>
    /// Existing key: only column 1 of its row is rewritten. Missing key: a new line is appended,
    /// unless the current row is an empty line that InsertRow reuses.
    /// </summary>
    internal void SetValue([In] string Key, [In] string Value)
    {
      int Row = 0;
      if (FindRow(Key, ref Row))
        this[1, Row] = Value;
      else
        InsertRow(Key, Value, true);
    }

    internal void SetOnStringsChange([In] TNotifyEvent Value)
    {
      FStrings.set_OnChange(Value);
    }

    internal void SetOnStringsChanging([In] TNotifyEvent Value)
    {
      FStrings.set_OnChanging(Value);
    }

    /// <summary>
    /// Pushes the handler into an existing editor too; otherwise CreateEditor applies it later.
    /// </summary>
    internal void SetOnEditButtonClick([In] TNotifyEvent Value)
    {
      FOnEditButtonClick = Value;
      if (!(EditList == null))
        EditList.set_OnEditButtonClick(FOnEditButtonClick);
    }

    /// <summary>
    /// Plain pass-through; the restriction on options lives in SetOptions.
    /// </summary>
    internal TGridOptions GetOptions()
    {
      TGridOptions result;
      result = base.Options;
      return result;
    }

    /// <summary>
    /// Column moving is refused with an exception before base.Options is touched, leaving the old
    /// options in place; GetCell maps column 0 to names and column 1 to values by position.
    /// </summary>
    internal void SetOptions([In] TGridOptions Value)
    {
      if ((Value & TGridOptions.goColMoving) != 0)
        throw new Exception(DelphiSystem.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SNoColumnMoving"));
      base.Options = Value;
    }

    /// <summary>
    /// After the base handling, fits the columns once the control is showing, because
    /// AdjustColWidths does nothing while it is hidden.
    /// </summary>
    [MessageMethod(45081)]
    public virtual void CMShowingChanged(ref TMessage Message)
    {
      base.CMShowingChanged(ref Message);
      if (Showing)
        AdjustColWidths();
    }

    /// <summary>
    /// Fits the two column widths into ClientWidth minus 2, but only when not already adjusting, a
    /// handle exists, the control is showing and doAutoColResize is set; otherwise it returns with
    /// no change.
    /// </summary>
    protected internal virtual void AdjustColWidths()
    {
      if (!FAdjustingColWidths)
      {
        if (HandleAllocated())
        {
          if (Showing)
          {
            if ((DisplayOptions & TDisplayOptions.doAutoColResize) != 0)
            {
              FAdjustingColWidths = true;
              try
              {
                // The one-argument indexer reads and writes column widths here; nothing changes
                // when they already fill the space.
                if (this[0] + this[1] != ClientWidth - 2)
                {
                  // Fixed key column: the value column takes the rest, so ClientWidth 300 with a
                  // key width of 100 gives a value width of 198.
                  if ((DisplayOptions & TDisplayOptions.doKeyColFixed) != 0)
                    this[1] = ClientWidth - this[0] - 2;
                  else
                  {
                    // Even split with the odd pixel going to the value column; for ClientWidth 301
                    // the space is 299, giving 149 and 150.
                    this[0] = (ClientWidth - 2) / 2;
                    this[1] = this[0] + (ClientWidth - 2) % 2;
                  }
                }
              }
              finally
              {
                // Cleared in finally so an exception from a width assignment cannot leave fitting
                // disabled for good.
                FAdjustingColWidths = false;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Derives the grid row count from the list: lines plus FixedRows, or FixedRows plus one blank
    /// row when the list is empty. With titles and three lines that is 4; with titles and no lines
    /// it is 2.
    /// </summary>
    protected internal virtual void AdjustRowCount()
    {
      int i_1 = 0;
      if (Strings.Count > 0)
        i_1 = Strings.Count + FixedRows;
      else
        i_1 = FixedRows + 1;
      if (i_1 != RowCount)
      {
        // Pulls the current row back inside the new count before shrinking; for example Row 5 with
        // a new count of 4 moves to row 3.
        if (i_1 < Row)
          Row = i_1 - 1;
        // Keeps the cursor off the title row.
        if (((DisplayOptions & TDisplayOptions.doColumnTitles) != 0) && Row == 0)
          Row = 1;
        // Writes through base because this class exposes RowCount as read-only.
        base.RowCount = i_1;
      }
    }

    /// <summary>
    /// Refits first, then lets the base react; the FAdjustingColWidths guard stops the width writes
    /// inside from recursing.
    /// </summary>
    protected internal override void ColWidthsChanged()
    {
      AdjustColWidths();
      base.ColWidthsChanged();
    }

    /// <summary>
    /// The base must allow editing first; a row's TItemProp can then only narrow that by making the
    /// cell read-only. Rows with no TItemProp keep the base answer.
    /// </summary>
    protected internal override bool CanEditModify()
    {
      bool result = false;
      result = base.CanEditModify();
      if (result)
      {
        // Row minus FixedRows turns the current grid row into a list index.
        TItemProp Temp_1 = FStrings.FindItemProp(Row - FixedRows, false);
        if (!(Temp_1 == null))
          result = !Temp_1.ReadOnly;
      }

      return result;
    }

    /// <summary>
    /// Builds the drop-down capable editor and copies in settings stored while it did not exist;
    /// pick-list requests are routed to EditListGetItems.
    /// </summary>
    protected internal override TInplaceEdit CreateEditor()
    {
      TInplaceEdit result;
      FEditList = new TInplaceEditList(this);
      EditList.DropDownRows = FDropDownRows;
      EditList.set_OnEditButtonClick(FOnEditButtonClick);
      EditList.set_OnGetPickListitems(new TOnGetPickListItems(EditListGetItems));
      result = FEditList;
      return result;
    }

    /// <summary>
    /// Once the window exists, the vertical scroll range is set to 0..0 without a redraw.
    /// </summary>
    protected internal override void CreateWnd()
    {
      base.CreateWnd();
      Windows.SetScrollRange(Handle, SB_VERT, 0, 0, (LongBool)0);
    }

    /// <summary>
    /// Validation runs before leaving: if DoOnValidate throws, ExceptObject is set, focus returns
    /// to the grid and the exception propagates, so base.DoExit and HideEdit are skipped.
    /// </summary>
    protected internal override void DoExit()
    {
      try
      {
        DoOnValidate();
      }
      catch (Exception E_2)
      {
        // Non-Exception throws arrive wrapped; the wrapped object is recorded instead of the
        // wrapper.
        DelphiSystem.ExceptObject = E_2 is RuntimeWrappedException ? (E_2 as RuntimeWrappedException).WrappedException : E_2;
        SetFocus();
        throw;
      }
      base.DoExit();
      HideEdit();
    }

    /// <summary>
    /// With DefaultDrawing on, paints the text first; base.DrawCell is called either way.
    /// </summary>
    protected internal override void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState)
    {
      string s_2 = "";
      TItemProp Item_3 = null;
      if (DefaultDrawing)
      {
        // Only key cells of data rows (ARow at least FixedRows) look for a TItemProp, whose
        // non-empty KeyDesc replaces the key text on screen while the stored key stays unchanged.
        if (ACol == 0 && ARow > FixedRows - 1)
          Item_3 = FStrings.FindItemProp(ARow - FixedRows, false);
        else
          Item_3 = null;
        if (Item_3 != null && !(Item_3.KeyDesc == ""))
          s_2 = Item_3.KeyDesc;
        else
          s_2 = this[ACol, ARow];
        // Text sits 2 pixels in from the cell's top-left corner and is clipped to ARect.
        Canvas.TextRect(ARect, ARect.Left + 2, ARect.Top + 2, s_2);
      }
      base.DrawCell(ACol, ARow, ARect, AState);
    }

    /// <summary>
    /// Fires OnValidate only when a handler is set, the in-place editor exists and reports changes;
    /// it passes the current Col and Row plus that row's key and value.
    /// </summary>
    protected internal virtual void DoOnValidate()
    {
      if (FOnValidate != null && !(InplaceEditor == null) && InplaceEditor.Modified)
        FOnValidate(this, Col, Row, GetCell(0, Row), GetCell(1, Row));
    }

    /// <summary>
    /// Fills Items for the value column only: first with the row's own pick list or nothing, then
    /// GetPickList with ClearFirst false lets OnGetPickList add to them. Key column requests leave
    /// Items untouched.
    /// </summary>
    protected internal void EditListGetItems(int ACol, int ARow, TStrings Items)
    {
      TItemProp Item_2 = null;
      if (ACol != 0)
      {
        Item_2 = FStrings.FindItemProp(ARow - FixedRows, false);
        if (Item_2 != null && Item_2.HasPickList())
          Items.Assign(Item_2.PickList);
        else
          Items.Clear();
        GetPickList(Items, false);
      }

    }

    protected internal virtual string GetCell(int ACol, int ARow)
    {
      string result;
      int i_2 = 0;
      int i_3 = 0;
      // Row 0 is the title row only while doColumnTitles is set; otherwise row 0 is data.
      if ((ARow == 0) && ((DisplayOptions & TDisplayOptions.doColumnTitles) != 0))
      {
        if (ACol < FTitleCaptions.Count)
          result = FTitleCaptions.get_Strings(ACol);
        else
          result = "";
      }
      else
      {
        // An empty list yields "" for every non-title cell, which covers the blank row
        // AdjustRowCount keeps.
        if (Strings.Count == 0)
          result = "";
        else
        {
          i_2 = ARow - FixedRows;
          if (ACol == 0)
            result = Strings.get_Names(i_2);
          else
          {
            // Everything up to and including the first "=" is dropped, with Pos counting from 1:
            // for "a=b=c" Pos gives 2 and Delete removes two characters, leaving "b=c". A line
            // with no "=" is returned whole as the value.
            result = Strings.get_Strings(i_2);
            i_3 = DelphiSystem.Pos("=", result);
            if (i_3 > 0)
              DelphiSystem.Delete(ref result, 1, i_3);
          }

        }

      }

      return result;
    }

    protected internal int GetColCount()
    {
      int result;
      result = base.ColCount;
      return result;
    }

    /// <summary>
    /// A row with a TItemProp uses its MaxLength, otherwise the base limit; the row used is the
    /// current Row.
    /// </summary>
    protected internal override int GetEditLimit()
    {
      int result;
      TItemProp Temp_1 = FStrings.FindItemProp(Row - FixedRows, false);
      if (!(Temp_1 == null))
        result = Temp_1.MaxLength;
      else
        result = base.GetEditLimit();
      return result;
    }

    /// <summary>
    /// Starts from the row's EditMask or "", then OnGetEditMask may replace it through the ref
    /// parameter.
    /// </summary>
    protected internal override string GetEditMask(int ACol, int ARow)
    {
      string result;
      TItemProp Temp_1 = FStrings.FindItemProp(ARow - FixedRows, false);
      if (!(Temp_1 == null))
        result = Temp_1.EditMask;
      else
        result = "";
      if (get_OnGetEditMask() != null)
        get_OnGetEditMask()(this, ACol, ARow, ref result);
      return result;
    }

    /// <summary>
    /// Key cells always edit as plain text. For value cells a non-simple style from TItemProp wins;
    /// else the style becomes a pick list when GetPickList, clearing first, loads at least one item
    /// into the editor's list.
    /// </summary>
    protected internal override TEditStyle GetEditStyle(int ACol, int ARow)
    {
      TEditStyle Result_4 = TEditStyle.esSimple;
      TItemProp Temp_1 = null;
      if (ACol != 0)
      {
        Temp_1 = FStrings.FindItemProp(ARow - FixedRows, false);
        if (!(Temp_1 == null) && Temp_1.EditStyle != TEditStyle.esSimple)
          Result_4 = Temp_1.EditStyle;
        else if (GetPickList(EditList.PickList.Items, true))
          Result_4 = TEditStyle.esPickList;
      }

      return Result_4;
    }

    /// <summary>
    /// Shows the stored cell text unless OnGetEditText changes it through the ref parameter.
    /// </summary>
    protected internal override string GetEditText(int ACol, int ARow)
    {
      string result;
      result = this[ACol, ARow];
      if (get_OnGetEditText() != null)
        get_OnGetEditText()(this, ACol, ARow, ref result);
      return result;
    }

    /// <summary>
    /// Asks OnGetPickList for items keyed by the current row's key; with no handler or an empty key
    /// it leaves Values alone and returns false.
    /// </summary>
    protected internal bool GetPickList(TStrings Values, [DefaultParameterValue(true)] bool ClearFirst)
    {
      bool result = false;
      if (FOnGetPickList != null && get_Keys(Row) != "")
      {
        Values.BeginUpdate();
        try
        {
          if (ClearFirst)
            Values.Clear();
          FOnGetPickList(this, get_Keys(Row), Values);
          // True when the handler left any items; the editor's PickListLoaded flag mirrors this.
          result = Values.Count > 0;
          EditList.PickListLoaded = result;
        }
        finally
        {
          // EndUpdate in finally pairs the BeginUpdate even when the handler throws.
          Values.EndUpdate();
        }
      }
      else
        result = false;
      return result;
    }

    protected internal int GetRowCount()
    {
      int result;
      result = base.RowCount;
      return result;
    }

    /// <summary>
    /// Tells whether the current row is an existing line with empty key and value; the blank row
    /// past the end of the list gives false.
    /// </summary>
    protected internal bool IsEmptyRow()
    {
      bool result = false;
      if (Row - FixedRows >= Strings.Count)
        result = false;
      else
        result = (this[0, Row] == "") && (this[1, Row] == "");
      return result;
    }

    /// <summary>
    /// Handles row navigation and editing keys, zeroing Key for most handled cases before passing
    /// it to base.KeyDown so the base does not act on it again.
    /// </summary>
    protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
    {
      switch (Key)
      {
        case VK_DOWN:
          // Shift must equal exactly Ctrl; Ctrl+Down jumps to the last grid row.
          if (Shift == TShiftState.ssCtrl)
          {
            KeyChange(ref Key, this, RowCount - 1);
          }
          else
          {
            if (Shift == ((TShiftState)0))
            {
              // Plain Down on the last row appends a blank line when CanAdd allows and moves to
              // it; InsertRow returns the new grid row.
              if (Row == RowCount - 1)
              {
                if (CanAdd(this))
                {
                  KeyChange(ref Key, this, InsertRow("", "", true));
                }
              }
            }
          }

          break;

        case VK_UP:
          if (Shift == TShiftState.ssCtrl)
          {
            // Ctrl+Up jumps to the first data row, below any title row.
            KeyChange(ref Key, this, FixedRows);
          }

          break;

        case VK_INSERT:
          if (CanAdd(this))
          {
            // Insert adds a blank line before the current one, or reuses the current row if it is
            // already an empty line; either way InsertRow returns the current row, which now holds
            // the blank line.
            KeyChange(ref Key, this, InsertRow("", "", false));
          }

          break;

        case VK_DELETE:
          if (Shift == TShiftState.ssCtrl)
          {
            // Ctrl+Delete removes the current row only when keyDelete is set.
            if ((KeyOptions & TKeyOptions.keyDelete) != 0)
            {
              DeleteRow(Row);
              Key = 0;
            }

          }

          break;

        case VK_ESCAPE:
          // Escape first reverts unsaved editor text; with nothing to revert an empty row is
          // deleted. Key stays set, so the base also sees it.
          RestoreCurrentRow();
          break;
      }

      base.KeyDown(ref Key, Shift);
    }

    /// <summary>
    /// Refits columns to the new client width.
    /// </summary>
    protected internal override void Resize()
    {
      base.Resize();
      AdjustColWidths();
    }

    /// <summary>
    /// Moves the list line first so the text follows the grid row; both indexes are grid rows
    /// converted by subtracting FixedRows.
    /// </summary>
    protected internal override void RowMoved(int FromIndex, int ToIndex)
    {
      Strings.Move(FromIndex - FixedRows, ToIndex - FixedRows);
      base.RowMoved(FromIndex, ToIndex);
    }

    /// <summary>
    /// Leaving an existing empty row deletes it instead of moving normally.
    /// </summary>
    protected internal override bool SelectCell(int ACol, int ARow)
    {
      bool Result_4 = false;
      bool FromTop_5 = false;
      if (((ARow != Row) && (Strings.Count > 0) && (IsEmptyRow()) && !FDeleting))
      {
        // Going up, the target row index is unchanged by deleting a row below it, so the move is
        // allowed. Going down, the target shifts up one, so the move is refused and FocusCell goes
        // to ARow - 1 instead; for example Row 3 empty and ARow 5 ends on row 4.
        FromTop_5 = ARow < Row;
        Result_4 = FromTop_5;
        DeleteRow(Row);
        if (!FromTop_5)
          FocusCell(ACol, ARow - 1, true);
      }
      else
      {
        // Otherwise the current cell is validated before the base decides; column 0 is selectable
        // only with goRowSelect or keyEdit.
        DoOnValidate();
        Result_4 = base.SelectCell(ACol, ARow) && ((Options & TGridOptions.goRowSelect) != 0 || (KeyOptions & TKeyOptions.keyEdit) != 0 || ACol > 0);
      }

      return Result_4;
    }

    /// <summary>
    /// Rebuilds the whole line with ValEdit.FormatLine, taking the other column's current text from
    /// the indexer.
    /// </summary>
    protected internal virtual void SetCell(int ACol, int ARow, [In] string Value)
    {
      int i_3 = 0;
      string s_4 = "";
      i_3 = ARow - FixedRows;
      if (ACol == 0)
        s_4 = ValEdit.FormatLine(Value, this[1, ARow]);
      else
        s_4 = ValEdit.FormatLine(this[0, ARow], Value);
      // A row at or past the end of the list appends one line, however far past; with Count 2,
      // list index 2 and list index 5 both add at index 2.
      if (i_3 >= Strings.Count)
        Strings.Add(s_4);
      else
        Strings.set_Strings(i_3, s_4);
    }

    /// <summary>
    /// Writes typed text through to FStrings with row-count refresh suspended.
    /// </summary>
    protected internal override void SetEditText(int ACol, int ARow, [In] string Value)
    {
      base.SetEditText(ACol, ARow, Value);
      DisableEditUpdate();
      try
      {
        // Typing into the blank row past the list adds an empty line for it, and FCountSave takes
        // the new count so this append alone does not make EnableEditUpdate refresh.
        if (ARow - FixedRows >= Strings.Count && Value != "")
        {
          Strings.Append("");
          FCountSave = FStrings.Count;
        }

        if (Value != this[ACol, ARow])
        {
          // A key that KeyIsValid rejects is only remembered the first time, not stored; the same
          // text sent again is stored. For example "a" rejected sets FDupKeySave to "a", and a
          // second "a" writes it and clears FDupKeySave.
          if (ACol == 0 && !FStrings.KeyIsValid(Value, false) && FDupKeySave != Value)
            FDupKeySave = Value;
          else
          {
            FDupKeySave = "";
            this[ACol, ARow] = Value;
          }

        }

      }
      finally
      {
        // Runs even when the write throws, so FEditUpdate returns to its earlier depth.
        EnableEditUpdate();
      }
    }

    /// <summary>
    /// Copies the lines into the existing FStrings; the grid keeps its own list object and Value
    /// stays with the caller.
    /// </summary>
    protected internal virtual void SetStrings([In] TStrings Value)
    {
      FStrings.Assign(Value);
    }

    /// <summary>
    /// Hides the in-place editor so it holds no text from before a change to the lines.
    /// </summary>
    protected internal virtual void StringsChanging()
    {
      HideEdit();
    }

    /// <summary>
    /// Reports captions as worth saving only when they differ from the two default resource
    /// captions, each followed by CRLF, that the constructor sets.
    /// </summary>
    protected internal bool TitleCaptionsStored()
    {
      bool result = false;
      result = get_TitleCaptions().Text != DelphiSystem.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SKeyCaption") + "\r\n" + DelphiSystem.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SValueCaption") + "\r\n";
      return result;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Same object as FEditList; null until CreateEditor runs.
    /// </summary>
    protected internal TInplaceEditList EditList
    {
      get
      {
        return FEditList;
      }

    }

    /// <summary>
    /// Synchronized accessors lock on this instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnEditButtonClick()
    {
      TNotifyEvent result;
      result = FOnEditButtonClick;
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnEditButtonClick([In] TNotifyEvent Value)
    {
      SetOnEditButtonClick(Value);
    }

    /// <summary>
    /// Holds one handler: add replaces any earlier one, and remove clears only when given the
    /// handler now stored. The other events here built on set_ accessors behave the same way.
    /// </summary>
    public event TNotifyEvent OnEditButtonClick
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnEditButtonClick(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (ReferenceEquals(get_OnEditButtonClick(), value))
          set_OnEditButtonClick(null);
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TGetPickListEvent get_OnGetPickList()
    {
      TGetPickListEvent result;
      result = FOnGetPickList;
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnGetPickList(TGetPickListEvent Value)
    {
      FOnGetPickList = Value;
    }

    public event TGetPickListEvent OnGetPickList
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnGetPickList(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (ReferenceEquals(get_OnGetPickList(), value))
          set_OnGetPickList(null);
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnStringsChange()
    {
      TNotifyEvent result;
      result = GetOnStringsChange();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnStringsChange([In] TNotifyEvent Value)
    {
      SetOnStringsChange(Value);
    }

    public event TNotifyEvent OnStringsChange
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnStringsChange(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (ReferenceEquals(get_OnStringsChange(), value))
          set_OnStringsChange(null);
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnStringsChanging()
    {
      TNotifyEvent result;
      result = GetOnStringsChanging();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnStringsChanging([In] TNotifyEvent Value)
    {
      SetOnStringsChanging(Value);
    }

    public event TNotifyEvent OnStringsChanging
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnStringsChanging(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (ReferenceEquals(get_OnStringsChanging(), value))
          set_OnStringsChanging(null);
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TOnValidateEvent get_OnValidate()
    {
      TOnValidateEvent result;
      result = FOnValidate;
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnValidate(TOnValidateEvent Value)
    {
      FOnValidate = Value;
    }

    public event TOnValidateEvent OnValidate
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnValidate(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (ReferenceEquals(get_OnValidate(), value))
          set_OnValidate(null);
      }

    }

    /// <summary>
    /// Every access goes through GetCell and SetCell, so reading a title cell gives a caption and
    /// writing a data cell rewrites a whole line.
    /// </summary>
    [IndexerName("Cells")]
    [Browsable(false)]
    public string this[int ACol, int ARow]
    {
      get
      {
        string result;
        result = GetCell(ACol, ARow);
        return result;
      }

      [param: In]
      set
      {
        SetCell(ACol, ARow, value);
      }

    }

    [Browsable(false)]
    public int ColCount
    {
      get
      {
        int result;
        result = GetColCount();
        return result;
      }

      set
      {
        base.ColCount = value;
      }

    }

    /// <summary>
    /// KeyOrIndex is passed unchanged to FStrings.
    /// </summary>
    [SpecialName]
    public TItemProp get_ItemProps([In] Variant KeyOrIndex)
    {
      TItemProp result;
      result = GetItemProp(KeyOrIndex);
      return result;
    }

    [SpecialName]
    public void set_ItemProps([In] Variant KeyOrIndex, [In] TItemProp Value)
    {
      PutItemProp(KeyOrIndex, Value);
    }

    /// <summary>
    /// Index is a grid row, as in GetKey.
    /// </summary>
    [SpecialName]
    public string get_Keys(int Index)
    {
      string result;
      result = GetKey(Index);
      return result;
    }

    [SpecialName]
    public void set_Keys(int Index, [In] string Value)
    {
      SetKey(Index, Value);
    }

    /// <summary>
    /// Read-only here; code in this class sets base.RowCount directly.
    /// </summary>
    [Browsable(false)]
    public int RowCount
    {
      get
      {
        int result;
        result = GetRowCount();
        return result;
      }

    }

    /// <summary>
    /// Get returns "" for an absent key; set adds a line for it.
    /// </summary>
    [SpecialName]
    public string get_Values([In] string Key)
    {
      string result;
      result = GetValue(Key);
      return result;
    }

    [SpecialName]
    public void set_Values([In] string Key, [In] string Value)
    {
      SetValue(Key, Value);
    }

    [Browsable(false)]
    public int VisibleColCount
    {
      get
      {
        int result;
        result = base.VisibleColCount;
        return result;
      }

    }

    [Browsable(false)]
    public int VisibleRowCount
    {
      get
      {
        int result;
        result = base.VisibleRowCount;
        return result;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnClick()
    {
      TNotifyEvent result;
      result = base.get_OnClick();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnClick(TNotifyEvent Value)
    {
      base.set_OnClick(Value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool stored_OnClick()
    {
      bool result;
      result = base.stored_OnClick();
      return result;
    }

    /// <summary>
    /// Forwarded to the base event, so combining behaviour is the base's; the events below written
    /// with base += and -= follow the same pattern.
    /// </summary>
    public event TNotifyEvent OnClick
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnClick -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TContextPopupEvent get_OnContextPopup()
    {
      TContextPopupEvent result;
      result = base.get_OnContextPopup();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnContextPopup(TContextPopupEvent Value)
    {
      base.set_OnContextPopup(Value);
    }

    public event TContextPopupEvent OnContextPopup
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnContextPopup += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnContextPopup -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnDblClick()
    {
      TNotifyEvent result;
      result = base.get_OnDblClick();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnDblClick(TNotifyEvent Value)
    {
      base.set_OnDblClick(Value);
    }

    public event TNotifyEvent OnDblClick
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnDblClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnDblClick -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TDragDropEvent get_OnDragDrop()
    {
      TDragDropEvent result;
      result = base.get_OnDragDrop();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnDragDrop(TDragDropEvent Value)
    {
      base.set_OnDragDrop(Value);
    }

    public event TDragDropEvent OnDragDrop
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnDragDrop += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnDragDrop -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TDragOverEvent get_OnDragOver()
    {
      TDragOverEvent result;
      result = base.get_OnDragOver();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnDragOver(TDragOverEvent Value)
    {
      base.set_OnDragOver(Value);
    }

    public event TDragOverEvent OnDragOver
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnDragOver += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnDragOver -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TDrawCellEvent get_OnDrawCell()
    {
      TDrawCellEvent result;
      result = base.get_OnDrawCell();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnDrawCell(TDrawCellEvent Value)
    {
      base.set_OnDrawCell(Value);
    }

    public event TDrawCellEvent OnDrawCell
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnDrawCell += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnDrawCell -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TEndDragEvent get_OnEndDock()
    {
      TEndDragEvent result;
      result = base.get_OnEndDock();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnEndDock(TEndDragEvent Value)
    {
      base.set_OnEndDock(Value);
    }

    public event TEndDragEvent OnEndDock
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnEndDock += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnEndDock -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TEndDragEvent get_OnEndDrag()
    {
      TEndDragEvent result;
      result = base.get_OnEndDrag();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnEndDrag(TEndDragEvent Value)
    {
      base.set_OnEndDrag(Value);
    }

    public event TEndDragEvent OnEndDrag
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnEndDrag += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnEndDrag -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnEnter()
    {
      TNotifyEvent result;
      result = base.get_OnEnter();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnEnter(TNotifyEvent Value)
    {
      base.set_OnEnter(Value);
    }

    public event TNotifyEvent OnEnter
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnEnter += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnEnter -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnExit()
    {
      TNotifyEvent result;
      result = base.get_OnExit();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnExit(TNotifyEvent Value)
    {
      base.set_OnExit(Value);
    }

    public event TNotifyEvent OnExit
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnExit += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnExit -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TGetEditEvent get_OnGetEditMask()
    {
      TGetEditEvent result;
      result = base.get_OnGetEditMask();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnGetEditMask(TGetEditEvent Value)
    {
      base.set_OnGetEditMask(Value);
    }

    public event TGetEditEvent OnGetEditMask
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnGetEditMask += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnGetEditMask -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TGetEditEvent get_OnGetEditText()
    {
      TGetEditEvent result;
      result = base.get_OnGetEditText();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnGetEditText(TGetEditEvent Value)
    {
      base.set_OnGetEditText(Value);
    }

    public event TGetEditEvent OnGetEditText
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnGetEditText += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnGetEditText -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TKeyEvent get_OnKeyDown()
    {
      TKeyEvent result;
      result = base.get_OnKeyDown();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnKeyDown(TKeyEvent Value)
    {
      base.set_OnKeyDown(Value);
    }

    public event TKeyEvent OnKeyDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnKeyDown += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnKeyDown -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TKeyPressEvent get_OnKeyPress()
    {
      TKeyPressEvent result;
      result = base.get_OnKeyPress();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnKeyPress(TKeyPressEvent Value)
    {
      base.set_OnKeyPress(Value);
    }

    public event TKeyPressEvent OnKeyPress
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnKeyPress += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnKeyPress -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TKeyEvent get_OnKeyUp()
    {
      TKeyEvent result;
      result = base.get_OnKeyUp();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnKeyUp(TKeyEvent Value)
    {
      base.set_OnKeyUp(Value);
    }

    public event TKeyEvent OnKeyUp
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnKeyUp += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnKeyUp -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseActivateEvent get_OnMouseActivate()
    {
      TMouseActivateEvent result;
      result = base.get_OnMouseActivate();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseActivate(TMouseActivateEvent Value)
    {
      base.set_OnMouseActivate(Value);
    }

    public event TMouseActivateEvent OnMouseActivate
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseActivate += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseActivate -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseEvent get_OnMouseDown()
    {
      TMouseEvent result;
      result = base.get_OnMouseDown();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseDown(TMouseEvent Value)
    {
      base.set_OnMouseDown(Value);
    }

    public event TMouseEvent OnMouseDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseDown += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseDown -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseMoveEvent get_OnMouseMove()
    {
      TMouseMoveEvent result;
      result = base.get_OnMouseMove();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseMove(TMouseMoveEvent Value)
    {
      base.set_OnMouseMove(Value);
    }

    public event TMouseMoveEvent OnMouseMove
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseMove += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseMove -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseEvent get_OnMouseUp()
    {
      TMouseEvent result;
      result = base.get_OnMouseUp();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseUp(TMouseEvent Value)
    {
      base.set_OnMouseUp(Value);
    }

    public event TMouseEvent OnMouseUp
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseUp += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseUp -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseWheelUpDownEvent get_OnMouseWheelDown()
    {
      TMouseWheelUpDownEvent result;
      result = base.get_OnMouseWheelDown();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseWheelDown(TMouseWheelUpDownEvent Value)
    {
      base.set_OnMouseWheelDown(Value);
    }

    public event TMouseWheelUpDownEvent OnMouseWheelDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseWheelDown += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseWheelDown -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMouseWheelUpDownEvent get_OnMouseWheelUp()
    {
      TMouseWheelUpDownEvent result;
      result = base.get_OnMouseWheelUp();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMouseWheelUp(TMouseWheelUpDownEvent Value)
    {
      base.set_OnMouseWheelUp(Value);
    }

    public event TMouseWheelUpDownEvent OnMouseWheelUp
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnMouseWheelUp += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnMouseWheelUp -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMovedEvent get_OnRowMoved()
    {
      TMovedEvent result;
      result = base.get_OnRowMoved();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnRowMoved(TMovedEvent Value)
    {
      base.set_OnRowMoved(Value);
    }

    public event TMovedEvent OnRowMoved
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnRowMoved += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnRowMoved -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TSelectCellEvent get_OnSelectCell()
    {
      TSelectCellEvent result;
      result = base.get_OnSelectCell();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnSelectCell(TSelectCellEvent Value)
    {
      base.set_OnSelectCell(Value);
    }

    public event TSelectCellEvent OnSelectCell
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnSelectCell += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnSelectCell -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TSetEditEvent get_OnSetEditText()
    {
      TSetEditEvent result;
      result = base.get_OnSetEditText();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnSetEditText(TSetEditEvent Value)
    {
      base.set_OnSetEditText(Value);
    }

    public event TSetEditEvent OnSetEditText
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnSetEditText += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnSetEditText -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TStartDockEvent get_OnStartDock()
    {
      TStartDockEvent result;
      result = base.get_OnStartDock();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnStartDock(TStartDockEvent Value)
    {
      base.set_OnStartDock(Value);
    }

    public event TStartDockEvent OnStartDock
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnStartDock += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnStartDock -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TStartDragEvent get_OnStartDrag()
    {
      TStartDragEvent result;
      result = base.get_OnStartDrag();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnStartDrag(TStartDragEvent Value)
    {
      base.set_OnStartDrag(Value);
    }

    public event TStartDragEvent OnStartDrag
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnStartDrag += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnStartDrag -= value;
      }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnTopLeftChanged()
    {
      TNotifyEvent result;
      result = base.get_OnTopLeftChanged();
      return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnTopLeftChanged(TNotifyEvent Value)
    {
      base.set_OnTopLeftChanged(Value);
    }

    public event TNotifyEvent OnTopLeftChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        base.OnTopLeftChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        base.OnTopLeftChanged -= value;
      }

    }

    /// <summary>
    /// These published members forward to the base members without change.
    /// </summary>
    [DefaultValue((short)0)]
    [Browsable(true)]
    public new TAlign Align
    {
      get
      {
        TAlign result;
        result = base.Align;
        return result;
      }

      set
      {
        base.Align = value;
      }

    }

    [SpecialName]
    public TAnchors get_Anchors()
    {
      TAnchors result;
      result = base.Anchors;
      return result;
    }

    [SpecialName]
    public void set_Anchors(TAnchors Value)
    {
      base.Anchors = Value;
    }

    public bool stored_Anchors()
    {
      bool result;
      result = base.stored_Anchors();
      return result;
    }

    [SpecialName]
    public TBiDiMode get_BiDiMode()
    {
      TBiDiMode result;
      result = base.BiDiMode;
      return result;
    }

    [SpecialName]
    public void set_BiDiMode(TBiDiMode Value)
    {
      base.BiDiMode = Value;
    }

    public bool stored_BiDiMode()
    {
      bool result;
      result = base.stored_BiDiMode();
      return result;
    }

    [DefaultValue((short)1)]
    [Browsable(true)]
    public TBorderStyle BorderStyle
    {
      get
      {
        TBorderStyle result;
        result = base.BorderStyle;
        return result;
      }

      set
      {
        base.BorderStyle = value;
      }

    }

    [SpecialName]
    public TColor get_Color()
    {
      TColor result;
      result = base.Color;
      return result;
    }

    [SpecialName]
    public void set_Color(TColor Value)
    {
      base.Color = Value;
    }

    public bool stored_Color()
    {
      bool result;
      result = base.stored_Color();
      return result;
    }

    [Browsable(true)]
    public TSizeConstraints Constraints
    {
      get
      {
        TSizeConstraints result;
        result = base.Constraints;
        return result;
      }

      [param: In]
      set
      {
        base.Constraints = value;
      }

    }

    [SpecialName]
    public bool get_Ctl3D()
    {
      bool result;
      result = base.Ctl3D;
      return result;
    }

    [SpecialName]
    public void set_Ctl3D(bool Value)
    {
      base.Ctl3D = Value;
    }

    public bool stored_Ctl3D()
    {
      bool result;
      result = base.stored_Ctl3D();
      return result;
    }

    [DefaultValue(150)]
    [Browsable(true)]
    public int DefaultColWidth
    {
      get
      {
        int result;
        result = base.DefaultColWidth;
        return result;
      }

      set
      {
        base.DefaultColWidth = value;
      }

    }

    /// <summary>
    /// When false, DrawCell skips its own text painting and only calls the base.
    /// </summary>
    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public bool DefaultDrawing
    {
      get
      {
        bool result;
        result = base.DefaultDrawing;
        return result;
      }

      set
      {
        base.DefaultDrawing = value;
      }

    }

    [DefaultValue(18)]
    [Browsable(true)]
    public int DefaultRowHeight
    {
      get
      {
        int result;
        result = base.DefaultRowHeight;
        return result;
      }

      set
      {
        base.DefaultRowHeight = value;
      }

    }

    /// <summary>
    /// Reads the field directly; the setter goes through SetDisplayOptions to adjust fixed rows,
    /// widths and painting.
    /// </summary>
    [DefaultValue((short)7)]
    [Browsable(true)]
    public TDisplayOptions DisplayOptions
    {
      get
      {
        TDisplayOptions result;
        result = FDisplayOptions;
        return result;
      }

      [param: In]
      set
      {
        SetDisplayOptions(value);
      }

    }

    [DefaultValue((short)(-12))]
    [Browsable(true)]
    public new TCursor DragCursor
    {
      get
      {
        TCursor result;
        result = base.DragCursor;
        return result;
      }

      set
      {
        base.DragCursor = value;
      }

    }

    [DefaultValue((short)0)]
    [Browsable(true)]
    public new TDragKind DragKind
    {
      get
      {
        TDragKind result;
        result = base.DragKind;
        return result;
      }

      set
      {
        base.DragKind = value;
      }

    }

    [DefaultValue((short)0)]
    [Browsable(true)]
    public new TDragMode DragMode
    {
      get
      {
        TDragMode result;
        result = base.DragMode;
        return result;
      }

      set
      {
        base.DragMode = value;
      }

    }

    /// <summary>
    /// Stored even before an editor exists; SetDropDownRows forwards it when one does.
    /// </summary>
    [DefaultValue(8)]
    [Browsable(true)]
    public int DropDownRows
    {
      get
      {
        int result;
        result = FDropDownRows;
        return result;
      }

      [param: In]
      set
      {
        SetDropDownRows(value);
      }

    }

    [SpecialName]
    public bool get_Enabled()
    {
      bool result;
      result = base.Enabled;
      return result;
    }

    [SpecialName]
    public void set_Enabled(bool Value)
    {
      base.Enabled = Value;
    }

    public bool stored_Enabled()
    {
      bool result;
      result = base.stored_Enabled();
      return result;
    }

    [DefaultValue(-16777201)]
    [Browsable(true)]
    public TColor FixedColor
    {
      get
      {
        TColor result;
        result = base.FixedColor;
        return result;
      }

      set
      {
        base.FixedColor = value;
      }

    }

    [DefaultValue(0)]
    [Browsable(true)]
    public int FixedCols
    {
      get
      {
        int result;
        result = base.FixedCols;
        return result;
      }

      set
      {
        base.FixedCols = value;
      }

    }

    [SpecialName]
    public TFont get_Font()
    {
      TFont result;
      result = base.Font;
      return result;
    }

    [SpecialName]
    public void set_Font(TFont Value)
    {
      base.Font = Value;
    }

    public bool stored_Font()
    {
      bool result;
      result = base.stored_Font();
      return result;
    }

    [DefaultValue(1)]
    [Browsable(true)]
    public int GridLineWidth
    {
      get
      {
        int result;
        result = base.GridLineWidth;
        return result;
      }

      set
      {
        base.GridLineWidth = value;
      }

    }

    /// <summary>
    /// The setter runs SetKeyOptions, which may adjust the flags before storing them.
    /// </summary>
    [DefaultValue((short)0)]
    [Browsable(true)]
    public TKeyOptions KeyOptions
    {
      get
      {
        TKeyOptions result;
        result = FKeyOptions;
        return result;
      }

      set
      {
        SetKeyOptions(value);
      }

    }

    /// <summary>
    /// The setter throws when goColMoving is included.
    /// </summary>
    [DefaultValue((short)25743)]
    [Browsable(true)]
    public TGridOptions Options
    {
      get
      {
        TGridOptions result;
        result = GetOptions();
        return result;
      }

      [param: In]
      set
      {
        SetOptions(value);
      }

    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public new bool ParentBiDiMode
    {
      get
      {
        bool result;
        result = base.ParentBiDiMode;
        return result;
      }

      set
      {
        base.ParentBiDiMode = value;
      }

    }

    [DefaultValue((short)0)]
    [Browsable(true)]
    public new bool ParentColor
    {
      get
      {
        bool result;
        result = base.ParentColor;
        return result;
      }

      set
      {
        base.ParentColor = value;
      }

    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public bool ParentCtl3D
    {
      get
      {
        bool result;
        result = base.ParentCtl3D;
        return result;
      }

      set
      {
        base.ParentCtl3D = value;
      }

    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public new bool ParentFont
    {
      get
      {
        bool result;
        result = base.ParentFont;
        return result;
      }

      set
      {
        base.ParentFont = value;
      }

    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public new bool ParentShowHint
    {
      get
      {
        bool result;
        result = base.ParentShowHint;
        return result;
      }

      set
      {
        base.ParentShowHint = value;
      }

    }

    [Browsable(true)]
    public new TPopupMenu PopupMenu
    {
      get
      {
        TPopupMenu result;
        result = base.PopupMenu;
        return result;
      }

      set
      {
        base.PopupMenu = value;
      }

    }

    [DefaultValue((short)3)]
    [Browsable(true)]
    public new TScrollStyle ScrollBars
    {
      get
      {
        TScrollStyle result;
        result = base.ScrollBars;
        return result;
      }

      set
      {
        base.ScrollBars = value;
      }

    }

    [SpecialName]
    public bool get_ShowHint()
    {
      bool result;
      result = base.ShowHint;
      return result;
    }

    [SpecialName]
    public void set_ShowHint(bool Value)
    {
      base.ShowHint = Value;
    }

    public bool stored_ShowHint()
    {
      bool result;
      result = base.stored_ShowHint();
      return result;
    }

    /// <summary>
    /// The setter copies lines into the existing list rather than replacing it.
    /// </summary>
    [Browsable(true)]
    public TStrings Strings
    {
      get
      {
        TStrings result;
        result = GetStrings();
        return result;
      }

      [param: In]
      set
      {
        SetStrings(value);
      }

    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public new TTabOrder TabOrder
    {
      get
      {
        TTabOrder result;
        result = base.TabOrder;
        return result;
      }

      set
      {
        base.TabOrder = value;
      }

    }

    /// <summary>
    /// The setter copies through SetTitleCaptions and repaints; stored_TitleCaptions skips the
    /// default captions.
    /// </summary>
    [SpecialName]
    public TStrings get_TitleCaptions()
    {
      TStrings result;
      result = FTitleCaptions;
      return result;
    }

    [SpecialName]
    public void set_TitleCaptions([In] TStrings Value)
    {
      SetTitleCaptions(Value);
    }

    public bool stored_TitleCaptions()
    {
      bool result;
      result = TitleCaptionsStored();
      return result;
    }

    [SpecialName]
    public bool get_Visible()
    {
      bool result;
      result = base.Visible;
      return result;
    }

    [SpecialName]
    public void set_Visible(bool Value)
    {
      base.Visible = Value;
    }

    public bool stored_Visible()
    {
      bool result;
      result = base.stored_Visible();
      return result;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Forces the ValEdit unit's static initialisation, which supplies FormatLine, to run before
    /// any editor is used.
    /// </summary>
    static TValueListEditor()
    {
      RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ValEdit).TypeHandle);
    }

    public TValueListEditor(Component AOwner)
      : base(AOwner)
    {
      // FStrings and the caption list are created before any other setup.
      FStrings = new TValueListStrings(this);
      FTitleCaptions = new TStringList();
      FTitleCaptions.Add(DelphiSystem.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SKeyCaption"));
      FTitleCaptions.Add(DelphiSystem.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SValueCaption"));
      ColCount = 2;
      // base.RowCount is used because RowCount here is read-only.
      base.RowCount = 2;
      FixedCols = 0;
      DefaultColWidth = 150;
      DefaultRowHeight = 18;
      Width = 300;
      Height = 120;
      // These options exclude goColMoving, so the SetOptions check passes.
      Options = TGridOptions.goFixedVertLine | TGridOptions.goFixedHorzLine | TGridOptions.goVertLine | TGridOptions.goHorzLine | TGridOptions.goColSizing | TGridOptions.goEditing | TGridOptions.goAlwaysShowEditor | TGridOptions.goThumbTracking;
      // Assigned to the field, not through SetDisplayOptions, so SetColTitleState, AdjustColWidths
      // and Refresh do not run during construction.
      FDisplayOptions = TDisplayOptions.doColumnTitles | TDisplayOptions.doAutoColResize | TDisplayOptions.doKeyColFixed;
      // The cursor starts in the value column.
      Col = 1;
      FDropDownRows = 8;
    }
    #endregion

    #region Destructors
    /// <summary>
    /// Disposed_ makes repeat calls do nothing; the base is disposed first, then the two lists.
    /// </summary>
    public override void Dispose()
    {
      if (!Disposed_)
      {
        base.Dispose();
        {
          // FreeAndNil takes an object by ref, so each field goes through an object temporary and
          // is cast back afterwards.
          object tempRefParam_2 = FTitleCaptions;
          Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref tempRefParam_2);
          FTitleCaptions = tempRefParam_2 as TStrings;
        }

        {
          object tempRefParam_3 = FStrings;
          Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref tempRefParam_3);
          FStrings = tempRefParam_3 as TValueListStrings;
        }

        Disposed_ = true;
      }
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// Removes the list line for grid row ARow; calls made while a delete is already in progress do
    /// nothing.
    /// </summary>
    protected internal override void DeleteRow(int ARow)
    {
      if (!FDeleting)
      {
        FDeleting = true;
        try
        {
          // If the cursor is on the last grid row and more than one line remains, it moves up
          // first so it stays in range after the removal; with a single line it stays put.
          if (Row >= RowCount - 1 && Strings.Count > 1)
            --Row;
          // ARow minus FixedRows gives the list index.
          Strings.Delete(ARow - FixedRows);
        }
        finally
        {
          FDeleting = false;
        }
      }
    }

    /// <summary>
    /// Finds KeyName through IndexOfName and converts the index to a grid row: index 2 with a title
    /// row gives row 3. When the key is absent it returns false with Row left at -1, not adjusted.
    /// </summary>
    public bool FindRow([In] string KeyName, ref int Row)
    {
      bool result = false;
      Row = Strings.IndexOfName(KeyName);
      result = !(Row == -1);
      if (result)
        Row = Row + FixedRows;
      return result;
    }

    /// <summary>
    /// Places a line for KeyName and Value at or after the current row and returns the grid row now
    /// holding it.
    /// </summary>
    public int InsertRow([In] string KeyName, [In] string Value, bool Append)
    {
      int result = 0;
      result = Row;
      // An existing empty current row is reused by writing both cells; otherwise a new line is
      // added.
      if (!(result <= Strings.Count) || !IsEmptyRow())
      {
        Strings.BeginUpdate();
        try
        {
          // Append adds at the end and returns its index plus FixedRows, so 3 lines and a title
          // row give row 4. Insert puts the line at the current row's list index and returns the
          // current row, which now holds it.
          if (Append)
            result = Strings.Add(ValEdit.FormatLine(KeyName, Value)) + FixedRows;
          else
            Strings.Insert(result - FixedRows, ValEdit.FormatLine(KeyName, Value));
        }
        finally
        {
          Strings.EndUpdate();
        }

      }
      else
      {
        // Key first, then value; each write rebuilds the line through SetCell.
        this[0, result] = KeyName;
        this[1, result] = Value;
      }

      return result;
    }

    /// <summary>
    /// Skipped while updates are suspended, and EnableEditUpdate calls it again when the count
    /// changed; otherwise it recomputes rows and repaints the grid and editor.
    /// </summary>
    public void Refresh()
    {
      if (FEditUpdate == 0)
      {
        AdjustRowCount();
        Invalidate();
        InvalidateEditor();
      }
    }

    /// <summary>
    /// Undoes unsaved editor text if that changes anything, else deletes the current row when it is
    /// an empty line. Returns whether either happened.
    /// </summary>
    public bool RestoreCurrentRow()
    {
      bool result = false;
      result = RestoreInplaceEditor(this);
      if (!result && IsEmptyRow())
      {
        DeleteRow(Row);
        result = true;
      }

      return result;
    }

    /// <summary>
    /// Showing titles makes row 0 fixed, first ensuring at least two rows so a data row remains
    /// below it; hiding them makes every row data.
    /// </summary>
    private static void SetColTitleState([In] TValueListEditor Self, bool Visible)
    {
      if (Visible)
      {
        if (Self.RowCount < 2)
          ((TCustomGrid)Self).RowCount = 2;
        Self.FixedRows = 1;
      }
      else
        Self.FixedRows = 0;
    }

    /// <summary>
    /// Reverts the editor only when it exists and has changes; returns true only when the text
    /// actually differs afterwards, selecting all of it in that case.
    /// </summary>
    private static bool RestoreInplaceEditor([In] TValueListEditor Self)
    {
      string Text_2 = "";
      bool result = false;
      if (!(Self.EditList == null))
      {
        if (Self.EditList.Modified)
        {
          Text_2 = Self.EditList.EditText;
          Self.EditList.RestoreContents();
          result = Text_2 != Self.EditList.EditText;
          if (result)
            Self.EditList.SelectAll();
        }

      }

      return result;
    }

    /// <summary>
    /// New rows need the current row to have a non-empty key and keyAdd to be set, so repeated Down
    /// presses on a fresh blank row cannot stack more blank rows.
    /// </summary>
    private static bool CanAdd([In] TValueListEditor Self)
    {
      bool result = false;
      result = !string.IsNullOrEmpty(Self[0, Self.Row]) && ((Self.KeyOptions & TKeyOptions.keyAdd) != 0);
      return result;
    }

    /// <summary>
    /// Moves to NewRow and zeroes Key so base.KeyDown does not handle it again.
    /// </summary>
    private static void KeyChange([In] ref ushort Key, [In] TValueListEditor Self, int NewRow)
    {
      Self.Row = NewRow;
      Key = 0;
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Class descriptor for TValueListEditor, linked to its parent's descriptor, that creates
    /// editors for a given owner.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class TValueListEditorMeta : TCustomDrawGrid.TCustomDrawGridMeta
    {
      /// <summary>
      /// Single instance built by the static constructor.
      /// </summary>
      public static new TValueListEditorMeta Instance;
      public TValueListEditorMeta()
      {
        FInstanceTypeHandle = typeof(TValueListEditor).TypeHandle;
        FClassParent = TCustomDrawGrid.TCustomDrawGridMeta.Instance;
      }

      static TValueListEditorMeta()
      {
        Instance = new TValueListEditorMeta();
        // Also runs the editor's static constructor, and with it the ValEdit initialisation.
        RuntimeHelpers.RunClassConstructor(typeof(TValueListEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new editor owned by AOwner, typed as object.
      /// </summary>
      public override object CreateInstance(Component AOwner)
      {
        object result = new TValueListEditor(AOwner);
        return result;
      }
    }
    #endregion

  }

  #endregion

}
