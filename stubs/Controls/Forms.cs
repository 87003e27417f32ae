// Stand-in for the missing VCL.NET Forms unit (Elrevia.Vcl.Forms): TCustomForm/TForm on a
// System.Windows.Forms.Form (the 1-argument constructor loads the form's view, see FormView.cs;
// Show, ShowModal as a WinForms modal dialog returning ModalResult, Close with OnCloseQuery and
// OnClose, Release), TApplication (Initialize, CreateForm: the first form created is the main form;
// Run: the WinForms message loop on the main form, closing it ends Run; Terminate,
// ProcessMessages, HandleException: an exception that escapes a handler a message loop runs is
// shown and the program goes on; hints), TScreen, TMonitor and the unit's globals (Application, Screen).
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
    /// <summary>The third parameter of a form's CreateNew constructor (no view is loaded).</summary>
    public enum WriterFlags
    {
        cmNormal = 0,
        Create = cmNormal,
    }

    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TCustomForm : TWinControl
    {
        internal TWinControl FActiveControl;
        internal TModalResult FModalResult;
        internal TFormState FFormState;
        internal bool FKeyPreview;
        internal TPosition FPosition = TPosition.poDesigned;
        internal TFormBorderStyle FBorderStyle = TFormBorderStyle.bsSizeable;
        internal TBorderIcons FBorderIcons = TBorderIcons.biSystemMenu | TBorderIcons.biMinimize | TBorderIcons.biMaximize;
        internal TWindowState FWindowState;
        internal TCanvas FCanvas;
        internal bool FClosing;

        public TNotifyEvent OnCreate, OnDestroy, OnShow, OnHide, OnActivate, OnDeactivate, OnPaint;
        public TCloseEvent OnClose;
        public TCloseQueryEvent OnCloseQuery;

        /// <summary>Creates the form from its view (the text form resource named after its class).</summary>
        public TCustomForm(Component AOwner) : this(AOwner, 0, WriterFlags.cmNormal)
        {
            FFormState |= TFormState.fsCreating;
            try { FormView.Load(this); }
            finally { FFormState &= ~TFormState.fsCreating; }
            DoCreate();
        }

        /// <summary>CreateNew: an empty form, without a view.</summary>
        [TIdentifier("CreateNew")]
        public TCustomForm(Component AOwner, int Dummy, WriterFlags flags = WriterFlags.cmNormal) : base(AOwner)
        {
            FVisible = false;
            FParentFont = false;
            FParentColor = false;
            FWidth = 320; FHeight = 240;
            FCanvas = new TControlCanvas();
            (FCanvas as TControlCanvas).Control = this;
            FControlStyle = TControlStyle.csAcceptsControls | TControlStyle.csCaptureMouse | TControlStyle.csClickEvents
                | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            Elrevia.Vcl.Units.Forms.Screen.AddForm(this);
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            if (OnDestroy != null) OnDestroy(this);
            Elrevia.Vcl.Units.Forms.Screen.RemoveForm(this);
            if (Elrevia.Vcl.Units.Forms.Application.FMainForm == this) Elrevia.Vcl.Units.Forms.Application.FMainForm = null;
            base.Dispose();
            FCanvas.Free();
        }

        protected internal virtual void DoCreate() { if (OnCreate != null) OnCreate(this); }

        // ---------------------------------------------------------------- the window

        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            return new VclForm(this);
        }

        internal Wf.Form HostForm { get { HandleNeeded(); return (Wf.Form)FHost; } }

        internal override void PlaceHost()
        {
            Wf.Form f = FHost as Wf.Form;
            if (f == null) return;
            f.FormBorderStyle = BorderStyleOf(FBorderStyle);
            f.MaximizeBox = (FBorderIcons & TBorderIcons.biMaximize) != 0 && FBorderStyle == TFormBorderStyle.bsSizeable;
            f.MinimizeBox = (FBorderIcons & TBorderIcons.biMinimize) != 0 && FBorderStyle != TFormBorderStyle.bsDialog;
            f.ControlBox = (FBorderIcons & TBorderIcons.biSystemMenu) != 0;
            base.PlaceHost();
            if (FClientW >= 0)
            {
                f.ClientSize = new Sd.Size(FClientW, FClientH);
                FClientW = FClientH = -1;
                FWidth = f.Width; FHeight = f.Height;
                Realign();
            }
        }

        // The client size asked for before the window exists (the window's frame decides the
        // outer size then).
        int FClientW = -1, FClientH = -1;

        protected internal override void SetClientSize(int W, int H)
        {
            if (FHost != null) { base.SetClientSize(W, H); return; }
            FClientW = W; FClientH = H;
            Realign();
        }

        protected internal override TRect GetClientRect()
        {
            if (FHost == null && FClientW >= 0) return Types.Rect(0, 0, FClientW, FClientH);
            return base.GetClientRect();
        }

        static Wf.FormBorderStyle BorderStyleOf(TFormBorderStyle s)
        {
            switch (s)
            {
                case TFormBorderStyle.bsNone: return Wf.FormBorderStyle.None;
                case TFormBorderStyle.bsSingle: return Wf.FormBorderStyle.FixedSingle;
                case TFormBorderStyle.bsDialog: return Wf.FormBorderStyle.FixedDialog;
                case TFormBorderStyle.bsToolWindow: return Wf.FormBorderStyle.FixedToolWindow;
                case TFormBorderStyle.bsSizeToolWin: return Wf.FormBorderStyle.SizableToolWindow;
                default: return Wf.FormBorderStyle.Sizable;
            }
        }

        /// <summary>Sets the window's position from Position before it is first shown.</summary>
        void PositionWindow()
        {
            Wf.Form f = HostForm;
            Sd.Rectangle screen = Wf.Screen.PrimaryScreen.WorkingArea;
            TCustomForm main = Elrevia.Vcl.Units.Forms.Application.MainForm;
            switch (FPosition)
            {
                case TPosition.poScreenCenter:
                case TPosition.poDesktopCenter:
                    // poDesktopCenter is centred on the primary screen's work area here, the same
                    // as poScreenCenter; in the VCL it is centred on the whole desktop across all
                    // monitors.
                    SetBounds(screen.Left + (screen.Width - FWidth) / 2, screen.Top + (screen.Height - FHeight) / 2, FWidth, FHeight);
                    break;
                case TPosition.poMainFormCenter:
                // poOwnerFormCenter centres on the application's main form here; the VCL centres
                // it on the form's owner when that owner is a form.
                case TPosition.poOwnerFormCenter:
                    if (main != null && main != this && main.HandleAllocated())
                        SetBounds(main.FLeft + (main.FWidth - FWidth) / 2, main.FTop + (main.FHeight - FHeight) / 2, FWidth, FHeight);
                    break;
            }
            // poDefault, poDefaultPosOnly and poDefaultSizeOnly reach no case in the switch, so
            // the window opens at FLeft, FTop; in the VCL Windows picks the position for those
            // values.
            f.StartPosition = Wf.FormStartPosition.Manual;
            f.Location = new Sd.Point(FLeft, FTop);
        }

        public TCanvas Canvas { get { return FCanvas; } }

        protected internal virtual void Paint() { if (OnPaint != null) OnPaint(this); }

        protected internal override void PaintWindow(uint DC)
        {
            FCanvas.Lock();
            try
            {
                FCanvas.Handle = DC;
                try { Paint(); }
                finally { FCanvas.Handle = 0; }
            }
            finally { FCanvas.Unlock(); }
        }

        // ---------------------------------------------------------------- showing

        public new void Show()
        {
            Visible = true;
            HostForm.Activate();
        }

        protected internal override void SetVisible(bool Value)
        {
            if (Value == FVisible && (!Value || (FHost != null && FHost.Visible))) return;
            if (Value)
            {
                if (FHost == null || !FHost.Visible) PositionWindow();
                FVisible = true;
                HostForm.Visible = true;
                ApplyWindowState();
                DoShow();
            }
            else
            {
                FVisible = false;
                if (FHost != null && FHost.Visible) { FHost.Visible = false; DoHide(); }
            }
        }

        void ApplyWindowState()
        {
            Wf.Form f = FHost as Wf.Form;
            if (f == null) return;
            f.WindowState = FWindowState == TWindowState.wsMaximized ? Wf.FormWindowState.Maximized
                : FWindowState == TWindowState.wsMinimized ? Wf.FormWindowState.Minimized : Wf.FormWindowState.Normal;
        }

        public override bool Showing { get { return FVisible && FHost != null && FHost.Visible; } }

        protected internal virtual void DoShow() { if (OnShow != null) OnShow(this); }
        protected internal virtual void DoHide() { if (OnHide != null) OnHide(this); }

        /// <summary>Shows the form as a modal dialog; returns its ModalResult (mrCancel when it
        /// was closed without one).</summary>
        public virtual int ShowModal()
        {
            if (FVisible && FHost != null && FHost.Visible) throw new InvalidOperationException("Cannot make a visible window modal");
            FModalResult = TModalResult.mrNone;
            FFormState |= TFormState.fsModal;
            Wf.Form f = HostForm;
            PositionWindow();
            VclForm host = f as VclForm;
            try
            {
                // As in the VCL, only a modal result or a close ends the dialog; Mono's loop may
                // end without either, and the dialog is then shown again.
                do
                {
                    if (host != null) host.CloseAsked = false;
                    FVisible = true;
                    TCustomForm owner = Elrevia.Vcl.Units.Forms.Application.MainForm;
                    if (owner != null && owner != this && owner.FHost != null && owner.FHost.Visible) f.ShowDialog(owner.FHost);
                    else f.ShowDialog();
                }
                while (FModalResult == TModalResult.mrNone && host != null && !host.CloseAsked && !f.IsDisposed);
            }
            finally
            {
                FVisible = false;
                FFormState &= ~TFormState.fsModal;
            }
            if (FModalResult == TModalResult.mrNone) FModalResult = TModalResult.mrCancel;
            return (int)FModalResult;
        }

        public TModalResult ModalResult
        {
            get { return FModalResult; }
            set
            {
                FModalResult = value;
                if (value != TModalResult.mrNone && (FFormState & TFormState.fsModal) != 0 && FHost != null && FHost.Visible && !FClosing)
                    ((Wf.Form)FHost).Close();
            }
        }

        /// <summary>Closes the form: a modal one ends with mrCancel; otherwise OnCloseQuery may
        /// refuse and OnClose chooses hide, free or minimize; closing the main form ends the
        /// application.</summary>
        public void Close()
        {
            if ((FFormState & TFormState.fsModal) != 0)
            {
                // An existing ModalResult is kept here and mrCancel is set only when none was set;
                // the VCL's Close on a modal form always sets ModalResult to mrCancel.
                if (FModalResult == TModalResult.mrNone) FModalResult = TModalResult.mrCancel;
                if (FHost != null && FHost.Visible && !FClosing) ((Wf.Form)FHost).Close();
                return;
            }
            if (FHost != null && FHost.Visible && !FClosing) { ((Wf.Form)FHost).Close(); return; }
            TCloseAction action;
            if (CloseQuery()) CloseWith(out action);
        }

        /// <summary>The close protocol, also run when the user closes the window. Returns
        /// whether the window goes away.</summary>
        internal TCloseAction HostClosing(Wf.CloseReason reason)
        {
            if (FClosing) return TCloseAction.caFree;
            FClosing = true;
            try
            {
                if (!CloseQuery()) { FModalResult = TModalResult.mrNone; return TCloseAction.caNone; }
                TCloseAction action;
                CloseWith(out action);
                return action;
            }
            finally { FClosing = false; }
        }

        public virtual bool CloseQuery()
        {
            bool can = true;
            if (OnCloseQuery != null) OnCloseQuery(this, ref can);
            return can;
        }

        internal void CloseWith(out TCloseAction Action)
        {
            Action = (FFormState & TFormState.fsModal) != 0 ? TCloseAction.caHide
                : Elrevia.Vcl.Units.Forms.Application.MainForm == this ? TCloseAction.caFree : TCloseAction.caHide;
            DoClose(ref Action);
            switch (Action)
            {
                case TCloseAction.caHide:
                    if ((FFormState & TFormState.fsModal) == 0) Visible = false;
                    break;
                case TCloseAction.caMinimize:
                    WindowState = TWindowState.wsMinimized;
                    break;
                case TCloseAction.caFree:
                    // Only caFree ends the application here. In the VCL, closing the main form
                    // with any action but caNone terminates it, so an OnClose that chooses caHide
                    // or caMinimize for the main form leaves the message loop running in this
                    // stub.
                    if (Elrevia.Vcl.Units.Forms.Application.MainForm == this) Elrevia.Vcl.Units.Forms.Application.Terminate();
                    else Release();
                    break;
            }
        }

        protected internal virtual void DoClose(ref TCloseAction Action)
        {
            if (OnClose != null) OnClose(this, ref Action);
        }

        /// <summary>Frees the form once the messages being handled now are done.</summary>
        public void Release()
        {
            if (FHost != null && FHost.IsHandleCreated) FHost.BeginInvoke(new Action(Dispose));
            else Dispose();
        }

        internal void HostActivated(bool Active)
        {
            if (Active)
            {
                Elrevia.Vcl.Units.Forms.Screen.FActiveForm = this;
                if (OnActivate != null) OnActivate(this);
            }
            else if (OnDeactivate != null) OnDeactivate(this);
        }

        internal void HostShown()
        {
            if ((FFormState & TFormState.fsModal) != 0) DoShow();
            if (FActiveControl != null && FActiveControl.FHost != null && FActiveControl.CanFocus()) FActiveControl.FHost.Focus();
        }

        // ---------------------------------------------------------------- properties

        public TWinControl ActiveControl
        {
            get { return FActiveControl; }
            set
            {
                FActiveControl = value;
                if (value != null && Showing && value.FHost != null && value.CanFocus()) value.FHost.Focus();
            }
        }

        public bool KeyPreview { get { return FKeyPreview; } set { FKeyPreview = value; } }
        public TPosition Position { get { return FPosition; } set { FPosition = value; } }

        public TFormBorderStyle BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; PlaceHost(); } }
        public TBorderIcons BorderIcons { get { return FBorderIcons; } set { FBorderIcons = value; PlaceHost(); } }

        public TWindowState WindowState { get { return FWindowState; } set { FWindowState = value; ApplyWindowState(); } }

        public TFormState FormState { get { return FFormState; } }

        public TMonitor Monitor { get { return Elrevia.Vcl.Units.Forms.Screen.MonitorFromPoint(Types.Point(FLeft, FTop), TMonitorDefaultTo.mdNearest); } }

        public bool Active { get { return Elrevia.Vcl.Units.Forms.Screen.FActiveForm == this; } }

        /// <summary>The help file of the form's help contexts.</summary>
        public string HelpFile { get; set; }

        /// <summary>Lets the actions of the form's controls update themselves (idle time).</summary>
        public void InitiateActions()
        {
            InitiateAction();
            Initiate(this);
        }

        static void Initiate(TWinControl Parent)
        {
            foreach (TControl c in Parent.FControls.ToArray())
            {
                c.InitiateAction();
                TWinControl w = c as TWinControl;
                if (w != null) Initiate(w);
            }
        }
    }

    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TForm : TCustomForm
    {
        public TForm(Component AOwner) : base(AOwner) { }

        [TIdentifier("CreateNew")]
        public TForm(Component AOwner, int Dummy, WriterFlags flags = WriterFlags.cmNormal) : base(AOwner, Dummy, flags) { }

        /// <summary>Metaclass of the forms: Application.CreateForm creates through it.</summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class FormClassFactory : TCustomControl.CustomControlFactoryBase
        {
            public static TForm.FormClassFactory Instance;
            static FormClassFactory() { Instance = new TForm.FormClassFactory(); }
            public FormClassFactory() { FInstanceTypeHandle = typeof(TForm).TypeHandle; FClassParent = TCustomControl.CustomControlFactoryBase.Instance; }
            public override object CreateInstance(Component AOwner) { return new TForm(AOwner); }
            public virtual object CreateInstance(Component AOwner, int Dummy = 0, WriterFlags flags = WriterFlags.cmNormal) { return new TForm(AOwner, Dummy, flags); }
        }
    }

    /// <summary>The window of a form: its activation, showing and closing go to the VCL form.</summary>
    public class VclForm : Wf.Form
    {
        readonly TCustomForm FForm;

        public VclForm(TCustomForm Form)
        {
            FForm = Form;
            SetStyle(Wf.ControlStyles.AllPaintingInWmPaint | Wf.ControlStyles.OptimizedDoubleBuffer | Wf.ControlStyles.ResizeRedraw, true);
            StartPosition = Wf.FormStartPosition.Manual;
            ShowInTaskbar = true;
        }

        /// <summary>A modal form closes (ShowDialog hides it); otherwise a hidden form stays,
        /// and only a freed one (or the main form) lets its window go.</summary>
        protected override void OnFormClosing(Wf.FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || (Modal && !CloseAsked && FForm.ModalResult == TModalResult.mrNone)) return;
            TCloseAction action = FForm.HostClosing(e.CloseReason);
            if (Modal)
            {
                if (action == TCloseAction.caNone || action == TCloseAction.caMinimize) e.Cancel = true;
                else if (FForm.ModalResult == TModalResult.mrNone) FForm.FModalResult = TModalResult.mrCancel;
            }
            else if (action != TCloseAction.caFree) e.Cancel = true;
        }

        /// <summary>Whether the window was asked to close (WM_CLOSE) since it was shown.</summary>
        internal bool CloseAsked;

        protected override void WndProc(ref Wf.Message m)
        {
            if (m.Msg == 0x0010) CloseAsked = true;
            base.WndProc(ref m);
        }

        protected override void OnActivated(EventArgs e) { base.OnActivated(e); FForm.HostActivated(true); }
        protected override void OnDeactivate(EventArgs e) { base.OnDeactivate(e); FForm.HostActivated(false); }
        protected override void OnShown(EventArgs e) { base.OnShown(e); FForm.HostShown(); }
    }

    [Flags]
    public enum TBorderIcons : byte { biSystemMenu = 1, biMinimize = 2, biMaximize = 4, biHelp = 8 }

    /// <summary>The border icons by their bit in TBorderIcons.</summary>
    public enum TBorderIcon : byte { biSystemMenu = 1, biMinimize = 2, biMaximize = 4, biHelp = 8 }

    /// <summary>A display: its bounds and work area.</summary>
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TMonitor : MarshalByRefObject
    {
        readonly Wf.Screen FScreen;
        internal TMonitor(Wf.Screen Screen) { FScreen = Screen; }

        public int Left { get { return FScreen.Bounds.Left; } }
        public int Top { get { return FScreen.Bounds.Top; } }
        public int Width { get { return FScreen.Bounds.Width; } }
        public int Height { get { return FScreen.Bounds.Height; } }
        public bool Primary { get { return FScreen.Primary; } }
        public TRect BoundsRect { get { Sd.Rectangle r = FScreen.Bounds; return Types.Rect(r.Left, r.Top, r.Right, r.Bottom); } }
        public TRect WorkareaRect { get { Sd.Rectangle r = FScreen.WorkingArea; return Types.Rect(r.Left, r.Top, r.Right, r.Bottom); } }
    }

    /// <summary>The screen: its size, the forms, the cursor shown over all of them.</summary>
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TScreen : Component
    {
        internal readonly List<TCustomForm> FForms = new List<TCustomForm>();
        internal TCustomForm FActiveForm;
        TCursor FCursor;
        TFont FMenuFont;

        internal void AddForm(TCustomForm Form) { FForms.Add(Form); }
        internal void RemoveForm(TCustomForm Form) { FForms.Remove(Form); if (FActiveForm == Form) FActiveForm = null; }

        public int Width { get { return Wf.Screen.PrimaryScreen.Bounds.Width; } }
        public int Height { get { return Wf.Screen.PrimaryScreen.Bounds.Height; } }
        /// <summary>
        /// This is always 96 in this stub; the VCL reads the logical pixels per inch of the
        /// screen's device context, so it follows the system DPI setting.
        /// </summary>
        public int PixelsPerInch { get { return 96; } }

        public int CustomFormCount { get { return FForms.Count; } }
        public TCustomForm this[int Index] { get { return FForms[Index]; } }

        public TCustomForm ActiveForm { get { return FActiveForm; } }

        /// <summary>The cursor shown over every form (crDefault: each control's own).</summary>
        public TCursor Cursor
        {
            get { return FCursor; }
            set
            {
                FCursor = value;
                Wf.Cursor c = value == TCursor.crDefault ? null : Elrevia.Vcl.Units.Controls.ToCursor(value);
                foreach (TCustomForm f in FForms) if (f.FHost != null) f.FHost.Cursor = c ?? Wf.Cursors.Default;
                Wf.Cursor.Current = c ?? Wf.Cursors.Default;
            }
        }

        /// <summary>A cursor handle for a cursor id.</summary>
        public uint get_Cursors(int Index) { return (uint)Elrevia.Vcl.Units.Controls.ToCursor((TCursor)Index).Handle.ToInt64(); }

        public TFont MenuFont
        {
            get
            {
                if (FMenuFont == null)
                {
                    FMenuFont = new TFont();
                    Sd.Font f = Wf.SystemInformation.MenuFont;
                    FMenuFont.Name = f.Name;
                    FMenuFont.Size = (int)Math.Round(f.SizeInPoints);
                }
                return FMenuFont;
            }
        }

        public TMonitor get_Monitors(int Index) { return new TMonitor(Wf.Screen.AllScreens[Index]); }

        public TMonitor MonitorFromPoint(TPoint Point, TMonitorDefaultTo MonitorDefault)
        {
            // MonitorDefault is ignored and the nearest display is always returned. The VCL gives
            // nil for mdNull and the primary monitor for mdPrimary when the point is on no
            // monitor; MonitorFromRect below behaves the same way.
            return new TMonitor(Wf.Screen.FromPoint(new Sd.Point(Point.X, Point.Y)));
        }

        public TMonitor MonitorFromRect(TRect Rect, TMonitorDefaultTo MonitorDefault)
        {
            return new TMonitor(Wf.Screen.FromRectangle(Sd.Rectangle.FromLTRB(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom)));
        }
    }

    /// <summary>The application: its forms' owner, the main form and the message loop.</summary>
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TApplication : Component
    {
        internal TForm FMainForm;
        bool FTerminated, FRunning;
        /// <summary>
        /// The title starts empty and the getter returns it unchanged; the VCL's Application.Title
        /// falls back to the executable's name when none has been set.
        /// </summary>
        string FTitle = "";
        string FHint = "";
        bool FShowHint = true, FHintShortCuts = true;
        Wf.ToolTip FHintWindow;
        Wf.ApplicationContext FContext;
        TIdleEvent FOnIdle;
        TBiDiMode FBiDiMode;

        public TNotifyEvent OnHint;

        /// <summary>
        /// This does nothing in this stub; in the VCL, Initialize runs the InitProc hook when one
        /// is assigned.
        /// </summary>
        public void Initialize() { }

        public TForm MainForm { get { return FMainForm; } }
        public bool Terminated { get { return FTerminated; } }
        public string Title { get { return FTitle; } set { FTitle = value ?? ""; } }
        public TBiDiMode BiDiMode { get { return FBiDiMode; } set { FBiDiMode = value; } }

        public string ExeName
        {
            get
            {
                System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly();
                return a != null ? a.Location : Environment.GetCommandLineArgs()[0];
            }
        }

        /// <summary>The application window: the main form's (0 before it has one).</summary>
        public uint Handle { get { return FMainForm != null && FMainForm.HandleAllocated() ? FMainForm.Handle : 0; } }

        /// <summary>Creates a form (or component) through its metaclass, owned by the application;
        /// the first form created becomes the main form.</summary>
        public void CreateForm(ClassReference InstanceClass, ref object Reference)
        {
            TControl.ControlClass meta = InstanceClass as TControl.ControlClass;
            object instance = meta != null ? meta.CreateInstance(this)
                : Activator.CreateInstance(InstanceClass.InstanceType, new object[] { this });
            Reference = instance;
            TForm form = instance as TForm;
            if (FMainForm == null && form != null) FMainForm = form;
        }

        /// <summary>Shows the main form and runs the message loop until it closes or Terminate.</summary>
        public void Run()
        {
            if (FMainForm == null || FTerminated) return;
            FRunning = true;
            try
            {
                FMainForm.Visible = true;
                FContext = new Wf.ApplicationContext(FMainForm.HostForm);
                Wf.Application.Idle += Idle;
                Wf.Application.Run(FContext);
            }
            finally
            {
                Wf.Application.Idle -= Idle;
                FRunning = false;
                FContext = null;
                FTerminated = true;
            }
        }

        void Idle(object Sender, EventArgs e)
        {
            if (FMainForm != null) FMainForm.InitiateActions();
            bool done = true;
            // The Done value set by OnIdle is discarded. In the VCL, Done left false makes the
            // loop call OnIdle again without waiting for a message; here OnIdle runs only when
            // WinForms raises Idle.
            if (FOnIdle != null) FOnIdle(this, ref done);
        }

        /// <summary>Ends the message loop.</summary>
        public void Terminate()
        {
            FTerminated = true;
            if (FContext != null) FContext.ExitThread();
        }

        public void ProcessMessages() { Wf.Application.DoEvents(); }

        /// <summary>As the VCL's window procedures do, an exception that escapes a handler run by
        /// a message loop (the main one or a modal form's) goes to HandleException, and the
        /// program goes on.</summary>
        public TApplication()
        {
            Wf.Application.ThreadException += (s, e) =>
            {
                Elrevia.Delphi.Units.System.ExceptionObject = e.Exception;
                HandleException(this);
                Elrevia.Delphi.Units.System.ExceptionObject = null;
            };
        }

        /// <summary>Shows the exception being handled (ExceptObject).</summary>
        public void HandleException(object Sender)
        {
            Exception e = Elrevia.Delphi.Units.System.ExceptObject() as Exception;
            // Every exception is shown, and there is no OnException event. The VCL passes the
            // exception to OnException when that event is assigned, and it shows nothing for
            // EAbort.
            Wf.MessageBox.Show(e != null ? e.Message : "Exception in " + (Sender == null ? "?" : Sender.GetType().Name), FTitle,
                Wf.MessageBoxButtons.OK, Wf.MessageBoxIcon.Error);
        }

        public TIdleEvent get_OnIdle() { return FOnIdle; }
        public void set_OnIdle(TIdleEvent Value) { FOnIdle = Value; }

        // ---------------------------------------------------------------- hints

        public bool ShowHint { get { return FShowHint; } set { FShowHint = value; if (!value) CancelHint(); } }
        public bool HintShortCuts { get { return FHintShortCuts; } set { FHintShortCuts = value; } }

        /// <summary>The current hint text (status bars show it through OnHint).</summary>
        public string Hint
        {
            get { return FHint; }
            set
            {
                if (FHint == value) return;
                FHint = value ?? "";
                if (OnHint != null) OnHint(this);
            }
        }

        /// <summary>Shows the hint of the control under the screen point CursorPos.</summary>
        public void ActivateHint(TPoint CursorPos)
        {
            if (!FShowHint) return;
            TControl c = Elrevia.Vcl.Units.Controls.FindDragTarget(CursorPos, false);
            if (c == null || !c.ShowHint) return;
            THintInfo info = new THintInfo { HintControl = c, HintStr = Elrevia.Vcl.Units.Controls.GetShortHint(c.Hint), CursorPos = c.ScreenToClient(CursorPos) };
            TMessage m = new TMessage(Messages.CM_HINTSHOW, 0, 0) { Data = info };
            c.WindowProc(ref m);
            if (m.Result != 0) return;
            info = (THintInfo)m.Data;
            TWinControl w = c as TWinControl ?? c.Parent;
            if (w == null || w.FHost == null || string.IsNullOrEmpty(info.HintStr)) return;
            if (FHintWindow == null) FHintWindow = new Wf.ToolTip();
            TPoint at = w.ScreenToClient(CursorPos);
            // The hint is shown 20 pixels below the point and hidden after a fixed 5000 ms; the
            // VCL takes these from the hint settings of Application (HintHidePause) and sizes its
            // own hint window.
            FHintWindow.Show(info.HintStr, w.FHost, at.X, at.Y + 20, 5000);
        }

        public void CancelHint() { HideHint(); }

        public void HideHint()
        {
            if (FHintWindow == null) return;
            FHintWindow.Dispose();
            FHintWindow = null;
        }

        /// <summary>
        /// These always return false, so the message is never handled here; in the VCL they examine
        /// the message and return true when they handle it (hint, key shortcut or MDI accelerator).
        /// </summary>
        public bool IsHintMsg(ref tagMSG Msg) { return false; }
        public bool IsKeyMsg(ref tagMSG Msg) { return false; }
        public bool IsMDIMsg(ref tagMSG Msg) { return false; }

        /// <summary>
        /// No help system is invoked here, and both return false; in the VCL they pass the request
        /// to the help system and return whether it was handled.
        /// </summary>
        public bool HelpContext(THelpContext Context) { return false; }
        public bool HelpCommand(int Command, int Data) { return false; }
    }
}

namespace Elrevia.Vcl.Units
{
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class Forms
    {
        public static readonly TScreen Screen = new TScreen();
        public static readonly TApplication Application = new TApplication();

        static Forms() { }

        /// <summary>The form that holds a control (null when it is on none).</summary>
        public static TCustomForm GetParentForm(TControl Control, bool TopForm = true)
        {
            TControl c = Control;
            while (c != null && (!(c is TCustomForm) || (TopForm && c.FParent != null))) c = c.FParent;
            if (c == null && Control != null)
                for (c = Control; c != null && !(c is TCustomForm); c = c.FParent) { }
            return c as TCustomForm;
        }

        public static TShiftState KeyboardStateToShiftState()
        {
            TShiftState s = 0;
            Wf.Keys m = Wf.Control.ModifierKeys;
            if ((m & Wf.Keys.Shift) != 0) s |= TShiftState.ssShift;
            if ((m & Wf.Keys.Control) != 0) s |= TShiftState.ssCtrl;
            if ((m & Wf.Keys.Alt) != 0) s |= TShiftState.ssAlt;
            Wf.MouseButtons b = Wf.Control.MouseButtons;
            if ((b & Wf.MouseButtons.Left) != 0) s |= TShiftState.ssLeft;
            if ((b & Wf.MouseButtons.Right) != 0) s |= TShiftState.ssRight;
            if ((b & Wf.MouseButtons.Middle) != 0) s |= TShiftState.ssMiddle;
            return s;
        }

        /// <summary>Whether the key is the accelerator (the '&amp;' character) of the caption.</summary>
        public static bool IsAccel(ushort VK, string Str)
        {
            if (string.IsNullOrEmpty(Str)) return false;
            for (int i = 0; i < Str.Length - 1; i++)
            {
                if (Str[i] != '&') continue;
                if (Str[i + 1] == '&') { i++; continue; }
                return char.ToUpperInvariant(Str[i + 1]) == char.ToUpperInvariant((char)VK);
            }
            return false;
        }
    }
}
