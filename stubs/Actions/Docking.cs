// Stand-in for the drag and dock classes of the missing VCL.NET Controls/ToolWin/Forms units that
// the action bars build on: the drag object a drag carries, the dock drag object (the control
// being docked and the rectangle it would take), the tool window (an action bar's base: a
// windowed control with edge borders) and the tool dock form (the window a floating bar sits in).
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>What a drag carries from its source to its target.</summary>
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TDragObject
    {
        public TDragObject() { }

        /// <summary>Delphi's Free: the drag object holds nothing that needs releasing.</summary>
        public virtual void Free() { }
    }

    /// <summary>A dock drag: the control being docked and the rectangle it would take.</summary>
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TDragDockObject : TDragObject
    {
        internal TControl FControl;
        internal TRect FDockRect;

        public TDragDockObject(TControl AControl) { FControl = AControl; FDockRect = AControl.BoundsRect; }

        public TControl Control { get { return FControl; } }
        public TRect DockRect { get { return FDockRect; } set { FDockRect = value; } }

        protected internal virtual void AdjustDockRect(TRect ARect) { }

        /// <summary>The outline of the dock rectangle on the screen; this stand-in draws none,
        /// the control itself follows the drag.</summary>
        protected internal virtual void DrawDragDockImage() { }
        protected internal virtual void EraseDragDockImage() { }

        [ComVisible(false), System.CLSCompliant(false)]
        public class DragDockObjectClass : ClassReference
        {
            public static DragDockObjectClass Instance = new DragDockObjectClass();
            public DragDockObjectClass() { FInstanceTypeHandle = typeof(TDragDockObject).TypeHandle; }
            public virtual object CreateInstance(TControl AControl) { return new TDragDockObject(AControl); }
        }
    }

    /// <summary>A windowed control with edge borders: the base of the action bars.</summary>
    [TUnitName("Elrevia.Vcl.ToolWin")]
    public partial class TToolWindow : TWinControl
    {
        internal TEdgeBorders FEdgeBorders;
        internal TEdgeStyle FEdgeInner;
        internal TEdgeStyle FEdgeOuter;

        public TToolWindow(Component AOwner) : base(AOwner) { }

        public TEdgeBorders EdgeBorders { get { return FEdgeBorders; } set { if (FEdgeBorders != value) { FEdgeBorders = value; Invalidate(); } } }
        public TEdgeStyle EdgeInner { get { return FEdgeInner; } set { if (FEdgeInner != value) { FEdgeInner = value; Invalidate(); } } }
        public TEdgeStyle EdgeOuter { get { return FEdgeOuter; } set { if (FEdgeOuter != value) { FEdgeOuter = value; Invalidate(); } } }

        /// <summary>WM_NCPAINT: the edges are drawn on the window's DC (the stand-in's windows
        /// have no frame area of their own).</summary>
        [MessageMethod(133)]
        public virtual void WMNCPaint(ref TMessage Message)
        {
            uint DC = Elrevia.Vcl.Units.Windows.GetDC(Handle);
            try { NCPaint(DC); }
            finally { Elrevia.Vcl.Units.Windows.ReleaseDC(Handle, DC); }
        }

        /// <summary>Draws the raised or lowered edge lines on the sides EdgeBorders names.</summary>
        protected internal virtual void NCPaint(uint DC)
        {
            uint edge = 0;
            if (FEdgeOuter == TEdgeStyle.esRaised) edge |= 0x1; else if (FEdgeOuter == TEdgeStyle.esLowered) edge |= 0x2;
            if (FEdgeInner == TEdgeStyle.esRaised) edge |= 0x4; else if (FEdgeInner == TEdgeStyle.esLowered) edge |= 0x8;
            if (edge == 0 || FEdgeBorders == 0) return;
            TRect R = ClientRect;
            Elrevia.Vcl.Units.Windows.DrawEdge(DC, ref R, edge, (uint)FEdgeBorders);
        }

        [ComVisible(false), System.CLSCompliant(false)]
        public class ToolWindowClass : TWinControl.WinControlClass
        {
            public static ToolWindowClass Instance = new ToolWindowClass();
            public ToolWindowClass() { FInstanceTypeHandle = typeof(TToolWindow).TypeHandle; FClassParent = TWinControl.WinControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TToolWindow(AOwner); }
        }
    }

    /// <summary>The form a floating tool bar sits in.</summary>
    [TUnitName("Elrevia.Vcl.ToolWin")]
    public partial class TToolDockForm : TForm
    {
        public TToolDockForm(Component AOwner) : base(AOwner) { }
        public TToolDockForm(Component AOwner, int Dummy, WriterFlags flags) : base(AOwner, Dummy, flags) { }

        [ComVisible(false), System.CLSCompliant(false)]
        public class ToolDockFormFactoryBase : TForm.FormClassFactory
        {
            public static new ToolDockFormFactoryBase Instance = new ToolDockFormFactoryBase();
            public ToolDockFormFactoryBase() { FInstanceTypeHandle = typeof(TToolDockForm).TypeHandle; FClassParent = TForm.FormClassFactory.Instance; }
            public override object CreateInstance(Component AOwner) { return new TToolDockForm(AOwner); }
            public override object CreateInstance(Component AOwner, int Dummy, WriterFlags flags) { return new TToolDockForm(AOwner, Dummy, flags); }
        }
    }
}
