// Stand-in for the missing VCL.NET Grids unit (with the masked edit of the Mask unit that its cell
// editor is) that the first-commit TValueListEditor is built on: a grid of rows and columns (some
// of them fixed) painted cell by cell on its canvas, with a current cell chosen by mouse or arrow
// keys, kept in view, and edited in place by an edit box laid over the cell.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>
    /// A grid whose column widths and row heights are kept in lists, whose current cell
    /// ScrollInView keeps in view, and which Paint draws cell by cell through the DrawCell hook,
    /// with an edit box laid over the current cell. TCustomDrawGrid passes the drawing, selection
    /// and edit hooks on to events. The mask edit and the pick-list editor under the in-place edit
    /// only keep their mask, list and handlers.
    /// </summary>
    public delegate void TDrawCellEvent(object Sender, int ACol, int ARow, TRect Rect, TGridDrawState State);

    public enum TEditStyle : byte { esSimple, esEllipsis, esPickList }
    public enum TDisplayOption : byte { doColumnTitles, doAutoColResize, doKeyColFixed }
    [Flags, TSetElementType(typeof(TDisplayOption))]
    public enum TDisplayOptions : byte { doColumnTitles = 1, doAutoColResize = 2, doKeyColFixed = 4 }

    /// <summary>An edit box with an edit mask; the text it edits is EditText.</summary>
    [TUnitName("Elrevia.Vcl.Mask")]
    public partial class TCustomMaskEdit : TCustomEdit
    {
        internal string FEditMask = "";

        public TCustomMaskEdit(Component AOwner) : base(AOwner) { }

        /// <summary>
        /// This stub only stores the mask, and EditText is the plain Text, so input is never
        /// checked against a mask. The VCL's TCustomMaskEdit enforces the mask, and its EditText
        /// holds the mask's literal characters and blanks.
        /// </summary>
        public string EditMask { get { return FEditMask; } set { FEditMask = value ?? ""; } }
        public string EditText { get { return Text; } set { Text = value; } }
    }

    /// <summary>The edit box a grid lays over its current cell.</summary>
    [TUnitName("Elrevia.Vcl.Grids")]
    public partial class TInplaceEdit : TCustomMaskEdit
    {
        internal TCustomGrid FGrid;
        internal int FCol = -1, FRow = -1;

        public TInplaceEdit(Component AOwner) : base(AOwner)
        {
            FGrid = AOwner as TCustomGrid;
            Visible = false;
            BorderStyle = TBorderStyle.bsNone;
        }

        public TCustomGrid Grid { get { return FGrid; } }

        /// <summary>Loads the text of the grid's current cell.</summary>
        public void RestoreContents()
        {
            EditText = FGrid.GetEditText(FGrid.Col, FGrid.Row);
            Modified = false;
        }

        /// <summary>Each change is handed to the grid's cell.</summary>
        protected internal override void Change()
        {
            base.Change();
            if (FGrid != null && FCol >= 0 && FGrid.FEditorMode) FGrid.SetEditText(FCol, FRow, EditText);
        }

        /// <summary>Arrow keys, Enter and Escape belong to the grid.</summary>
        protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
        {
            if (Key == 38 || Key == 40 || Key == 13 || Key == 27 || Key == 9)
            {
                FGrid.KeyDown(ref Key, Shift);
                Key = 0;
                return;
            }
            base.KeyDown(ref Key, Shift);
        }
    }

    /// <summary>An in-place editor that can offer a pick list of values.</summary>
    [TUnitName("Elrevia.Vcl.Grids")]
    public partial class TInplaceEditList : TInplaceEdit
    {
        /// <summary>The values offered for the cell.</summary>
        public partial class TPickList
        {
            public readonly TStrings Items = new TStringList();
        }

        internal TNotifyEvent FOnEditButtonClick;
        internal TOnGetPickListItems FOnGetPickListItems;

        public TInplaceEditList(Component AOwner) : base(AOwner) { DropDownRows = 7; }

        public int DropDownRows;
        public bool PickListLoaded;
        public readonly TPickList PickList = new TPickList();

        /// <summary>
        /// In this stub both handlers are only stored: no edit button or drop-down list is shown,
        /// so neither handler is ever called. The VCL's list editor calls them for its ellipsis
        /// button and to fill its pick list.
        /// </summary>
        public void set_OnEditButtonClick(TNotifyEvent Value) { FOnEditButtonClick = Value; }
        public void set_OnGetPickListitems(TOnGetPickListItems Value) { FOnGetPickListItems = Value; }
    }

    /// <summary>A grid: ColCount x RowCount cells, the first FixedCols/FixedRows fixed.</summary>
    [TUnitName("Elrevia.Vcl.Grids")]
    public partial class TCustomGrid : TCustomControl
    {
        internal int FColCount = 5, FRowCount = 5, FFixedCols = 1, FFixedRows = 1;
        internal int FDefaultColWidth = 64, FDefaultRowHeight = 24, FGridLineWidth = 1;
        internal readonly List<int> FColWidths = new List<int>();
        internal readonly List<int> FRowHeights = new List<int>();
        internal int FCol = 1, FRow = 1, FTopRow = 1, FLeftCol = 1;
        internal TGridOptions FOptions = TGridOptions.goFixedVertLine | TGridOptions.goFixedHorzLine | TGridOptions.goVertLine
            | TGridOptions.goHorzLine | TGridOptions.goRangeSelect;
        internal bool FDefaultDrawing = true;
        internal TColor FFixedColor = TColor.clBtnFace;
        internal TScrollStyle FScrollBars = TScrollStyle.ssBoth;
        internal TBorderStyle FBorderStyle = TBorderStyle.bsSingle;
        internal TInplaceEdit FInplaceEdit;
        internal bool FEditorMode;

        public TCustomGrid(Component AOwner) : base(AOwner)
        {
            Width = 320;
            Height = 120;
            TabStop = true;
            Color = TColor.clWindow;
            ParentColor = false;
            for (int i = 0; i < FColCount; i++) FColWidths.Add(FDefaultColWidth);
            for (int i = 0; i < FRowCount; i++) FRowHeights.Add(FDefaultRowHeight);
        }

        // ---- size of the grid

        static void Resize(List<int> list, int count, int value)
        {
            while (list.Count > count) list.RemoveAt(list.Count - 1);
            while (list.Count < count) list.Add(value);
        }

        public int ColCount
        {
            get { return FColCount; }
            set
            {
                if (value < 1) value = 1;
                FColCount = value;
                Resize(FColWidths, value, FDefaultColWidth);
                if (FFixedCols >= value) FFixedCols = value - 1;
                if (FCol >= value) FCol = value - 1;
                if (FCol < FFixedCols) FCol = FFixedCols;
                SizeChanged();
            }
        }

        public int RowCount
        {
            get { return FRowCount; }
            set
            {
                if (value < 1) value = 1;
                FRowCount = value;
                Resize(FRowHeights, value, FDefaultRowHeight);
                if (FFixedRows >= value) FFixedRows = value - 1;
                if (FRow >= value) FRow = value - 1;
                if (FRow < FFixedRows) FRow = FFixedRows;
                SizeChanged();
            }
        }

        public int FixedCols
        {
            get { return FFixedCols; }
            set
            {
                if (value >= FColCount) throw new EInvalidGridOperation("Fixed column count must be less than column count");
                FFixedCols = Math.Max(0, value);
                FLeftCol = FFixedCols;   // the view starts again at the first scrolling column
                if (FCol < FFixedCols) FCol = FFixedCols;
                SizeChanged();
            }
        }

        public int FixedRows
        {
            get { return FFixedRows; }
            set
            {
                if (value >= FRowCount) throw new EInvalidGridOperation("Fixed row count must be less than row count");
                FFixedRows = Math.Max(0, value);
                FTopRow = FFixedRows;
                if (FRow < FFixedRows) FRow = FFixedRows;
                SizeChanged();
            }
        }

        public int DefaultColWidth
        {
            get { return FDefaultColWidth; }
            set { FDefaultColWidth = value; for (int i = 0; i < FColWidths.Count; i++) FColWidths[i] = value; ColWidthsChanged(); }
        }

        public int DefaultRowHeight
        {
            get { return FDefaultRowHeight; }
            set { FDefaultRowHeight = value; for (int i = 0; i < FRowHeights.Count; i++) FRowHeights[i] = value; SizeChanged(); }
        }

        /// <summary>The width of column Index.</summary>
        [System.Runtime.CompilerServices.IndexerName("ColWidths")]
        public int this[int Index]
        {
            get { return FColWidths[Index]; }
            set { if (FColWidths[Index] != value) { FColWidths[Index] = value; ColWidthsChanged(); } }
        }

        public int GridLineWidth { get { return FGridLineWidth; } set { FGridLineWidth = value; SizeChanged(); } }
        public bool DefaultDrawing { get { return FDefaultDrawing; } set { FDefaultDrawing = value; Invalidate(); } }
        public TColor FixedColor { get { return FFixedColor; } set { FFixedColor = value; Invalidate(); } }
        /// <summary>
        /// In this stub the value is only stored: no scroll bars appear and the window is not
        /// recreated. The VCL grid recreates its window with the chosen scroll bars.
        /// </summary>
        public TScrollStyle ScrollBars { get { return FScrollBars; } set { FScrollBars = value; } }
        /// <summary>
        /// In this stub setting the value only repaints, and Paint draws no border. The VCL grid
        /// recreates its window to add or drop the border.
        /// </summary>
        public TBorderStyle BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; Invalidate(); } }

        public TGridOptions Options
        {
            get { return FOptions; }
            set
            {
                FOptions = value;
                if ((value & TGridOptions.goEditing) == 0) HideEdit();
                else if ((value & TGridOptions.goAlwaysShowEditor) != 0 && HandleAllocated()) ShowEditor();
                Invalidate();
            }
        }

        protected internal virtual void ColWidthsChanged() { SizeChanged(); }

        /// <summary>VCL's grid sets its scroll range as it comes to show; columns wider than the grid
        /// bring up a scroll bar, and the smaller client area is a WM_SIZE (Resize). The stand-in has
        /// no scroll bars: the grid hears the Resize as it shows.</summary>
        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            FHost.VisibleChanged += (s, e) => { if (Showing) Resize(); };
        }

        void SizeChanged()
        {
            ScrollInView();
            UpdateEditor();
            Invalidate();
        }

        // ---- geometry

        /// <summary>The rectangle of a cell (empty when the cell is scrolled out of view).</summary>
        public TRect CellRect(int ACol, int ARow)
        {
            int x = ColLeft(ACol), y = RowTop(ARow);
            if (x < 0 || y < 0) return new TRect();
            return Units.Types.Rect(x, y, x + FColWidths[ACol], y + FRowHeights[ARow]);
        }

        int ColLeft(int ACol)
        {
            if (ACol >= FFixedCols && ACol < FLeftCol) return -1;
            int x = 0;
            for (int c = 0; c < FFixedCols && c < ACol; c++) x += FColWidths[c] + FGridLineWidth;
            for (int c = Math.Max(FLeftCol, FFixedCols); c < ACol; c++) x += FColWidths[c] + FGridLineWidth;
            return x;
        }

        int RowTop(int ARow)
        {
            if (ARow >= FFixedRows && ARow < FTopRow) return -1;
            int y = 0;
            for (int r = 0; r < FFixedRows && r < ARow; r++) y += FRowHeights[r] + FGridLineWidth;
            for (int r = Math.Max(FTopRow, FFixedRows); r < ARow; r++) y += FRowHeights[r] + FGridLineWidth;
            return y;
        }

        /// <summary>The cell at a client point; -1 parts when the point is past the cells.</summary>
        public void MouseToCell(int X, int Y, ref int ACol, ref int ARow)
        {
            ACol = -1; ARow = -1;
            for (int c = 0; c < FColCount; c++)
            {
                int x = ColLeft(c);
                if (x >= 0 && X >= x && X < x + FColWidths[c] + FGridLineWidth) { ACol = c; break; }
            }
            for (int r = 0; r < FRowCount; r++)
            {
                int y = RowTop(r);
                if (y >= 0 && Y >= y && Y < y + FRowHeights[r] + FGridLineWidth) { ARow = r; break; }
            }
        }

        /// <summary>Non-fixed rows that fit fully below the fixed rows, from TopRow.</summary>
        public int VisibleRowCount
        {
            get
            {
                int n = 0, bottom = ClientHeight;
                for (int r = FTopRow; r < FRowCount; r++)
                {
                    if (RowTop(r) + FRowHeights[r] > bottom) break;
                    n++;
                }
                return n;
            }
        }

        public int VisibleColCount
        {
            get
            {
                int n = 0, right = ClientWidth;
                for (int c = FLeftCol; c < FColCount; c++)
                {
                    if (ColLeft(c) + FColWidths[c] > right) break;
                    n++;
                }
                return n;
            }
        }

        public int TopRow { get { return FTopRow; } set { if (value != FTopRow) { FTopRow = value; TopLeftChanged(); } } }

        protected internal virtual void TopLeftChanged()
        {
            UpdateEditor();
            Invalidate();
        }

        /// <summary>Scrolls so that the current cell is in view.</summary>
        void ScrollInView()
        {
            if (FTopRow < FFixedRows) FTopRow = FFixedRows;
            if (FLeftCol < FFixedCols) FLeftCol = FFixedCols;
            int top = FTopRow, left = FLeftCol;
            if (FRow >= FFixedRows)
            {
                if (FRow < FTopRow) FTopRow = FRow;
                while (FTopRow < FRow && RowTop(FRow) + FRowHeights[FRow] > ClientHeight) FTopRow++;
            }
            if (FCol >= FFixedCols)
            {
                if (FCol < FLeftCol) FLeftCol = FCol;
                while (FLeftCol < FCol && ColLeft(FCol) + FColWidths[FCol] > ClientWidth) FLeftCol++;
            }
            // No column is kept scrolled out while the columns after it leave room for it (VCL's scroll range).
            while (FLeftCol > FFixedCols && ColLeft(FColCount - 1) + FColWidths[FColCount - 1] + FColWidths[FLeftCol - 1] + FGridLineWidth <= ClientWidth) FLeftCol--;
            if (top != FTopRow || left != FLeftCol) TopLeftChanged();
        }

        // ---- the current cell

        public int Col { get { return FCol; } set { if (value != FCol) FocusCell(value, FRow, true); } }
        public int Row { get { return FRow; } set { if (value != FRow) FocusCell(FCol, value, true); } }

        /// <summary>Whether the cell may become the current cell.</summary>
        protected internal virtual bool SelectCell(int ACol, int ARow) { return true; }

        /// <summary>Makes a cell current when SelectCell allows it.</summary>
        protected internal void FocusCell(int ACol, int ARow, bool MoveAnchor)
        {
            // MoveAnchor is ignored in this stub and no range selection is kept, so goRangeSelect
            // has no effect. The VCL grid moves the anchor of its selection along with the current
            // cell when MoveAnchor is true.
            ACol = Math.Max(FFixedCols, Math.Min(ACol, FColCount - 1));
            ARow = Math.Max(FFixedRows, Math.Min(ARow, FRowCount - 1));
            if (!SelectCell(ACol, ARow)) return;
            HideEdit();
            FCol = ACol;
            FRow = ARow;
            ScrollInView();
            Invalidate();
            if ((FOptions & TGridOptions.goAlwaysShowEditor) != 0) ShowEditor();
        }

        /// <summary>Removes a row (moving the rows below it up).</summary>
        protected internal virtual void DeleteRow(int ARow)
        {
            HideEdit();
            FRowHeights.RemoveAt(ARow);
            FRowCount--;
            if (FRow >= FRowCount) FRow = FRowCount - 1;
            SizeChanged();
        }

        protected internal virtual void RowMoved(int FromIndex, int ToIndex) { Invalidate(); }

        // ---- painting

        protected internal virtual void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState) { }

        protected internal override void Paint()
        {
            TCanvas c = Canvas;
            c.Brush.Color = Color;
            c.Brush.Style = TBrushStyle.bsSolid;
            c.FillRect(ClientRect);
            for (int r = 0; r < FRowCount; r++)
            {
                for (int col = 0; col < FColCount; col++)
                {
                    TRect rect = CellRect(col, r);
                    if (rect.Right <= rect.Left || rect.Left > ClientWidth || rect.Top > ClientHeight) continue;
                    bool fixedCell = col < FFixedCols || r < FFixedRows;
                    TGridDrawState state = 0;
                    if (fixedCell) state |= TGridDrawState.gdFixed;
                    bool current = !fixedCell && r == FRow && ((FOptions & TGridOptions.goRowSelect) != 0 || col == FCol);
                    if (current)
                    {
                        state |= TGridDrawState.gdSelected;
                        if (Focused()) state |= TGridDrawState.gdFocused;
                    }
                    c.Font.Assign(Font);
                    if (fixedCell) c.Brush.Color = FFixedColor;
                    else if (current && (FOptions & TGridOptions.goDrawFocusSelected) != 0 || current && !Focused())
                    {
                        c.Brush.Color = TColor.clHighlight;
                        c.Font.Color = TColor.clHighlightText;
                    }
                    else c.Brush.Color = Color;
                    c.Brush.Style = TBrushStyle.bsSolid;
                    if (FDefaultDrawing) c.FillRect(rect);
                    DrawCell(col, r, rect, state);
                    DrawLines(rect, fixedCell);
                }
            }
        }

        void DrawLines(TRect rect, bool fixedCell)
        {
            if (FGridLineWidth <= 0) return;
            bool vert = (FOptions & (fixedCell ? TGridOptions.goFixedVertLine : TGridOptions.goVertLine)) != 0;
            bool horz = (FOptions & (fixedCell ? TGridOptions.goFixedHorzLine : TGridOptions.goHorzLine)) != 0;
            TCanvas c = Canvas;
            c.Pen.Color = fixedCell ? TColor.clBtnShadow : TColor.clSilver;
            c.Pen.Width = FGridLineWidth;
            if (vert) { c.MoveTo(rect.Right, rect.Top); c.LineTo(rect.Right, rect.Bottom + FGridLineWidth); }
            if (horz) { c.MoveTo(rect.Left, rect.Bottom); c.LineTo(rect.Right + FGridLineWidth, rect.Bottom); }
        }

        // ---- mouse and keys

        protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            if (CanFocus()) SetFocus();
            int c = -1, r = -1;
            MouseToCell(X, Y, ref c, ref r);
            if (Button == TMouseButton.mbLeft && c >= FFixedCols && r >= FFixedRows)
            {
                if (c == FCol && r == FRow) { if ((FOptions & TGridOptions.goEditing) != 0) ShowEditor(); }
                else FocusCell(c, r, true);
            }
            base.MouseDown(Button, Shift, X, Y);
        }

        protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
        {
            base.KeyDown(ref Key, Shift);
            int page = Math.Max(1, VisibleRowCount);
            switch (Key)
            {
                case 37: if ((FOptions & TGridOptions.goRowSelect) == 0) FocusCell(FCol - 1, FRow, true); break;
                case 39: if ((FOptions & TGridOptions.goRowSelect) == 0) FocusCell(FCol + 1, FRow, true); break;
                case 38: FocusCell(FCol, FRow - 1, true); break;
                case 40: FocusCell(FCol, FRow + 1, true); break;
                case 33: FocusCell(FCol, FRow - page, true); break;
                case 34: FocusCell(FCol, FRow + page, true); break;
                case 36: FocusCell(FCol, FFixedRows, true); break;
                case 35: FocusCell(FCol, FRowCount - 1, true); break;
                case 113: case 13: if ((FOptions & TGridOptions.goEditing) != 0) ShowEditor(); break;
                case 27: HideEdit(); break;
                // Tab (9), which the in-place editor passes on to the grid, ends here unhandled.
                // The VCL grid moves to the next cell on Tab when goTabs is set.
                default: return;
            }
        }

        // ---- editing in place

        public bool EditorMode
        {
            get { return FEditorMode; }
            set { if (value) ShowEditor(); else HideEdit(); }
        }

        public TInplaceEdit InplaceEditor { get { return FInplaceEdit; } }

        protected internal virtual TInplaceEdit CreateEditor() { return new TInplaceEdit(this); }
        protected internal virtual bool CanEditModify() { return (FOptions & TGridOptions.goEditing) != 0; }
        protected internal virtual int GetEditLimit() { return 0; }
        protected internal virtual string GetEditMask(int ACol, int ARow) { return ""; }
        protected internal virtual string GetEditText(int ACol, int ARow) { return ""; }
        protected internal virtual void SetEditText(int ACol, int ARow, string Value) { }
        protected internal virtual TEditStyle GetEditStyle(int ACol, int ARow) { return TEditStyle.esSimple; }

        /// <summary>Lays the editor over the current cell with the cell's text.</summary>
        public void ShowEditor()
        {
            if ((FOptions & TGridOptions.goEditing) == 0 || FCol < FFixedCols || FRow < FFixedRows) return;
            if (FInplaceEdit == null)
            {
                FInplaceEdit = CreateEditor();
                FInplaceEdit.Parent = this;
            }
            FEditorMode = false;
            FInplaceEdit.FCol = FCol;
            FInplaceEdit.FRow = FRow;
            FInplaceEdit.EditMask = GetEditMask(FCol, FRow);
            FInplaceEdit.MaxLength = GetEditLimit();
            FInplaceEdit.ReadOnly = !CanEditModify();
            FInplaceEdit.RestoreContents();
            FEditorMode = true;
            UpdateEditor();
            FInplaceEdit.Visible = true;
            if (Focused()) FInplaceEdit.SetFocus();
        }

        /// <summary>Takes the editor off the grid.</summary>
        public void HideEdit()
        {
            if (!FEditorMode) return;
            FEditorMode = false;
            if (FInplaceEdit != null) FInplaceEdit.Visible = false;
            Invalidate();
        }

        /// <summary>Reloads the editor from its cell and lays it over the cell again.</summary>
        public void InvalidateEditor()
        {
            if (!FEditorMode || FInplaceEdit == null) return;
            FEditorMode = false;
            FInplaceEdit.FCol = FCol;
            FInplaceEdit.FRow = FRow;
            FInplaceEdit.RestoreContents();
            FEditorMode = true;
            UpdateEditor();
        }

        void UpdateEditor()
        {
            if (!FEditorMode || FInplaceEdit == null) return;
            TRect r = CellRect(FCol, FRow);
            FInplaceEdit.BoundsRect = r;
            FInplaceEdit.Visible = r.Right > r.Left;
        }
    }

    /// <summary>A grid whose cells the program draws (OnDrawCell), with events for the
    /// grid's cell and edit hooks.</summary>
    [TUnitName("Elrevia.Vcl.Grids")]
    public partial class TCustomDrawGrid : TCustomGrid
    {
        internal TDrawCellEvent FOnDrawCell;
        internal TGetEditEvent FOnGetEditMask, FOnGetEditText;
        internal TSetEditEvent FOnSetEditText;
        internal TSelectCellEvent FOnSelectCell;
        internal TMovedEvent FOnRowMoved;
        internal TNotifyEvent FOnTopLeftChanged;

        public TCustomDrawGrid(Component AOwner) : base(AOwner) { }

        protected internal override void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState)
        {
            if (FOnDrawCell != null) FOnDrawCell(this, ACol, ARow, ARect, AState);
        }

        protected internal override bool SelectCell(int ACol, int ARow)
        {
            bool Result = base.SelectCell(ACol, ARow);
            if (FOnSelectCell != null) FOnSelectCell(this, ACol, ARow, ref Result);
            return Result;
        }

        protected internal override string GetEditMask(int ACol, int ARow)
        {
            string Result = "";
            if (FOnGetEditMask != null) FOnGetEditMask(this, ACol, ARow, ref Result);
            return Result;
        }

        protected internal override string GetEditText(int ACol, int ARow)
        {
            string Result = "";
            if (FOnGetEditText != null) FOnGetEditText(this, ACol, ARow, ref Result);
            return Result;
        }

        protected internal override void SetEditText(int ACol, int ARow, string Value)
        {
            if (FOnSetEditText != null) FOnSetEditText(this, ACol, ARow, Value);
        }

        protected internal override void RowMoved(int FromIndex, int ToIndex)
        {
            base.RowMoved(FromIndex, ToIndex);
            if (FOnRowMoved != null) FOnRowMoved(this, FromIndex, ToIndex);
        }

        protected internal override void TopLeftChanged()
        {
            base.TopLeftChanged();
            if (FOnTopLeftChanged != null) FOnTopLeftChanged(this);
        }

        public TDrawCellEvent get_OnDrawCell() { return FOnDrawCell; }
        public void set_OnDrawCell(TDrawCellEvent Value) { FOnDrawCell = Value; }
        public event TDrawCellEvent OnDrawCell { add { FOnDrawCell = value; } remove { if (FOnDrawCell == value) FOnDrawCell = null; } }
        public TGetEditEvent get_OnGetEditMask() { return FOnGetEditMask; }
        public void set_OnGetEditMask(TGetEditEvent Value) { FOnGetEditMask = Value; }
        public event TGetEditEvent OnGetEditMask { add { FOnGetEditMask = value; } remove { if (FOnGetEditMask == value) FOnGetEditMask = null; } }
        public TGetEditEvent get_OnGetEditText() { return FOnGetEditText; }
        public void set_OnGetEditText(TGetEditEvent Value) { FOnGetEditText = Value; }
        public event TGetEditEvent OnGetEditText { add { FOnGetEditText = value; } remove { if (FOnGetEditText == value) FOnGetEditText = null; } }
        public TSetEditEvent get_OnSetEditText() { return FOnSetEditText; }
        public void set_OnSetEditText(TSetEditEvent Value) { FOnSetEditText = Value; }
        public event TSetEditEvent OnSetEditText { add { FOnSetEditText = value; } remove { if (FOnSetEditText == value) FOnSetEditText = null; } }
        public TSelectCellEvent get_OnSelectCell() { return FOnSelectCell; }
        public void set_OnSelectCell(TSelectCellEvent Value) { FOnSelectCell = Value; }
        public event TSelectCellEvent OnSelectCell { add { FOnSelectCell = value; } remove { if (FOnSelectCell == value) FOnSelectCell = null; } }
        public TMovedEvent get_OnRowMoved() { return FOnRowMoved; }
        public void set_OnRowMoved(TMovedEvent Value) { FOnRowMoved = Value; }
        public event TMovedEvent OnRowMoved { add { FOnRowMoved = value; } remove { if (FOnRowMoved == value) FOnRowMoved = null; } }
        public TNotifyEvent get_OnTopLeftChanged() { return FOnTopLeftChanged; }
        public void set_OnTopLeftChanged(TNotifyEvent Value) { FOnTopLeftChanged = Value; }
        public event TNotifyEvent OnTopLeftChanged { add { FOnTopLeftChanged = value; } remove { if (FOnTopLeftChanged == value) FOnTopLeftChanged = null; } }

        [ComVisible(false), CLSCompliant(false)]
        public class TCustomDrawGridMeta : TCustomControl.CustomControlFactoryBase
        {
            public static TCustomDrawGridMeta Instance = new TCustomDrawGridMeta();
            public TCustomDrawGridMeta() { FInstanceTypeHandle = typeof(TCustomDrawGrid).TypeHandle; FClassParent = TCustomControl.CustomControlFactoryBase.Instance; }
            public override object CreateInstance(Component AOwner) { return new TCustomDrawGrid(AOwner); }
        }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The Grids unit (its static setup is run by ValEdit and GridTypes).</summary>
    public sealed partial class Grids { }
}
