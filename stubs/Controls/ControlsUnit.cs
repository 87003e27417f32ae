// Stand-in for the missing VCL.NET Controls unit's globals (Elrevia.Vcl.Controls): mouse capture,
// the control under the mouse (CM_MOUSEENTER/CM_MOUSELEAVE), the drag manager (BeginDrag ->
// DragOver on the control under the mouse -> DragDrop and EndDrag), the Mouse object, window
// creation for TWinControl (CreationControl, CreateWindow), the window-to-control map
// (FindControl), the cursor and modal result constants and the TColor/TFont/TCursor
// conversions to System.Drawing/WinForms; plus the unit's types (TCursor, TAlign, TAnchors,
// TModalResult, TBiDiMode, TTabOrder, TAlignInfo, TDockZone, the set element types, TMouse,
// TSizeConstraints).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;
using Wf = System.Windows.Forms;
using Sd = System.Drawing;

namespace Elrevia.Vcl.Units
{
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class Controls
    {
        public const TCursor crDefault = TCursor.crDefault, crNone = TCursor.crNone, crArrow = TCursor.crArrow,
            crCross = TCursor.crCross, crIBeam = TCursor.crIBeam, crSizeNESW = TCursor.crSizeNESW,
            crSizeNS = TCursor.crSizeNS, crSizeNWSE = TCursor.crSizeNWSE, crSizeWE = TCursor.crSizeWE,
            crHourGlass = TCursor.crHourGlass, crDrag = TCursor.crDrag, crNoDrop = TCursor.crNoDrop,
            crHSplit = TCursor.crHSplit, crVSplit = TCursor.crVSplit, crHandPoint = TCursor.crHandPoint,
            crSizeAll = TCursor.crSizeAll;

        public const int mrNone = 0, mrOk = 1, mrCancel = 2, mrAbort = 3, mrRetry = 4, mrIgnore = 5,
            mrYes = 6, mrNo = 7, mrAll = 8, mrNoToAll = 9, mrYesToAll = 10;

        /// <summary>Windows with the newer common controls: always, here.</summary>
        public static bool NewStyleControls = true;
        public static bool SupportsAnimateWindow = false;

        public static readonly TMouse Mouse = new TMouse();

        static Controls() { }

        // ---------------------------------------------------------------- windows

        /// <summary>The control whose window is being made (set around CreateWindowHandle).</summary>
        public static TWinControl CreationControl;

        static readonly ConditionalWeakTable<Wf.Control, TWinControl> Owners = new ConditionalWeakTable<Wf.Control, TWinControl>();

        /// <summary>Makes the window for CreationControl (the Windows.CreateWindowEx of a VCL
        /// control): its WinForms control, chosen by the control from the class name and styles,
        /// placed in the parent window. Returns the window handle.</summary>
        public static uint CreateWindow(uint ExStyle, string ClassName, string Caption, uint Style,
            int X, int Y, int Width, int Height, uint WndParent)
        {
            TWinControl owner = CreationControl;
            if (owner == null) return 0;
            TCreateParams p = new TCreateParams
            {
                ExStyle = ExStyle, WinClassName = ClassName, Caption = Caption, Style = Style,
                X = X, Y = Y, Width = Width, Height = Height, WndParent = WndParent
            };
            Wf.Control c = owner.CreateWinControl(p);
            if (!string.IsNullOrEmpty(Caption)) c.Text = Caption;
            c.SetBounds(X, Y, Width, Height);
            Register(c, owner);
            return (uint)c.Handle.ToInt64();
        }

        internal static void Register(Wf.Control Window, TWinControl Control)
        {
            Owners.Remove(Window);
            Owners.Add(Window, Control);
        }

        internal static void Unregister(Wf.Control Window) { Owners.Remove(Window); }

        /// <summary>The control that owns a WinForms control (or its nearest owned parent).</summary>
        public static TWinControl ControlOf(Wf.Control Window)
        {
            for (Wf.Control c = Window; c != null; c = c.Parent)
            {
                TWinControl w;
                if (Owners.TryGetValue(c, out w)) return w;
            }
            return null;
        }

        /// <summary>The Windows Forms control of a window (null for 0 or a window of no control,
        /// such as one made by AllocateHWnd, which Windows Forms cannot tell apart).</summary>
        internal static Wf.Control ControlOfWindow(uint Handle)
        {
            if (Handle == 0) return null;
            try { return Wf.Control.FromHandle(new IntPtr(Handle)); }
            catch (InvalidCastException) { return null; }
        }

        /// <summary>The control that owns the window Handle (null for 0 or a foreign window).</summary>
        public static TWinControl FindControl(uint Handle)
        {
            Wf.Control c = ControlOfWindow(Handle);
            TWinControl w;
            return c != null && Owners.TryGetValue(c, out w) ? w : null;
        }

        /// <summary>Sends a message to the control that owns a window (SendMessage within the
        /// program's own windows); 0 when no control owns it.</summary>
        public static int SendTo(uint Handle, TMessage Message)
        {
            TWinControl w = FindControl(Handle);
            if (w == null) return 0;
            w.WindowProc(ref Message);
            return Message.Result;
        }

        public static int SendMessage(uint Handle, uint Msg, int WParam, int LParam)
        {
            return SendTo(Handle, new TMessage(Msg, WParam, LParam));
        }

        /// <summary>The VCL window under a screen point (the deepest one), or null.</summary>
        public static TWinControl FindVCLWindow(TPoint Pos)
        {
            Sd.Point p = new Sd.Point(Pos.X, Pos.Y);
            Wf.Control hit = null;
            Wf.FormCollection forms = Wf.Application.OpenForms;
            for (int i = forms.Count - 1; i >= 0 && hit == null; i--)
            {
                Wf.Form f = forms[i];
                if (f.Visible && f.Bounds.Contains(p)) hit = f;
            }
            while (hit != null)
            {
                Wf.Control child = hit.GetChildAtPoint(hit.PointToClient(p), Wf.GetChildAtPointSkip.Invisible);
                if (child == null) break;
                hit = child;
            }
            return hit == null ? null : ControlOf(hit);
        }

        /// <summary>The control under a screen point: a window, or a child without one.</summary>
        public static TControl FindDragTarget(TPoint Pos, bool AllowDisabled)
        {
            TWinControl w = FindVCLWindow(Pos);
            if (w == null) return null;
            TControl c = w.ControlAtPos(w.ScreenToClient(Pos), AllowDisabled);
            return c ?? w;
        }

        // ---------------------------------------------------------------- capture and hover

        internal static TControl FCaptureControl;
        internal static TControl FMouseControl;

        public static TControl CaptureControl { get { return FCaptureControl; } }

        public static TControl GetCaptureControl() { return FCaptureControl; }

        /// <summary>Gives the mouse to Control: its window (or its parent's, for a control
        /// without one) gets every mouse message until the capture is released.</summary>
        public static void SetCaptureControl(TControl Control)
        {
            TControl old = FCaptureControl;
            FCaptureControl = Control;
            TWinControl w = Control as TWinControl ?? (Control != null ? Control.FParent : null);
            if (w != null && w.FHost != null) w.FHost.Capture = true;
            else if (old != null)
            {
                TWinControl ow = old as TWinControl ?? old.FParent;
                if (ow != null && ow.FHost != null) ow.FHost.Capture = false;
            }
        }

        /// <summary>Moves the hover to Control: the old one hears CM_MOUSELEAVE, the new one
        /// CM_MOUSEENTER.</summary>
        internal static void MouseOver(TControl Control)
        {
            if (FMouseControl == Control) return;
            TControl old = FMouseControl;
            FMouseControl = Control;
            if (old != null) old.Perform(Messages.CM_MOUSELEAVE, 0, 0);
            if (Control != null) Control.Perform(Messages.CM_MOUSEENTER, 0, 0);
        }

        // ---------------------------------------------------------------- drag manager

        /// <summary>The control being dragged (set from BeginDrag until the drop or cancel).</summary>
        public static TControl DragControl;
        static TDragObject FDragObject;
        static bool FDragStarted, FDragAccepted;
        static int FDragThreshold;
        static TPoint FDragStart, FDragPos;
        static TControl FDragTarget;

        internal static bool IsDragging { get { return DragControl != null && FDragStarted; } }

        internal static void DragInit(TControl Control, bool Immediate, int Threshold)
        {
            DragControl = Control;
            FDragStarted = false;
            FDragAccepted = false;
            FDragTarget = null;
            FDragThreshold = Threshold;
            FDragStart = FDragPos = Mouse.CursorPos;
            SetCaptureControl(Control);
            if (Immediate) DragStart();
        }

        static void DragStart()
        {
            FDragStarted = true;
            TDragObject o = null;
            DragControl.DoStartDrag(ref o);
            FDragObject = o;
            Screen().Cursor = DragControl.DragCursor;
        }

        static Elrevia.Vcl.TScreen Screen() { return Forms.Screen; }

        /// <summary>What DragOver and DragDrop are told is dragged: the drag object, or the control.</summary>
        static object DragSource { get { return (object)FDragObject ?? DragControl; } }

        /// <summary>Moves the drag to a screen point: leave/enter/move DragOver calls on the
        /// controls under it.</summary>
        public static void DragTo(TPoint Pos)
        {
            if (DragControl == null) return;
            FDragPos = Pos;
            if (!FDragStarted)
            {
                if (System.Math.Abs(Pos.X - FDragStart.X) < FDragThreshold && System.Math.Abs(Pos.Y - FDragStart.Y) < FDragThreshold) return;
                DragStart();
            }
            TControl target = FindDragTarget(Pos, false);
            bool accept = false;
            if (target != FDragTarget)
            {
                if (FDragTarget != null) DoDragOver(FDragTarget, Pos, TDragState.dsDragLeave, ref accept);
                FDragTarget = target;
                accept = false;
                if (target != null) DoDragOver(target, Pos, TDragState.dsDragEnter, ref accept);
            }
            accept = false;
            if (target != null) DoDragOver(target, Pos, TDragState.dsDragMove, ref accept);
            FDragAccepted = target != null && accept;
            Screen().Cursor = FDragAccepted ? DragControl.DragCursor : TCursor.crNoDrop;
        }

        static void DoDragOver(TControl Target, TPoint Pos, TDragState State, ref bool Accept)
        {
            TPoint p = Target.ScreenToClient(Pos);
            Target.DragOver(DragSource, p.X, p.Y, State, ref Accept);
        }

        /// <summary>Ends the drag: on a drop over an accepting control it gets DragDrop; the
        /// dragged control then gets EndDrag with the target (null when nothing took it).</summary>
        public static void DragDone(bool Drop)
        {
            TControl source = DragControl;
            if (source == null) return;
            object dragged = DragSource;
            TControl target = FDragTarget;
            bool accepted = Drop && FDragStarted && FDragAccepted && target != null;
            DragControl = null;
            FDragObject = null;
            FDragTarget = null;
            FDragStarted = false;
            if (FCaptureControl == source) SetCaptureControl(null);
            Screen().Cursor = TCursor.crDefault;
            TPoint p = accepted ? target.ScreenToClient(FDragPos) : Types.Point(0, 0);
            if (target != null && !accepted)
            {
                bool a = false;
                TPoint q = target.ScreenToClient(FDragPos);
                target.DragOver(dragged, q.X, q.Y, TDragState.dsDragLeave, ref a);
            }
            if (accepted) target.DoDragDrop(dragged, p.X, p.Y);
            source.DoEndDrag(accepted ? (object)target : null, p.X, p.Y);
        }

        public static void CancelDrag() { DragDone(false); }

        /// <summary>A mouse message for the dragged control: moves drive the drag, the left button
        /// coming up drops where the drag last moved to, not at the release's point (Mono gives a
        /// release left of the window y = -1), or, before the drag started, cancels and goes on as usual.</summary>
        internal static bool DragMouseMessage(TControl Control, TMessage Message)
        {
            TPoint screen = Control.ClientToScreen(Types.Point((short)Message.LParam, (short)(Message.LParam >> 16)));
            switch ((uint)Message.Msg)
            {
                case Messages.WM_MOUSEMOVE:
                    DragTo(screen);
                    return FDragStarted;
                case Messages.WM_LBUTTONUP:
                    if (!FDragStarted) { DragDone(false); return false; }
                    DragDone(true);
                    return true;
                case Messages.WM_RBUTTONDOWN:
                    DragDone(false);
                    return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- hints

        /// <summary>The part of a hint after '|' (the whole hint when it has none).</summary>
        public static string GetLongHint(string Hint)
        {
            if (Hint == null) return "";
            int i = Hint.IndexOf('|');
            return i < 0 ? Hint : Hint.Substring(i + 1);
        }

        public static string GetShortHint(string Hint)
        {
            if (Hint == null) return "";
            int i = Hint.IndexOf('|');
            return i < 0 ? Hint : Hint.Substring(0, i);
        }

        // ---------------------------------------------------------------- conversions

        /// <summary>The System.Drawing colour of a TColor (system colours included).</summary>
        public static Sd.Color ToColor(TColor Color)
        {
            int rgb = Graphics.ColorToRGB(Color);
            return Sd.Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF);
        }

        /// <summary>The System.Drawing font of a TFont.</summary>
        public static Sd.Font ToFont(TFont Font)
        {
            if (Font == null) return null;
            Sd.FontStyle s = Sd.FontStyle.Regular;
            if ((Font.Style & TFontStyles.fsBold) != 0) s |= Sd.FontStyle.Bold;
            if ((Font.Style & TFontStyles.fsItalic) != 0) s |= Sd.FontStyle.Italic;
            if ((Font.Style & TFontStyles.fsUnderline) != 0) s |= Sd.FontStyle.Underline;
            if ((Font.Style & TFontStyles.fsStrikeOut) != 0) s |= Sd.FontStyle.Strikeout;
            try { return new Sd.Font(Font.Name, System.Math.Max(1, Font.Size), s, Sd.GraphicsUnit.Point); }
            catch (ArgumentException) { return null; }
        }

        public static Wf.Cursor ToCursor(TCursor Cursor)
        {
            switch (Cursor)
            {
                case TCursor.crCross: return Wf.Cursors.Cross;
                case TCursor.crIBeam: return Wf.Cursors.IBeam;
                case TCursor.crSizeNESW: return Wf.Cursors.SizeNESW;
                case TCursor.crSizeNS: case TCursor.crVSplit: return Wf.Cursors.SizeNS;
                case TCursor.crSizeNWSE: return Wf.Cursors.SizeNWSE;
                case TCursor.crSizeWE: case TCursor.crHSplit: return Wf.Cursors.SizeWE;
                case TCursor.crSizeAll: return Wf.Cursors.SizeAll;
                case TCursor.crHourGlass: return Wf.Cursors.WaitCursor;
                case TCursor.crNoDrop: case TCursor.crNo: return Wf.Cursors.No;
                case TCursor.crHandPoint: return Wf.Cursors.Hand;
                case TCursor.crDrag: case TCursor.crMultiDrag: return Wf.Cursors.Hand;
                case TCursor.crHelp: return Wf.Cursors.Help;
                default: return Wf.Cursors.Default;
            }
        }
    }
}

namespace Elrevia.Vcl
{
    public enum TCursor : short
    {
        crDefault = 0, crNone = -1, crArrow = -2, crCross = -3, crIBeam = -4, crSizeNESW = -6,
        crSizeNS = -7, crSizeNWSE = -8, crSizeWE = -9, crUpArrow = -10, crHourGlass = -11, crDrag = -12,
        crNoDrop = -13, crHSplit = -14, crVSplit = -15, crMultiDrag = -16, crSQLWait = -17, crNo = -18,
        crAppStart = -19, crHelp = -20, crHandPoint = -21, crSizeAll = -22, crSize = -22
    }

    // The element types of the first-commit set types (TSetElementType): one member per bit.
    public enum ControlState : byte { csLButtonDown, csClicked, csPalette, csReadingState, csAlignmentNeeded, csFocusing, csCreating, csPaintCopy, csCustomPaint, csDestroyingHandle, csDocking }
    public enum ControlStyle2 : byte { csAcceptsControls, csCaptureMouse, csDesignInteractive, csClickEvents, csFramed, csSetCaption, csOpaque, csDoubleClicks, csFixedWidth, csFixedHeight, csNoDesignVisible, csReplicatable, csNoStdEvents, csDisplayDragImage, csReflector, csActionClient, csMenuEvents, csNeedsBorderPaint, csParentBackground }
    public enum FormState : byte { fsCreating, fsVisible, fsShowing, fsModal, fsCreatedMDIChild, fsActivated }

    public enum TBiDiMode : byte { bdLeftToRight, bdRightToLeft, bdRightToLeftNoAlign, bdRightToLeftReadingOnly }

    /// <summary>A windowed control's place in the tab order (-1: not yet placed).</summary>
    public partial struct TTabOrder
    {
        readonly int FValue;
        public TTabOrder(int Value) { FValue = Value; }
        public static implicit operator int(TTabOrder Value) { return Value.FValue; }
        public static implicit operator TTabOrder(int Value) { return new TTabOrder(Value); }
    }

    /// <summary>What CustomAlignPosition is told about the custom-aligned children.</summary>
    public partial struct TAlignInfo
    {
        public TList AlignList;
        public int ControlIndex;
        public TAlign Align;
    }

    /// <summary>A zone of a dock tree (the layout of docked controls).</summary>
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TDockZone
    {
        public TControl ChildControl;
    }

    public enum TAlign : byte { alNone, alTop, alBottom, alLeft, alRight, alClient, alCustom }

    [Flags]
    public enum TAnchors : byte { akLeft = 1, akTop = 2, akRight = 4, akBottom = 8 }

    public enum TModalResult : int
    {
        mrNone = 0, mrOk = 1, mrCancel = 2, mrAbort = 3, mrRetry = 4, mrIgnore = 5, mrYes = 6, mrNo = 7,
        mrAll = 8, mrNoToAll = 9, mrYesToAll = 10
    }

    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TMouse
    {
        int FDragThreshold = 5;

        /// <summary>The mouse position on the screen.</summary>
        public TPoint CursorPos
        {
            get { Sd.Point p = Wf.Cursor.Position; return Elrevia.Vcl.Units.Types.Point(p.X, p.Y); }
            set { Wf.Cursor.Position = new Sd.Point(value.X, value.Y); }
        }

        public bool IsDragging { get { return Elrevia.Vcl.Units.Controls.IsDragging; } }
        public int DragThreshold { get { return FDragThreshold; } set { FDragThreshold = value; } }
    }

    /// <summary>Size limits of a control (0: none).</summary>
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TSizeConstraints : MarshalByRefObject
    {
        readonly TControl FControl;
        public TConstraintSize MinWidth, MinHeight, MaxWidth, MaxHeight;

        public TSizeConstraints(TControl Control) { FControl = Control; }

        public void Assign(TSizeConstraints Source)
        {
            if (Source == null) return;
            MinWidth = Source.MinWidth; MinHeight = Source.MinHeight;
            MaxWidth = Source.MaxWidth; MaxHeight = Source.MaxHeight;
        }
    }
}
