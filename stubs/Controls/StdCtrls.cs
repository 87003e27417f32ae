// Stand-in for the missing VCL.NET StdCtrls unit (Elrevia.Vcl.StdCtrls): TLabel (a control
// without a window, painted by its parent), and the standard controls that hand on to the
// matching WinForms control: TButton (Button; owner-drawn buttons such as TBitBtn get
// CN_DRAWITEM), TCheckBox (CheckBox), TCustomEdit/TEdit (TextBox or, for the rich edit window
// class, RichTextBox: the edit messages EM_* are answered from it), the memo's line list
// (MemoLines), TCustomCombo/TComboBox (ComboBox), TGroupBox (GroupBox); and the unit's
// SendMessage.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Math = System.Math;
using Wf = System.Windows.Forms;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    public enum TAlignment : byte { taLeftJustify, taRightJustify, taCenter }
    public enum TTextLayout : byte { tlTop, tlCenter, tlBottom }
    public enum TBorderStyle : byte { bsNone, bsSingle }

    // ---------------------------------------------------------------- TLabel

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomLabel : TGraphicControl
    {
        internal TAlignment FAlignment;
        internal TTextLayout FLayout;
        internal bool FWordWrap, FTransparent, FShowAccelChar = true;

        public TCustomLabel(Component AOwner) : base(AOwner)
        {
            FControlStyle |= TControlStyle.csOpaque | TControlStyle.csReplicatable;
            FWidth = 65; FHeight = 17;
            FAutoSize = true;
        }

        public TAlignment Alignment { get { return FAlignment; } set { FAlignment = value; Invalidate(); } }
        public TTextLayout Layout { get { return FLayout; } set { FLayout = value; Invalidate(); } }
        public bool WordWrap { get { return FWordWrap; } set { FWordWrap = value; AdjustBounds(); Invalidate(); } }

        public bool Transparent
        {
            get { return FTransparent; }
            set
            {
                FTransparent = value;
                if (value) FControlStyle &= ~TControlStyle.csOpaque; else FControlStyle |= TControlStyle.csOpaque;
                Invalidate();
            }
        }

        public override bool AutoSize { get { return FAutoSize; } set { FAutoSize = value; AdjustBounds(); } }

        [MessageMethod(45074)]
        public override void CMTextChanged(ref TMessage Message) { AdjustBounds(); Invalidate(); }

        [MessageMethod(45070)]
        public override void CMFontChanged(ref TMessage Message) { AdjustBounds(); Invalidate(); }

        Sd.StringFormat Format()
        {
            Sd.StringFormat f = new Sd.StringFormat(Sd.StringFormat.GenericTypographic);
            f.HotkeyPrefix = FShowAccelChar ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            f.Alignment = FAlignment == TAlignment.taCenter ? Sd.StringAlignment.Center
                : FAlignment == TAlignment.taRightJustify ? Sd.StringAlignment.Far : Sd.StringAlignment.Near;
            f.LineAlignment = FLayout == TTextLayout.tlCenter ? Sd.StringAlignment.Center
                : FLayout == TTextLayout.tlBottom ? Sd.StringAlignment.Far : Sd.StringAlignment.Near;
            if (!FWordWrap) f.FormatFlags |= Sd.StringFormatFlags.NoWrap;
            f.FormatFlags |= Sd.StringFormatFlags.MeasureTrailingSpaces;
            return f;
        }

        /// <summary>With AutoSize, fits the bounds to the caption (a right-aligned label keeps
        /// its right edge).</summary>
        protected internal void AdjustBounds()
        {
            if (!FAutoSize || (TComponentHelper.StateOf(this).Loading)) return;
            Sd.Font font = Elrevia.Vcl.Units.Controls.ToFont(Font);
            if (font == null) return;
            string text = Caption.Length == 0 ? " " : Caption;
            Sd.SizeF size;
            using (Sd.Bitmap b = new Sd.Bitmap(1, 1))
            using (Sd.Graphics g = Sd.Graphics.FromImage(b))
            using (Sd.StringFormat f = Format())
                size = g.MeasureString(text, font, FWordWrap ? Math.Max(1, FWidth) : 100000, f);
            int w = FWordWrap ? FWidth : (int)Math.Ceiling(size.Width);
            int h = (int)Math.Ceiling(size.Height);
            int x = FAlignment == TAlignment.taRightJustify && !FWordWrap ? FLeft + FWidth - w : FLeft;
            SetBounds(x, FTop, w, h);
        }

        protected internal override void Loaded()
        {
            base.Loaded();
            AdjustBounds();
        }

        protected internal override void Paint()
        {
            // Text is drawn with GDI+ DrawString in a GenericTypographic format, not with GDI
            // DrawText as in VCL, so glyph placement and wrapping can differ slightly from a real
            // TLabel.
            Sd.Graphics g = GdiHandles.GraphicsOf(Canvas.Handle);
            if (g == null) return;
            Sd.Rectangle r = new Sd.Rectangle(0, 0, FWidth, FHeight);
            if (!FTransparent)
                using (Sd.SolidBrush back = new Sd.SolidBrush(Elrevia.Vcl.Units.Controls.ToColor(Color))) g.FillRectangle(back, r);
            Sd.Font font = Elrevia.Vcl.Units.Controls.ToFont(Font);
            if (font == null) return;
            // A disabled caption is drawn once in GrayText here, whereas an unthemed VCL label
            // draws it twice, offset in clBtnHighlight and then in clBtnShadow, for an embossed
            // look.
            Sd.Color fore = Enabled ? Elrevia.Vcl.Units.Controls.ToColor(Font.Color) : Sd.SystemColors.GrayText;
            using (font)
            using (Sd.SolidBrush brush = new Sd.SolidBrush(fore))
            using (Sd.StringFormat f = Format())
                g.DrawString(Caption, font, brush, r, f);
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TLabel : TCustomLabel
    {
        public TLabel(Component AOwner) : base(AOwner) { }
    }

    // ---------------------------------------------------------------- buttons

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TButtonControl : TWinControl
    {
        internal bool FClicksDisabled;

        public TButtonControl(Component AOwner) : base(AOwner)
        {
            FTabStop = true;
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TButton : TButtonControl
    {
        internal bool FDefault, FCancel;
        internal TModalResult FModalResult;

        public TButton(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            FWidth = 75; FHeight = 25;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ButtonClassFactory : TWinControl.WinControlClass
        {
            public static new TButton.ButtonClassFactory Instance;
            static ButtonClassFactory() { Instance = new TButton.ButtonClassFactory(); }
            public ButtonClassFactory() { FInstanceTypeHandle = typeof(TButton).TypeHandle; FClassParent = TWinControl.WinControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TButton(AOwner); }
        }

        public bool Default
        {
            get { return FDefault; }
            set { FDefault = value; SetButtonStyle(value); UpdateFormButtons(); }
        }

        public bool Cancel { get { return FCancel; } set { FCancel = value; UpdateFormButtons(); } }

        public TModalResult ModalResult { get { return FModalResult; } set { FModalResult = value; } }

        /// <summary>
        /// The body is empty in this stub, so Default only feeds the creation style and the form's
        /// AcceptButton; VCL's TButton switches a live window between push and default push style
        /// here.
        /// </summary>
        protected internal virtual void SetButtonStyle(bool ADefault) { }

        /// <summary>The form's default and cancel buttons (Enter and Esc) follow Default and Cancel.</summary>
        void UpdateFormButtons()
        {
            Wf.IButtonControl b = FHost as Wf.IButtonControl;
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            Wf.Form f = form == null ? null : form.FHost as Wf.Form;
            if (b == null || f == null) return;
            if (FDefault) f.AcceptButton = b; else if (f.AcceptButton == b) f.AcceptButton = null;
            if (FCancel) f.CancelButton = b; else if (f.CancelButton == b) f.CancelButton = null;
        }

        /// <summary>A click sets the form's ModalResult (closing a modal form) before OnClick.</summary>
        protected internal override void Click()
        {
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && FModalResult != TModalResult.mrNone) form.ModalResult = FModalResult;
            base.Click();
        }

        protected internal override void CreateParams(ref TCreateParams Params)
        {
            base.CreateParams(ref Params);
            CreateSubClass(ref Params, "BUTTON");
            Params.Style |= FDefault ? 1u : 0u;   // BS_DEFPUSHBUTTON : BS_PUSHBUTTON
        }

        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            UpdateFormButtons();
        }

        /// <summary>A push button, or (BS_OWNERDRAW) a button the control draws on CN_DRAWITEM.</summary>
        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.Button b = (Params.Style & 0xF) == 0xB ? new OwnerDrawButton(this) : new Wf.Button();
            b.UseVisualStyleBackColor = true;
            b.Click += (s, e) => { if (!FClicksDisabled) Click(); };
            return b;
        }

        internal override void ApplyColor() { }
    }

    /// <summary>A button drawn by its control: each paint sends CN_DRAWITEM with the state.</summary>
    public class OwnerDrawButton : Wf.Button
    {
        readonly TWinControl FOwner;
        bool FPressed;

        public OwnerDrawButton(TWinControl Owner) { FOwner = Owner; SetStyle(Wf.ControlStyles.OptimizedDoubleBuffer, true); }

        protected override void OnMouseDown(Wf.MouseEventArgs e) { if (e.Button == Wf.MouseButtons.Left) { FPressed = true; Invalidate(); } base.OnMouseDown(e); }
        protected override void OnMouseUp(Wf.MouseEventArgs e) { FPressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnMouseLeave(EventArgs e) { if (FPressed) { FPressed = false; Invalidate(); } base.OnMouseLeave(e); }

        protected override void OnPaint(Wf.PaintEventArgs e)
        {
            uint dc = GdiHandles.CreateDC(e.Graphics);
            try
            {
                // CtlType 4 is ODT_BUTTON and itemAction 1 is ODA_DRAWENTIRE. Every paint is a
                // full redraw, whereas Windows also sends ODA_SELECT and ODA_FOCUS for state
                // changes.
                tagDRAWITEMSTRUCT d = new tagDRAWITEMSTRUCT
                {
                    CtlType = 4, itemAction = 1, hDC = dc,
                    itemState = (FPressed ? 1u : 0u) | (Focused ? 0x10u : 0u) | (Enabled ? 0u : 4u),
                    hwndItem = FOwner.FHandle, rcItem = Types.Rect(0, 0, Width, Height)
                };
                FOwner.Perform(Messages.CN_DRAWITEM, 0, (object)d);
            }
            finally { GdiHandles.DeleteDC(dc); }
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomCheckBox : TButtonControl
    {
        internal TCheckBoxState FState;
        internal bool FAllowGrayed;
        internal TLeftRight FAlignment = TLeftRight.taRightJustify;

        public TCustomCheckBox(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            FWidth = 97; FHeight = 17;
        }

        public bool Checked { get { return FState == TCheckBoxState.cbChecked; } set { State = value ? TCheckBoxState.cbChecked : TCheckBoxState.cbUnchecked; } }

        /// <summary>Setting the state clicks the box (OnClick), except while it is read from its view.</summary>
        public TCheckBoxState State
        {
            get { return FState; }
            set
            {
                if (FState == value) return;
                FState = value;
                Wf.CheckBox b = FHost as Wf.CheckBox;
                if (b != null && b.CheckState != (Wf.CheckState)value)
                {
                    FClicksDisabled = true;
                    try { b.CheckState = (Wf.CheckState)value; }
                    finally { FClicksDisabled = false; }
                }
                if (!FClicksDisabled && !TComponentHelper.StateOf(this).Loading) Click();
            }
        }

        protected internal override void CreateParams(ref TCreateParams Params)
        {
            base.CreateParams(ref Params);
            CreateSubClass(ref Params, "BUTTON");
        }

        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.CheckBox b = new Wf.CheckBox { ThreeState = FAllowGrayed, CheckState = (Wf.CheckState)FState, AutoCheck = true };
            if (FAlignment == TLeftRight.taLeftJustify) b.CheckAlign = Sd.ContentAlignment.MiddleRight;
            b.CheckStateChanged += (s, e) =>
            {
                if (FClicksDisabled) return;
                State = (TCheckBoxState)b.CheckState;
            };
            return b;
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCheckBox : TCustomCheckBox
    {
        public TCheckBox(Component AOwner) : base(AOwner) { }
    }

    // ---------------------------------------------------------------- edits

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomEdit : TWinControl
    {
        internal int FMaxLength;
        internal bool FReadOnly, FHideSelection = true, FModified;
        internal TBorderStyle FBorderStyle = TBorderStyle.bsSingle;
        internal TEditCharCase FCharCase;
        internal char FPasswordChar;
        internal bool FChanging;
        public TNotifyEvent OnChange;

        public TCustomEdit(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csClickEvents | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            FWidth = 121; FHeight = 21;
            FTabStop = true;
            FAutoSize = true;
            FColor = TColor.clWindow;
            FParentColor = false;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class EditFactory : TWinControl.WinControlClass
        {
            public static new TCustomEdit.EditFactory Instance;
            static EditFactory() { Instance = new TCustomEdit.EditFactory(); }
            public EditFactory() { FInstanceTypeHandle = typeof(TCustomEdit).TypeHandle; FClassParent = TWinControl.WinControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TCustomEdit(AOwner); }
        }

        internal Wf.TextBoxBase Box { get { HandleNeeded(); return FHost as Wf.TextBoxBase; } }

        protected internal override void CreateParams(ref TCreateParams Params)
        {
            base.CreateParams(ref Params);
            CreateSubClass(ref Params, "EDIT");
            Params.Style |= 0x80 | 0x40;                    // ES_AUTOHSCROLL | ES_AUTOVSCROLL
            if (FReadOnly) Params.Style |= 0x800;          // ES_READONLY
            if (!FHideSelection) Params.Style |= 0x100;    // ES_NOHIDESEL
            if (FBorderStyle == TBorderStyle.bsSingle) Params.ExStyle |= 0x200;   // WS_EX_CLIENTEDGE
        }

        /// <summary>A TextBox, or a RichTextBox for the rich edit window class; the styles give
        /// multi-line (ES_MULTILINE), word wrap (no ES_AUTOHSCROLL), scroll bars, alignment and
        /// read-only.</summary>
        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            bool multi = (Params.Style & 4) != 0;
            bool rich = Params.WinClassName != null && Params.WinClassName.StartsWith("RICHEDIT", StringComparison.OrdinalIgnoreCase);
            Wf.TextBoxBase box;
            Wf.ScrollBars bars = (Params.Style & 0x300000) == 0x300000 ? Wf.ScrollBars.Both
                : (Params.Style & 0x200000) != 0 ? Wf.ScrollBars.Vertical : (Params.Style & 0x100000) != 0 ? Wf.ScrollBars.Horizontal : Wf.ScrollBars.None;
            if (rich)
            {
                Wf.RichTextBox r = new Wf.RichTextBox();
                r.ScrollBars = bars == Wf.ScrollBars.Both ? Wf.RichTextBoxScrollBars.Both : bars == Wf.ScrollBars.Vertical ? Wf.RichTextBoxScrollBars.Vertical
                    : bars == Wf.ScrollBars.Horizontal ? Wf.RichTextBoxScrollBars.Horizontal : Wf.RichTextBoxScrollBars.None;
                r.DetectUrls = false;
                box = r;
            }
            else
            {
                Wf.TextBox t = new Wf.TextBox();
                t.ScrollBars = bars;
                t.TextAlign = (Params.Style & 3) == 2 ? Wf.HorizontalAlignment.Right : (Params.Style & 3) == 1 ? Wf.HorizontalAlignment.Center : Wf.HorizontalAlignment.Left;
                if (FPasswordChar != '\0') t.PasswordChar = FPasswordChar;
                t.CharacterCasing = FCharCase == TEditCharCase.ecUpperCase ? Wf.CharacterCasing.Upper
                    : FCharCase == TEditCharCase.ecLowerCase ? Wf.CharacterCasing.Lower : Wf.CharacterCasing.Normal;
                box = t;
            }
            box.Multiline = multi || rich;
            box.WordWrap = (multi || rich) && (Params.Style & 0x80) == 0;
            box.ReadOnly = (Params.Style & 0x800) != 0;
            box.HideSelection = (Params.Style & 0x100) == 0;
            box.AcceptsTab = multi;
            if (FMaxLength > 0) box.MaxLength = FMaxLength;
            box.BorderStyle = (Params.ExStyle & 0x200) != 0 ? Wf.BorderStyle.Fixed3D : Wf.BorderStyle.None;
            box.TextChanged += (s, e) => { if (!FChanging) Change(); };
            return box;
        }

        protected internal virtual void Change()
        {
            if (OnChange != null) OnChange(this);
        }

        public TNotifyEvent get_OnChange() { return OnChange; }
        public void set_OnChange(TNotifyEvent Value) { OnChange = Value; }

        /// <summary>Without a window, a text change is the edit's change.</summary>
        [MessageMethod(45074)]
        public override void CMTextChanged(ref TMessage Message)
        {
            base.CMTextChanged(ref Message);
            if (FHost == null) Change();
        }

        public int MaxLength { get { return FMaxLength; } set { if (FMaxLength != value) { FMaxLength = value; DoSetMaxLength(value); } } }
        protected internal virtual void DoSetMaxLength(int Value) { if (FHost != null) Perform(197u, Value, 0); }

        public bool ReadOnly
        {
            get { return FReadOnly; }
            set { FReadOnly = value; if (FHost != null) Perform(207u, value ? 1 : 0, 0); }
        }

        public bool HideSelection { get { return FHideSelection; } set { FHideSelection = value; Wf.TextBoxBase b = FHost as Wf.TextBoxBase; if (b != null) b.HideSelection = value; } }
        public char PasswordChar { get { return FPasswordChar; } set { FPasswordChar = value; RecreateWnd(); } }
        public TBorderStyle BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; RecreateWnd(); } }

        public bool Modified
        {
            get { Wf.TextBoxBase b = FHost as Wf.TextBoxBase; return b != null ? b.Modified : FModified; }
            set { FModified = value; Wf.TextBoxBase b = FHost as Wf.TextBoxBase; if (b != null) b.Modified = value; }
        }

        public int SelStart { get { return GetSelStart(); } set { SetSelStart(value); } }
        public int SelLength { get { return GetSelLength(); } set { SetSelLength(value); } }
        public string SelText { get { return GetSelText(); } set { Perform(194u, 0, (object)(value ?? "")); } }

        protected internal virtual int GetSelStart() { return Perform(176u, 0, 0) & 0xFFFF; }
        protected internal virtual int GetSelLength() { int r = Perform(176u, 0, 0); return ((r >> 16) & 0xFFFF) - (r & 0xFFFF); }
        protected internal virtual string GetSelText() { Wf.TextBoxBase b = Box; return b == null ? "" : b.SelectedText; }
        protected internal virtual void SetSelStart(int Value) { Perform(177u, Value, Value); }
        protected internal virtual void SetSelLength(int Value) { int s = GetSelStart(); Perform(177u, s, s + Value); }

        public virtual void Clear() { Text = ""; }
        public void SelectAll() { Perform(177u, 0, -1); }
        public void Undo() { Wf.TextBoxBase b = Box; if (b != null) b.Undo(); }

        /// <summary>The edit window's answers to the edit messages (EM_*, and the rich edit ones).</summary>
        public override void DefaultHandler(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            Wf.TextBoxBase b = FHost as Wf.TextBoxBase;
            if (b == null || !EditMessage(b, m)) base.DefaultHandler(ref Message);
        }

        /// <summary>Where each line of the text starts (lines end at CR LF, LF or CR).</summary>
        static List<int> LineStarts(string text)
        {
            List<int> starts = new List<int> { 0 };
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (text[i] == '\r' || text[i] == '\n') starts.Add(i + 1);
            }
            return starts;
        }

        static int LineFromChar(Wf.TextBoxBase b, int index)
        {
            List<int> starts = LineStarts(b.Text);
            int line = 0;
            while (line + 1 < starts.Count && starts[line + 1] <= index) line++;
            return line;
        }

        static int LineIndex(Wf.TextBoxBase b, int line)
        {
            if (line < 0) line = LineFromChar(b, b.SelectionStart);
            List<int> starts = LineStarts(b.Text);
            return line < starts.Count ? starts[line] : -1;
        }

        bool EditMessage(Wf.TextBoxBase b, TMessage m)
        {
            switch ((uint)m.Msg)
            {
                case 176: // EM_GETSEL
                    m.Result = (b.SelectionStart & 0xFFFF) | ((b.SelectionStart + b.SelectionLength) << 16);
                    return true;
                case 177: // EM_SETSEL
                    {
                        int len = b.TextLength;
                        int s = m.WParam < 0 ? len : Math.Min(m.WParam, len);
                        int e = m.LParam < 0 ? len : Math.Min(m.LParam, len);
                        if (e < s) { int t = s; s = e; e = t; }
                        b.Select(s, e - s);
                        return true;
                    }
                case 184: m.Result = b.Modified ? 1 : 0; return true;                 // EM_GETMODIFY
                case 185: b.Modified = m.WParam != 0; return true;                     // EM_SETMODIFY
                case 186: m.Result = LineStarts(b.Text).Count; return true;            // EM_GETLINECOUNT
                case 187: m.Result = LineIndex(b, m.WParam); return true;              // EM_LINEINDEX
                case 193:                                                              // EM_LINELENGTH
                    {
                        int line = LineFromChar(b, m.WParam < 0 ? b.SelectionStart : m.WParam);
                        List<int> starts = LineStarts(b.Text);
                        int end = line + 1 < starts.Count ? starts[line + 1] : b.TextLength;
                        while (end > starts[line] && (b.Text[end - 1] == '\n' || b.Text[end - 1] == '\r')) end--;
                        m.Result = end - starts[line];
                        return true;
                    }
                case 194: b.SelectedText = m.Data as string ?? ""; return true;       // EM_REPLACESEL
                // The limit is read from LParam first and then from WParam. A non-positive value
                // means int.MaxValue, the WinForms form of "no limit".
                case 197: case 1077: b.MaxLength = m.LParam != 0 ? m.LParam : m.WParam > 0 ? m.WParam : int.MaxValue; return true;   // EM_LIMITTEXT, EM_EXLIMITTEXT
                case 201: m.Result = LineFromChar(b, m.WParam < 0 ? b.SelectionStart : m.WParam); return true;   // EM_LINEFROMCHAR
                case 1078: m.Result = LineFromChar(b, m.LParam); return true;         // EM_EXLINEFROMCHAR
                case 207: b.ReadOnly = m.WParam != 0; m.Result = 1; return true;       // EM_SETREADONLY
                case 1076:                                                             // EM_EXGETSEL
                    m.Data = new _charrange { cpMin = b.SelectionStart, cpMax = b.SelectionStart + b.SelectionLength };
                    return true;
                case 1079:                                                             // EM_EXSETSEL
                    if (m.Data is _charrange)
                    {
                        _charrange r = (_charrange)m.Data;
                        int len = b.TextLength;
                        int s = r.cpMin < 0 ? len : Math.Min(r.cpMin, len);
                        int e = r.cpMax < 0 ? len : Math.Min(r.cpMax, len);
                        b.Select(Math.Min(s, e), Math.Abs(e - s));
                        m.Result = b.SelectionStart + b.SelectionLength;
                    }
                    return true;
                case 1086: m.Data = b.SelectedText; m.Result = b.SelectionLength; return true;   // EM_GETSELTEXT
                case 1087: b.HideSelection = m.WParam != 0; return true;               // EM_HIDESELECTION
                case 1091:                                                             // EM_SETBKGNDCOLOR
                    // The color is unpacked from a COLORREF laid out as 0x00BBGGRR. Unlike Win32,
                    // no previous color is put into Result.
                    b.BackColor = m.WParam != 0 ? Sd.SystemColors.Window : Sd.Color.FromArgb(m.LParam & 0xFF, (m.LParam >> 8) & 0xFF, (m.LParam >> 16) & 0xFF);
                    return true;
                // The mask is ignored, so notifications are neither switched on nor off. Result is
                // left as it was, where a rich edit would return the previous event mask.
                case 1093: return true;                                                // EM_SETEVENTMASK
            }
            return false;
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TEdit : TCustomEdit
    {
        public TEdit(Component AOwner) : base(AOwner) { }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TMemo : TCustomMemo
    {
        public TMemo(Component AOwner) : base(AOwner) { }
    }

    /// <summary>The lines of a memo, read from and written to its edit window.</summary>
    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class MemoLines : TStrings
    {
        public TCustomMemo Memo;

        Wf.TextBoxBase Box { get { return Memo.Box; } }

        static string[] Split(string text)
        {
            if (string.IsNullOrEmpty(text)) return new string[0];
            string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            if (lines.Length > 0 && lines[lines.Length - 1].Length == 0) Array.Resize(ref lines, lines.Length - 1);
            return lines;
        }

        List<string> Lines() { return new List<string>(Split(Box.Text)); }

        void SetLines(List<string> lines)
        {
            Box.Text = string.Join("\r\n", lines.ToArray());
        }

        protected internal override string Get(int Index)
        {
            List<string> l = Lines();
            if (Index < 0 || Index >= l.Count) throw new EStringListError("List index out of bounds (" + Index + ")");
            return l[Index];
        }

        protected internal override int GetCount() { return Split(Box.Text).Length; }

        protected internal override void Put(int Index, string S)
        {
            List<string> l = Lines();
            if (Index < 0 || Index >= l.Count) throw new EStringListError("List index out of bounds (" + Index + ")");
            l[Index] = S;
            SetLines(l);
        }

        public override void Clear() { Box.Text = ""; }

        public override void Delete(int Index)
        {
            List<string> l = Lines();
            if (Index < 0 || Index >= l.Count) return;
            l.RemoveAt(Index);
            SetLines(l);
        }

        public override void Insert(int Index, string S)
        {
            List<string> l = Lines();
            if (Index < 0 || Index > l.Count) throw new EStringListError("List index out of bounds (" + Index + ")");
            l.Insert(Index, S ?? "");
            SetLines(l);
        }
    }

    /// <summary>The window styles of the memo's properties.</summary>
    public static class MemoStyles
    {
        public static readonly uint[] MemoWordWraps = { 0, 0x80 };               // [WordWrap]: wrapping takes ES_AUTOHSCROLL away
        public static readonly uint[,] MemoAlignments = { { 0, 2, 1 }, { 2, 0, 1 } };   // [rtl, TAlignment]: ES_LEFT/ES_RIGHT/ES_CENTER
        public static readonly uint[] ScrollBar = { 0, 0x100000, 0x200000, 0x300000 };  // ssNone, ssHorizontal, ssVertical, ssBoth
    }

    // ---------------------------------------------------------------- combo boxes

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomCombo : TWinControl
    {
        internal TStrings FItems;
        internal int FItemIndex = -1;
        // The handles of the combo's edit, list and drop-down windows and their window
        // procedures (the stand-in's WinForms combo has no separate child windows: 0).
        internal uint FEditHandle, FListHandle, FDropHandle;
        internal IntPtr FDefEditProc, FDefListProc;
        internal int FEditInstance, FListInstance;
        internal int FDropDownCount = 8;
        internal TComboBoxStyle FStyle;
        internal bool FSorted;
        internal bool FUpdating;
        public TNotifyEvent OnChange, OnSelect, OnDropDown, OnCloseUp;

        public TCustomCombo(Component AOwner) : base(AOwner)
        {
            FWidth = 145; FHeight = 21;
            FTabStop = true;
            FColor = TColor.clWindow;
            FParentColor = false;
            FControlStyle = TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            TCustomComboBoxStrings items = (TCustomComboBoxStrings)GetItemsClass().CreateInstance();
            items.ComboBox = this;
            FItems = items;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ComboClassInfo : TWinControl.WinControlClass
        {
            public static TCustomCombo.ComboClassInfo SharedInstance;
            static ComboClassInfo() { SharedInstance = new TCustomCombo.ComboClassInfo(); }
            public ComboClassInfo() { FInstanceTypeHandle = typeof(TCustomCombo).TypeHandle; FClassParent = TWinControl.WinControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TCustomCombo(AOwner); }
        }

        protected internal virtual TCustomComboBoxStrings.ItemsClassRef GetItemsClass() { return TCustomComboBoxStrings.ItemsClassRef.Instance; }

        internal Wf.ComboBox Combo { get { return FHost as Wf.ComboBox; } }

        public TStrings Items { get { return FItems; } set { FItems.Assign(value); } }

        public int ItemIndex
        {
            get { Wf.ComboBox c = Combo; return c != null ? c.SelectedIndex : FItemIndex; }
            set
            {
                FItemIndex = value < FItems.Count ? value : -1;
                Wf.ComboBox c = Combo;
                if (c != null)
                {
                    FUpdating = true;
                    try { c.SelectedIndex = FItemIndex; }
                    finally { FUpdating = false; }
                }
                else if (FItemIndex >= 0) FText = FItems[FItemIndex];
            }
        }

        public int DropDownCount { get { return FDropDownCount; } set { SetDropDownCount(value); } }
        protected internal virtual void SetDropDownCount(int Value) { FDropDownCount = Value; if (Combo != null) Combo.MaxDropDownItems = Math.Max(1, Value); }

        public TComboBoxStyle Style { get { return FStyle; } set { FStyle = value; RecreateWnd(); } }
        public bool Sorted { get { return FSorted; } set { FSorted = value; if (Combo != null) Combo.Sorted = value; } }

        /// <summary>The handling of a message for one of the combo's own windows (its edit or
        /// list); the stand-in's combo is one WinForms window, so it is the combo's own.</summary>
        protected internal virtual void ComboWndProc(ref TMessage Message, uint ComboWnd, IntPtr ComboProc)
        {
            WindowProc(ref Message);
        }

        protected internal virtual int GetItemCount() { return FItems.Count; }
        /// <summary>
        /// The fallback of 16 without a window is fixed by this stub and does not follow the font.
        /// </summary>
        protected internal virtual int GetItemHt() { return Combo != null ? Combo.ItemHeight : 16; }

        protected internal virtual void Change() { if (OnChange != null) OnChange(this); }
        protected internal virtual void Select() { if (OnSelect != null) OnSelect(this); else Change(); }
        protected internal virtual void DropDown() { if (OnDropDown != null) OnDropDown(this); }
        protected internal virtual void CloseUp() { if (OnCloseUp != null) OnCloseUp(this); }

        public TNotifyEvent get_OnChange() { return OnChange; }
        public void set_OnChange(TNotifyEvent Value) { OnChange = Value; }

        protected internal override void CreateParams(ref TCreateParams Params)
        {
            base.CreateParams(ref Params);
            CreateSubClass(ref Params, "COMBOBOX");
        }

        /// <summary>A WinForms ComboBox holding the items; choosing an item is Click and Select,
        /// typing is Change.</summary>
        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.ComboBox c = new Wf.ComboBox();
            // Both owner-draw styles become a plain WinForms drop-down list that draws its own
            // items. In VCL these styles have the control draw each item, and the variable style
            // has it measure each item as well.
            c.DropDownStyle = FStyle == TComboBoxStyle.csDropDownList || FStyle == TComboBoxStyle.csOwnerDrawFixed
                || FStyle == TComboBoxStyle.csOwnerDrawVariable ? Wf.ComboBoxStyle.DropDownList
                : FStyle == TComboBoxStyle.csSimple ? Wf.ComboBoxStyle.Simple : Wf.ComboBoxStyle.DropDown;
            c.MaxDropDownItems = Math.Max(1, FDropDownCount);
            for (int i = 0; i < FItems.Count; i++) c.Items.Add(FItems[i]);
            c.Sorted = FSorted;
            if (FItemIndex >= 0 && FItemIndex < c.Items.Count) c.SelectedIndex = FItemIndex;
            else if (c.DropDownStyle != Wf.ComboBoxStyle.DropDownList) c.Text = FText;
            c.SelectionChangeCommitted += (s, e) => { Click(); Select(); };
            c.TextUpdate += (s, e) => Change();
            c.DropDown += (s, e) => DropDown();
            c.DropDownClosed += (s, e) => CloseUp();
            return c;
        }

        protected internal override void DestroyWnd()
        {
            Wf.ComboBox c = Combo;
            if (c != null) FItemIndex = c.SelectedIndex;
            base.DestroyWnd();
        }

        public virtual void Clear() { FItems.Clear(); Text = ""; }

        public int SelStart { get { return GetSelStart(); } set { SetSelStart(value); } }
        public int SelLength { get { return GetSelLength(); } set { SetSelLength(value); } }
        protected internal virtual int GetSelStart() { return Combo != null ? Combo.SelectionStart : 0; }
        protected internal virtual int GetSelLength() { return Combo != null ? Combo.SelectionLength : 0; }
        protected internal virtual void SetSelStart(int Value) { if (Combo != null) Combo.SelectionStart = Value; }
        protected internal virtual void SetSelLength(int Value) { if (Combo != null) Combo.SelectionLength = Value; }
        public bool DroppedDown { get { return Combo != null && Combo.DroppedDown; } set { if (Combo != null) Combo.DroppedDown = value; } }
    }

    /// <summary>The items of a combo box: kept here and mirrored into its window.</summary>
    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomComboBoxStrings : TStrings
    {
        public TCustomCombo ComboBox;
        internal readonly List<string> FList = new List<string>();
        internal readonly List<object> FObjects = new List<object>();

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ItemsClassRef : ClassReference
        {
            public static ItemsClassRef Instance = new ItemsClassRef();
            public ItemsClassRef() { FInstanceTypeHandle = typeof(TCustomComboBoxStrings).TypeHandle; }
            public virtual object CreateInstance() { return new TCustomComboBoxStrings(); }
        }

        Wf.ComboBox Combo { get { return ComboBox == null ? null : ComboBox.Combo; } }

        protected internal override string Get(int Index)
        {
            if (Index < 0 || Index >= FList.Count) throw new EStringListError("List index out of bounds (" + Index + ")");
            return FList[Index];
        }

        protected internal override int GetCount() { return FList.Count; }
        /// <summary>
        /// An index outside the list raises ArgumentOutOfRangeException from List&lt;object&gt;,
        /// where VCL's combo strings raise EStringListError like Get does.
        /// </summary>
        protected internal override object GetObject(int Index) { return FObjects[Index]; }
        protected internal override void PutObject(int Index, object AObject) { FObjects[Index] = AObject; }

        protected internal override void Put(int Index, string S)
        {
            Get(Index);
            FList[Index] = S;
            if (Combo != null) Combo.Items[Index] = S;
        }

        public override void Clear()
        {
            FList.Clear(); FObjects.Clear();
            if (Combo != null) Combo.Items.Clear();
        }

        public override void Delete(int Index)
        {
            Get(Index);
            FList.RemoveAt(Index); FObjects.RemoveAt(Index);
            if (Combo != null) Combo.Items.RemoveAt(Index);
        }

        public override void Insert(int Index, string S) { InsertObject(Index, S, null); }

        public override void InsertObject(int Index, string S, object AObject)
        {
            if (Index < 0 || Index > FList.Count) throw new EStringListError("List index out of bounds (" + Index + ")");
            FList.Insert(Index, S ?? ""); FObjects.Insert(Index, AObject);
            // Objects stay only in FObjects and never reach the WinForms items, which hold the
            // plain strings.
            if (Combo != null) Combo.Items.Insert(Index, S ?? "");
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomComboBox : TCustomCombo
    {
        public TCustomComboBox(Component AOwner) : base(AOwner) { }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TComboBox : TCustomComboBox
    {
        public TComboBox(Component AOwner) : base(AOwner) { }
    }

    // ---------------------------------------------------------------- group box

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TCustomGroupBox : TCustomControl
    {
        public TCustomGroupBox(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csAcceptsControls | TControlStyle.csCaptureMouse | TControlStyle.csClickEvents
                | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            FWidth = 185; FHeight = 105;
        }

        protected internal override Wf.Control CreateWinControl(TCreateParams Params) { return new Wf.GroupBox(); }

        /// <summary>The children sit inside the frame, below the caption.</summary>
        protected internal override void AdjustClientRect(ref TRect Rect)
        {
            Wf.Control h = FHost;
            if (h != null)
            {
                Sd.Rectangle d = h.DisplayRectangle;
                Rect = Types.Rect(d.Left, d.Top, d.Right, d.Bottom);
            }
            else { Rect.Top += 16; Rect.Left += 3; Rect.Right -= 3; Rect.Bottom -= 3; }
        }
    }

    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class TGroupBox : TCustomGroupBox
    {
        public TGroupBox(Component AOwner) : base(AOwner) { }
    }
}

namespace Elrevia.Vcl.Units
{
    [TUnitName("Elrevia.Vcl.StdCtrls")]
    public partial class StdCtrls
    {
        static StdCtrls() { }

        /// <summary>SendMessage to one of the program's own windows.</summary>
        public static int SendMessage(uint Handle, uint Msg, int WParam, int LParam)
        {
            // This call goes only through Controls.SendMessage, which dispatches among the
            // program's own controls, not through the Win32 API.
            return Controls.SendMessage(Handle, Msg, WParam, LParam);
        }
    }
}
