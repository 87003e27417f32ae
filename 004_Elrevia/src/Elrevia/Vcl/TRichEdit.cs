/*
 * Publishes a rich-text edit control by deriving from TCustomRichEdit and re-declaring its
 * inherited properties and events as public members. Each member passes every read, write,
 * subscription and removal to the base class unchanged. Design-time metadata is added on the way:
 * Browsable and DefaultValue attributes on most properties, and stored_ methods for the eight
 * properties that carry no attributes. A nested factory builds instances from an owner component
 * and links itself to a parent factory. Static constructors chain so that the
 * Elrevia.Vcl.Units.ComCtrls type is initialized before the control type is used, and access to
 * event handlers is serialized per instance.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace Elrevia.Vcl
{
	// -------------------------------------------------------------------
	// TRichEdit
	// -------------------------------------------------------------------
	
	[TUnitName("Elrevia.Vcl.ComCtrls")]
	public class TRichEdit : TCustomRichEdit
	{	
		/// <summary>
		/// Forces the class constructor of Elrevia.Vcl.Units.ComCtrls to run before any TRichEdit
		/// instance or static member is used. The runtime runs a class constructor at most once, so
		/// triggering it again from the factory's static constructor costs nothing further.
		/// </summary>
		static TRichEdit() { RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ComCtrls).TypeHandle); }

		// -------------------------------------------------------------------
		// Class factory
		// -------------------------------------------------------------------
		
		[ComVisible(false), CLSCompliant(false)]
		public new class RichEditFactory : TCustomRichEdit.RichEditFactory
		{
			/// <summary>
			/// Shared factory instance, assigned once in the static constructor below. Reading this
			/// field from outside makes the runtime run that constructor first, so the first read
			/// already sees the assigned factory.
			/// </summary>
			public static RichEditFactory Default;
			/// <summary>
			/// Records TRichEdit's type handle as the type this factory produces and sets
			/// TCustomRichEdit.RichEditFactory.Instance16 as its parent. Reading that static field
			/// makes the runtime initialize the base factory type first, so the value copied here
			/// is the one that type's initialization produced.
			/// </summary>
			public RichEditFactory() : base() { FInstanceTypeHandle = typeof(TRichEdit).TypeHandle; FClassParent = TCustomRichEdit.RichEditFactory.Instance16; }
			/// <summary>
			/// Order matters here: Default is assigned before TRichEdit's class constructor is
			/// forced to run. Code reached from that chain on the same thread that reads Default
			/// therefore sees the new instance rather than null.
			/// </summary>
			static RichEditFactory() { Default = new RichEditFactory(); RuntimeHelpers.RunClassConstructor(typeof(TRichEdit).TypeHandle); }
			/// <summary>
			/// Builds a new control owned by AOwner and returns a fresh object on every call. The
			/// owner goes to the TRichEdit constructor and from there to the base constructor
			/// unchanged. The declared return type is object, so callers cast the result to
			/// TRichEdit.
			/// </summary>
			public override object CreateInstance(Component AOwner) { return new TRichEdit(AOwner); }
		}

		// -------------------------------------------------------------------
		// Constructor
		// -------------------------------------------------------------------
		
		public TRichEdit (Component aOwner) : base(aOwner)
		{
		}
		
		// -------------------------------------------------------------------
		// (external) Align
		// (external) Alignment
		// (external) Anchors
		// (external) BevelEdges
		// (external) BevelInner
		// (external) BevelOuter
		// (external) BevelKind
		// (external) BevelWidth
		// (external) BiDiMode
		// (external) BorderStyle
		// (external) BorderWidth
		// (external) Color
		// (external) Ctl3D
		// (external) DragCursor
		// (external) DragKind
		// (external) DragMode
		// (external) Enabled
		// (external) Font
		// (external) HideSelection
		// (external) HideScrollBars
		// (external) ImeMode
		// (external) ImeName
		// (external) Constraints
		// (external) Lines
		// (external) MaxLength
		// (external) ParentBiDiMode
		// (external) ParentColor
		// (external) ParentCtl3D
		// (external) ParentFont
		// (external) ParentShowHint
		// (external) PlainText
		// (external) PopupMenu
		// (external) ReadOnly
		// (external) ScrollBars
		// (external) ShowHint
		// (external) TabOrder
		// (external) TabStop
		// (external) Visible
		// (external) WantTabs
		// (external) WantReturns
		// (external) WordWrap
		// -------------------------------------------------------------------
	
		[Browsable(true), DefaultValue((short)0)]
		public TAlign Align
		{
			// Align and every property after it follow one pattern. The getter copies the base
			// value into a local and returns it, and the setter writes straight to the base
			// property, adding no check, conversion or extra state. These members are declared
			// without override, so they hide the base members: code holding a TCustomRichEdit
			// reference reaches the base members directly. Both paths still read and write the
			// same base value.
			get { TAlign Result; unchecked { Result = base.Align; } return Result; }
			// Any validation or side effect of the base setter happens there. This setter adds
			// nothing, so a value the base rejects fails the same way here.
			set { base.Align = value; }
		}
	
		/// <summary>
		/// Browsable shows the property in property browsers. DefaultValue gives the value that
		/// ComponentModel-based designers and serializers compare against to decide whether the
		/// property differs from its default.
		/// </summary>
		[Browsable(true), DefaultValue((short)0)]
		public TAlignment Alignment
		{
			get { TAlignment Result; unchecked { Result = base.Alignment; } return Result; }
			set { base.Alignment = value; }
		}
	
		/// <summary>
		/// Anchors, BiDiMode, Color, Ctl3D, Enabled, Font, ShowHint and Visible carry no attributes
		/// here and instead each has a stored_ method. Every other property in the class is marked
		/// Browsable.
		/// </summary>
		public TAnchors Anchors
		{
			get { TAnchors Result; unchecked { Result = base.Anchors; } return Result; }
			set { base.Anchors = value; }
		}
		/// <summary>
		/// Returns whatever the base class reports for whether Anchors should be stored. The rule
		/// lives entirely in the base, so changing it means changing TCustomRichEdit or its
		/// ancestors, not this method.
		/// </summary>
		public bool stored_Anchors() { bool Result; unchecked { Result = base.stored_Anchors(); } return Result; }
	
		[Browsable(true), DefaultValue((short)15)]
		public TBevelEdges BevelEdges
		{
			get { TBevelEdges Result; unchecked { Result = base.BevelEdges; } return Result; }
			// The In attribute on the setter's value parameter is interop marshaling metadata. For
			// this managed call it has no effect on the value handed to the base setter.
			[param:In]
			set { base.BevelEdges = value; }
		}
	
		[Browsable(true), DefaultValue((short)2)]
		public TBevelCut BevelInner
		{
			get { TBevelCut Result; unchecked { Result = base.BevelInner; } return Result; }
			[param:In]
			set { base.BevelInner = value; }
		}
	
		[Browsable(true), DefaultValue((short)1)]
		public TBevelCut BevelOuter
		{
			get { TBevelCut Result; unchecked { Result = base.BevelOuter; } return Result; }
			[param:In]
			set { base.BevelOuter = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public TBevelKind BevelKind
		{
			get { TBevelKind Result; unchecked { Result = base.BevelKind; } return Result; }
			[param:In]
			set { base.BevelKind = value; }
		}
	
		[Browsable(true)]
		[DefaultValue(1)]
		public TBevelWidth BevelWidth
		{
			get { TBevelWidth Result; unchecked { Result = base.BevelWidth; } return Result; }
			[param:In]
			set { base.BevelWidth = value; }
		}
	
		public TBiDiMode BiDiMode
		{
			get { TBiDiMode Result; unchecked { Result = base.BiDiMode; } return Result; }
			set { base.BiDiMode = value; }
		}
		/// <summary>
		/// Like the other stored_ members, this is a plain public method rather than a property, so
		/// callers must invoke it explicitly. Its link to BiDiMode is by name only.
		/// </summary>
		public bool stored_BiDiMode() { bool Result; unchecked { Result = base.stored_BiDiMode(); } return Result; }
	
		[Browsable(true), DefaultValue((short)1)]
		public TBorderStyle BorderStyle
		{
			get { TBorderStyle Result; unchecked { Result = base.BorderStyle; } return Result; }
			set { base.BorderStyle = value; }
		}
	
		[Browsable(true), DefaultValue(0)]
		public TBorderWidth BorderWidth
		{
			get { TBorderWidth Result; unchecked { Result = base.BorderWidth; } return Result; }
			set { base.BorderWidth = value; }
		}
	
		public TColor Color
		{
			get { TColor Result; unchecked { Result = base.Color; } return Result; }
			set { base.Color = value; }
		}
		/// <summary>
		/// Forwards the base answer for Color. Any dependency on ParentColor is decided in the
		/// base, not here.
		/// </summary>
		public bool stored_Color() { bool Result; unchecked { Result = base.stored_Color(); } return Result; }
	
		public bool Ctl3D
		{
			get { bool Result; unchecked { Result = base.Ctl3D; } return Result; }
			set { base.Ctl3D = value; }
		}
		public bool stored_Ctl3D() { bool Result; unchecked { Result = base.stored_Ctl3D(); } return Result; }
	
		[Browsable(true), DefaultValue((short)(-12))]
		public TCursor DragCursor
		{
			get { TCursor Result; unchecked { Result = base.DragCursor; } return Result; }
			set { base.DragCursor = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public TDragKind DragKind
		{
			get { TDragKind Result; unchecked { Result = base.DragKind; } return Result; }
			set { base.DragKind = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public TDragMode DragMode
		{
			get { TDragMode Result; unchecked { Result = base.DragMode; } return Result; }
			set { base.DragMode = value; }
		}
	
		public bool Enabled
		{
			get { bool Result; unchecked { Result = base.Enabled; } return Result; }
			set { base.Enabled = value; }
		}
		/// <summary>
		/// Reports the base decision on whether Enabled is stored. No state of this class feeds
		/// into the answer.
		/// </summary>
		public bool stored_Enabled() { bool Result; unchecked { Result = base.stored_Enabled(); } return Result; }
	
		public TFont Font
		{
			get { TFont Result; unchecked { Result = base.Font; } return Result; }
			// Passes the caller's TFont reference unchanged to the base setter. Whether the base
			// keeps that reference or copies from it is decided by TCustomRichEdit.
			set { base.Font = value; }
		}
		public bool stored_Font() { bool Result; unchecked { Result = base.stored_Font(); } return Result; }
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool HideSelection
		{
			get { bool Result; unchecked { Result = base.HideSelection; } return Result; }
			set { base.HideSelection = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool HideScrollBars
		{
			get { bool Result; unchecked { Result = base.HideScrollBars; } return Result; }
			set { base.HideScrollBars = value; }
		}
	
		[Browsable(true), DefaultValue((short)3)]
		public TImeMode ImeMode
		{
			get { TImeMode Result; unchecked { Result = base.ImeMode; } return Result; }
			set { base.ImeMode = value; }
		}
	
		/// <summary>
		/// TImeName is applied to the property, to the getter's return value and to the setter's
		/// parameter, so reflection on any of the three finds it.
		/// </summary>
		[Browsable(true)]
		[TImeName]
		public string ImeName
		{
			[return:TImeName]
			get { string Result; unchecked { Result = base.ImeName; } return Result; }
			[param:TImeName]
			set { base.ImeName = value; }
		}
	
		[Browsable(true)]
		public TSizeConstraints Constraints
		{
			get { TSizeConstraints Result; unchecked { Result = base.Constraints; } return Result; }
			// The constraints object goes to the base setter as given, with the same In marshaling
			// metadata as the bevel setters.
			[param:In]
			set { base.Constraints = value; }
		}
	
		[Browsable(true)]
		public TStrings Lines
		{
			// Returns exactly the object base.Lines yields, with no wrapper or copy made here.
			// Edits through it therefore act on whatever the base exposes.
			get { TStrings Result; unchecked { Result = base.Lines; } return Result; }
			set { base.Lines = value; }
		}
	
		[Browsable(true), DefaultValue(0)]
		public int MaxLength
		{
			get { int Result; unchecked { Result = base.MaxLength; } return Result; }
			// No range check is made here, so zero, negative or very large values all reach the
			// base setter unchanged.
			set { base.MaxLength = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool ParentBiDiMode
		{
			get { bool Result; unchecked { Result = base.ParentBiDiMode; } return Result; }
			set { base.ParentBiDiMode = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public bool ParentColor
		{
			get { bool Result; unchecked { Result = base.ParentColor; } return Result; }
			set { base.ParentColor = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool ParentCtl3D
		{
			get { bool Result; unchecked { Result = base.ParentCtl3D; } return Result; }
			set { base.ParentCtl3D = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool ParentFont
		{
			get { bool Result; unchecked { Result = base.ParentFont; } return Result; }
			set { base.ParentFont = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool ParentShowHint
		{
			get { bool Result; unchecked { Result = base.ParentShowHint; } return Result; }
			set { base.ParentShowHint = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public bool PlainText
		{
			get { bool Result; unchecked { Result = base.PlainText; } return Result; }
			set { base.PlainText = value; }
		}
	
		[Browsable(true)]
		public TPopupMenu PopupMenu
		{
			get { TPopupMenu Result; unchecked { Result = base.PopupMenu; } return Result; }
			// A null menu is forwarded like any other value; handling of null belongs to the base
			// setter.
			set { base.PopupMenu = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public bool ReadOnly
		{
			get { bool Result; unchecked { Result = base.ReadOnly; } return Result; }
			set { base.ReadOnly = value; }
		}
	
		[Browsable(true), DefaultValue((short)0)]
		public TScrollStyle ScrollBars
		{
			get { TScrollStyle Result; unchecked { Result = base.ScrollBars; } return Result; }
			set { base.ScrollBars = value; }
		}
	
		public bool ShowHint
		{
			get { bool Result; unchecked { Result = base.ShowHint; } return Result; }
			set { base.ShowHint = value; }
		}
		/// <summary>
		/// Forwards the base decision for ShowHint. Any interplay with ParentShowHint is handled in
		/// the base.
		/// </summary>
		public bool stored_ShowHint() { bool Result; unchecked { Result = base.stored_ShowHint(); } return Result; }
	
		[Browsable(true), DefaultValue((short)(-1))]
		public TTabOrder TabOrder
		{
			get { TTabOrder Result; unchecked { Result = base.TabOrder; } return Result; }
			// The tab position is handed to the base without adjustment. Any reordering of sibling
			// controls happens there.
			set { base.TabOrder = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool TabStop
		{
			get { bool Result; unchecked { Result = base.TabStop; } return Result; }
			set { base.TabStop = value; }
		}
	
		public bool Visible
		{
			get { bool Result; unchecked { Result = base.Visible; } return Result; }
			set { base.Visible = value; }
		}
		/// <summary>
		/// Last of the eight stored_ forwarders; it has the same shape as stored_Anchors.
		/// </summary>
		public bool stored_Visible() { bool Result; unchecked { Result = base.stored_Visible(); } return Result; }
	
		[Browsable(true), DefaultValue((short)0)]
		public bool WantTabs
		{
			get { bool Result; unchecked { Result = base.WantTabs; } return Result; }
			set { base.WantTabs = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool WantReturns
		{
			get { bool Result; unchecked { Result = base.WantReturns; } return Result; }
			set { base.WantReturns = value; }
		}
	
		[Browsable(true), DefaultValue((short)(-1))]
		public bool WordWrap
		{
			get { bool Result; unchecked { Result = base.WordWrap; } return Result; }
			// WordWrap is the last forwarded property. Any event members added below should follow
			// the get_/set_/event triple used for each handler.
			set { base.WordWrap = value; }
		}
	
		// -------------------------------------------------------------------
		// (external) OnChange
		// (external) OnContextPopup
		// (external) OnDragDrop
		// (external) OnDragOver
		// (external) OnEndDock
		// (external) OnEndDrag
		// (external) OnEnter
		// (external) OnExit
		// (external) OnKeyDown
		// (external) OnKeyPress
		// (external) OnKeyUp
		// (external) OnMouseActivate
		// (external) OnMouseDown
		// (external) OnMouseMove
		// (external) OnMouseUp
		// (external) OnMouseWheel
		// (external) OnMouseWheelDown
		// (external) OnMouseWheelUp
		// (external) OnProtectChange
		// (external) OnResizeRequest
		// (external) OnSaveClipboard
		// (external) OnSelectionChange
		// (external) OnStartDock
		// (external) OnStartDrag
		// -------------------------------------------------------------------

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnChange() { TNotifyEvent Result; unchecked { Result = base.get_OnChange(); } return Result; }

		/// <summary>
		/// set_OnChange replaces the handler through base.set_OnChange, while the OnChange event
		/// below adds and removes through base.OnChange; both routes end in the base class.
		/// Synchronized makes each call take the lock on this control instance. As a result, get_,
		/// set_, add and remove for any event on the same control never run at the same time on
		/// different threads.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnChange(TNotifyEvent Value) { base.set_OnChange(Value); }

		/// <summary>
		/// Subscribing or unsubscribing here only forwards the handler. The combining of several
		/// handlers and the order of calls are decided by the base event.
		/// </summary>
		public event TNotifyEvent OnChange
		{
			// Forwards += to the base event while holding the instance lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnChange += value; }

			// Forwards -= to the base event. What happens for a handler that was never added
			// depends on the base event.
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnChange -= value; }
		}

		/// <summary>
		/// The lock object is the control itself, so any other code that locks on this TRichEdit
		/// instance also contends with these accessors.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TContextPopupEvent get_OnContextPopup() { TContextPopupEvent Result; unchecked { Result = base.get_OnContextPopup(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnContextPopup(TContextPopupEvent Value) { base.set_OnContextPopup(Value); }

		/// <summary>
		/// Same forwarding as OnChange, with the context-popup delegate type.
		/// </summary>
		public event TContextPopupEvent OnContextPopup
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnContextPopup += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnContextPopup -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDragDropEvent get_OnDragDrop() { TDragDropEvent Result; unchecked { Result = base.get_OnDragDrop(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDragDrop(TDragDropEvent Value) { base.set_OnDragDrop(Value); }

		public event TDragDropEvent OnDragDrop
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnDragDrop += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnDragDrop -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDragOverEvent get_OnDragOver() { TDragOverEvent Result; unchecked { Result = base.get_OnDragOver(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDragOver(TDragOverEvent Value) { base.set_OnDragOver(Value); }

		public event TDragOverEvent OnDragOver
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnDragOver += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnDragOver -= value; }
		}

		/// <summary>
		/// OnEndDock uses TEndDragEvent, the same delegate type as OnEndDrag, so one handler method
		/// can be subscribed to both.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TEndDragEvent get_OnEndDock() { TEndDragEvent Result; unchecked { Result = base.get_OnEndDock(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnEndDock(TEndDragEvent Value) { base.set_OnEndDock(Value); }

		public event TEndDragEvent OnEndDock
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnEndDock += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnEndDock -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TEndDragEvent get_OnEndDrag() { TEndDragEvent Result; unchecked { Result = base.get_OnEndDrag(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnEndDrag(TEndDragEvent Value) { base.set_OnEndDrag(Value); }

		public event TEndDragEvent OnEndDrag
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnEndDrag += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnEndDrag -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnEnter() { TNotifyEvent Result; unchecked { Result = base.get_OnEnter(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnEnter(TNotifyEvent Value) { base.set_OnEnter(Value); }

		/// <summary>
		/// OnEnter and OnExit use TNotifyEvent like OnChange, so one handler method fits all three.
		/// </summary>
		public event TNotifyEvent OnEnter
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnEnter += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnEnter -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnExit() { TNotifyEvent Result; unchecked { Result = base.get_OnExit(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnExit(TNotifyEvent Value) { base.set_OnExit(Value); }

		public event TNotifyEvent OnExit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnExit += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnExit -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TKeyEvent get_OnKeyDown() { TKeyEvent Result; unchecked { Result = base.get_OnKeyDown(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnKeyDown(TKeyEvent Value) { base.set_OnKeyDown(Value); }

		/// <summary>
		/// OnKeyDown and OnKeyUp share TKeyEvent, while OnKeyPress uses its own TKeyPressEvent.
		/// </summary>
		public event TKeyEvent OnKeyDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnKeyDown += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnKeyDown -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TKeyPressEvent get_OnKeyPress() { TKeyPressEvent Result; unchecked { Result = base.get_OnKeyPress(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnKeyPress(TKeyPressEvent Value) { base.set_OnKeyPress(Value); }

		public event TKeyPressEvent OnKeyPress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnKeyPress += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnKeyPress -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TKeyEvent get_OnKeyUp() { TKeyEvent Result; unchecked { Result = base.get_OnKeyUp(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnKeyUp(TKeyEvent Value) { base.set_OnKeyUp(Value); }

		public event TKeyEvent OnKeyUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnKeyUp += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnKeyUp -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseActivateEvent get_OnMouseActivate() { TMouseActivateEvent Result; unchecked { Result = base.get_OnMouseActivate(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseActivate(TMouseActivateEvent Value) { base.set_OnMouseActivate(Value); }

		public event TMouseActivateEvent OnMouseActivate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseActivate += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseActivate -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseEvent get_OnMouseDown() { TMouseEvent Result; unchecked { Result = base.get_OnMouseDown(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseDown(TMouseEvent Value) { base.set_OnMouseDown(Value); }

		/// <summary>
		/// OnMouseDown and OnMouseUp share TMouseEvent; OnMouseMove has a separate delegate type.
		/// </summary>
		public event TMouseEvent OnMouseDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseDown += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseDown -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseMoveEvent get_OnMouseMove() { TMouseMoveEvent Result; unchecked { Result = base.get_OnMouseMove(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseMove(TMouseMoveEvent Value) { base.set_OnMouseMove(Value); }

		public event TMouseMoveEvent OnMouseMove
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseMove += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseMove -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseEvent get_OnMouseUp() { TMouseEvent Result; unchecked { Result = base.get_OnMouseUp(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseUp(TMouseEvent Value) { base.set_OnMouseUp(Value); }

		public event TMouseEvent OnMouseUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseUp += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseUp -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseWheelEvent get_OnMouseWheel() { TMouseWheelEvent Result; unchecked { Result = base.get_OnMouseWheel(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseWheel(TMouseWheelEvent Value) { base.set_OnMouseWheel(Value); }

		/// <summary>
		/// OnMouseWheel has its own delegate type, while OnMouseWheelDown and OnMouseWheelUp share
		/// TMouseWheelUpDownEvent.
		/// </summary>
		public event TMouseWheelEvent OnMouseWheel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseWheel += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseWheel -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseWheelUpDownEvent get_OnMouseWheelDown() { TMouseWheelUpDownEvent Result; unchecked { Result = base.get_OnMouseWheelDown(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseWheelDown(TMouseWheelUpDownEvent Value) { base.set_OnMouseWheelDown(Value); }

		public event TMouseWheelUpDownEvent OnMouseWheelDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseWheelDown += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseWheelDown -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMouseWheelUpDownEvent get_OnMouseWheelUp() { TMouseWheelUpDownEvent Result; unchecked { Result = base.get_OnMouseWheelUp(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnMouseWheelUp(TMouseWheelUpDownEvent Value) { base.set_OnMouseWheelUp(Value); }

		public event TMouseWheelUpDownEvent OnMouseWheelUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnMouseWheelUp += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnMouseWheelUp -= value; }
		}

		/// <summary>
		/// OnProtectChange, OnResizeRequest and OnSaveClipboard use delegate types named for the
		/// rich edit. They are forwarded exactly like the generic control events.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TRichEditProtectChange get_OnProtectChange() { TRichEditProtectChange Result; unchecked { Result = base.get_OnProtectChange(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnProtectChange(TRichEditProtectChange Value) { base.set_OnProtectChange(Value); }

		public event TRichEditProtectChange OnProtectChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnProtectChange += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnProtectChange -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TRichEditResizeEvent get_OnResizeRequest() { TRichEditResizeEvent Result; unchecked { Result = base.get_OnResizeRequest(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnResizeRequest(TRichEditResizeEvent Value) { base.set_OnResizeRequest(Value); }

		public event TRichEditResizeEvent OnResizeRequest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnResizeRequest += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnResizeRequest -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TRichEditSaveClipboard get_OnSaveClipboard() { TRichEditSaveClipboard Result; unchecked { Result = base.get_OnSaveClipboard(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnSaveClipboard(TRichEditSaveClipboard Value) { base.set_OnSaveClipboard(Value); }

		public event TRichEditSaveClipboard OnSaveClipboard
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnSaveClipboard += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnSaveClipboard -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnSelectionChange() { TNotifyEvent Result; unchecked { Result = base.get_OnSelectionChange(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnSelectionChange(TNotifyEvent Value) { base.set_OnSelectionChange(Value); }

		/// <summary>
		/// OnSelectionChange is another TNotifyEvent, forwarded like OnChange under the same
		/// instance lock.
		/// </summary>
		public event TNotifyEvent OnSelectionChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnSelectionChange += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnSelectionChange -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TStartDockEvent get_OnStartDock() { TStartDockEvent Result; unchecked { Result = base.get_OnStartDock(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnStartDock(TStartDockEvent Value) { base.set_OnStartDock(Value); }

		public event TStartDockEvent OnStartDock
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnStartDock += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnStartDock -= value; }
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TStartDragEvent get_OnStartDrag() { TStartDragEvent Result; unchecked { Result = base.get_OnStartDrag(); } return Result; }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnStartDrag(TStartDragEvent Value) { base.set_OnStartDrag(Value); }

		/// <summary>
		/// Last forwarded event. The add and remove accessors below take the same instance lock as
		/// get_OnStartDrag and set_OnStartDrag.
		/// </summary>
		public event TStartDragEvent OnStartDrag
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { base.OnStartDrag += value; }

			// Forwards -= to the base OnStartDrag event while holding the instance lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { base.OnStartDrag -= value; }
		}
	}
}
