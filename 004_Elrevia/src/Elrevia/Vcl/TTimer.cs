/*
 * Wraps a Windows timer around a hidden window allocated in the constructor. The window's
 * procedure turns each timer message into a call to the OnTimer handler. Enabled, Interval and
 * OnTimer all go through setters that call UpdateTimer, which kills timer id 1 on that window and
 * starts it again only when the interval is nonzero, the timer is enabled and a handler is set.
 * Dispose stops the timer and frees the window, and most remaining members forward naming,
 * streaming, designer and class-information calls to TComponentHelper, TPersistentHelper or
 * TObjectHelper.
 */
namespace Elrevia.Vcl
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Elrevia.Delphi;

	/// <summary>
	/// Timer control
	/// </summary>
	[TUnitName("Elrevia.Vcl.ExtCtrls")]
	[RootDesignerSerializerAttribute("", "", false)]
	public class TTimer : Component, IDisposable, IComponentDesigner, IPersistentObject
	{
		/// <summary>
		/// Runtime type registry for TTimer.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class TTimerClass : ClassReference
		{
			/// <summary>
			/// Shared runtime type information
			/// </summary>
			public static TTimerClass Instance = new TTimerClass();

			/// <summary>
			/// Stores the instance type handle used for class-reference queries.
			/// </summary>
			public TTimerClass()
			{
				FInstanceTypeHandle = typeof(TTimer).TypeHandle;
			}

			/// <summary>
			/// Initializes static members for TTimerClass.
			/// </summary>
			static TTimerClass()
			{
				// Forces TTimer's static constructor, and so the ExtCtrls unit initialization, to
				// run before the class reference is used.
				RuntimeHelpers.RunClassConstructor(typeof(TTimer).TypeHandle);
			}

			/// <summary>
			/// Performs object construction and returns an opaque object reference.
			/// </summary>
			public virtual object CreateInstance(Component AOwner)
			{
				// Virtual constructor: creates a TTimer owned by AOwner for callers holding only
				// the class reference.
				object Result = default(object);
				// virtual constructor
				Result = new TTimer(AOwner);
				return Result;
			}

			/// <summary>
			/// Class-level registry update handed to TComponentHelper with this class reference.
			/// </summary>
			protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
			{
				// virtual class method
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}

		}

		/// <summary>
		/// Milliseconds between ticks; zero keeps the timer stopped.
		/// </summary>
		internal uint FInterval;

		/// <summary>
		/// Hidden window that owns the timer and receives its messages; set to zero by Dispose.
		/// </summary>
		internal uint FWindowHandle;

		/// <summary>
		/// Single handler slot; without a handler no timer is started.
		/// </summary>
		internal TNotifyEvent FOnTimer;

		/// <summary>
		/// Requested on/off state; the timer runs only while this is true, the interval is nonzero
		/// and a handler is set.
		/// </summary>
		internal bool FEnabled;

		/// <summary>
		/// Flag that tracks if Destructor was called.
		/// Used to aid integrating manually disposed objects with garbage collection
		/// </summary>
		protected internal bool Disposed_;

		/// <summary>
		/// Always kills first, so every call restarts the countdown and a change to any condition
		/// takes effect at once. Example: with Interval 500, Enabled true and a handler set, the
		/// timer restarts at 500 ms; setting Interval to 0 leaves it killed. A SetTimer result of 0
		/// means failure and is raised as EOutOfResources with the SNoTimers resource string.
		/// </summary>
		internal void UpdateTimer()
		{
			Elrevia.Vcl.Units.Windows.KillTimer(FWindowHandle, 1u);
			if (FInterval != 0 && FEnabled && FOnTimer != null)
			{
				if (Elrevia.Vcl.Units.Windows.SetTimer(FWindowHandle, 1u, FInterval, null) == 0)
				{
					throw new EOutOfResources(Elrevia.Delphi.Units.System.LoadResourceString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SNoTimers"));
				}
			}
		}

		/// <summary>
		/// Returns early on an unchanged value, so assigning the current state does not restart the
		/// countdown.
		/// </summary>
		internal void SetEnabled(bool Value)
		{
			if (Value != FEnabled)
			{
				FEnabled = Value;
				UpdateTimer();
			}
		}

		/// <summary>
		/// Same early return as SetEnabled: reassigning the current interval keeps the running
		/// countdown.
		/// </summary>
		internal void SetInterval(uint Value)
		{
			if (Value != FInterval)
			{
				FInterval = Value;
				UpdateTimer();
			}
		}

		/// <summary>
		/// Has no equality check, so assigning any handler, even the current one, restarts the
		/// countdown, and null stops the timer.
		/// </summary>
		internal void SetOnTimer(TNotifyEvent Value)
		{
			FOnTimer = Value;
			UpdateTimer();
		}

		/// <summary>
		/// Window procedure of the hidden window: message 275 runs Timer, and every other message
		/// goes to DefWindowProc with its result stored in Msg. Exceptions from the handler never
		/// leave this method. Each is published as ExceptionObject, reported through
		/// Application.HandleException, and then the slot is cleared again.
		/// </summary>
		internal void WndProc(ref TMessage Msg)
		{
			if (Msg.Msg == 275)
			{
				try
				{
					Timer();
				}
				catch (Exception Ex)
				{
					// Unwraps non-Exception objects thrown from other languages, so the object
					// reported is the one originally thrown.
					object E = Ex is RuntimeWrappedException ? ((RuntimeWrappedException)Ex).WrappedException : Ex;
					Elrevia.Delphi.Units.System.ExceptionObject = E;
					Elrevia.Vcl.Units.Forms.Application.HandleException(this);
					Elrevia.Delphi.Units.System.ExceptionObject = null;
				}
			}
			else
			{
				Msg.Result = Elrevia.Vcl.Units.Windows.DefWindowProc(FWindowHandle, (uint)Msg.Msg, Msg.WParam, Msg.LParam);
			}
		}

		///<summary>Called when timer pulses</summary>
		protected virtual void Timer()
		{
			// Invokes the handler with this timer as sender; an empty slot makes the tick do
			// nothing.
			if (FOnTimer != null)
			{
				FOnTimer(this);
			}
		}

		/// <summary>
		/// Constructor for Standard components
		/// </summary>
		public TTimer(Component AOwner)
		{
			// Registers with AOwner first, then sets the defaults of enabled and 1000 ms and
			// allocates the hidden window. No timer is started here; the first setter call that
			// meets all conditions, such as assigning OnTimer, starts it.
			TComponentHelper.Create(this, AOwner);
			FEnabled = true;
			FInterval = 1000;
			FWindowHandle = Elrevia.Vcl.Units.WinUtils.AllocateHWnd(new TWndMethod(WndProc));
		}

		/// <summary>
		/// Clearing FEnabled before UpdateTimer makes that call only kill the timer. The window is
		/// then released and the handle zeroed, and Disposed_ makes later calls do nothing.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				FEnabled = false;
				if (FWindowHandle != 0)
				{
					UpdateTimer();
					Elrevia.Vcl.Units.WinUtils.DeallocateHWnd(FWindowHandle);
					FWindowHandle = 0;
				}
				GC.SuppressFinalize(this);
				base.Dispose();
				Disposed_ = true;
			}
		}

		///<summary>Whether the timer responds to ticks of the system clock</summary>
		[DefaultValue((short)-1)]
		[Browsable(true)]
		public bool Enabled { get { { bool Result = default(bool); Result = FEnabled; return Result; } } set { SetEnabled(value); } }

		///<summary>Time in milliseconds between ticks of the system clock</summary>
		[Browsable(true)]
		[DefaultValue(1000)]
		public uint Interval { get { { uint Result = default(uint); Result = FInterval; return Result; } } set { SetInterval(value); } }

		///<summary>OnTimer invokes its event handlers upon each tick of the system clock</summary>
		public event TNotifyEvent OnTimer
		{
			// Add replaces whatever handler is stored rather than combining delegates, so only the
			// most recently added handler runs. Synchronized locks this instance, and the lock is
			// held while the timer is restarted.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnTimer(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Compares target and method, so a different delegate that wraps the same method
				// also removes the handler.
				if (object.Equals(get_OnTimer(), value))
					set_OnTimer(null);
			}
		}

		/// <summary>
		/// Synchronized accessor pair used by the event; set_OnTimer runs SetOnTimer and so
		/// restarts the timer.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnTimer()
		{
			TNotifyEvent Result = default(TNotifyEvent);
			Result = FOnTimer;
			return Result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnTimer(TNotifyEvent Value)
		{
			SetOnTimer(Value);
		}

		/// <summary>
		/// This and the component members below delegate to TComponentHelper, passing this
		/// instance.
		/// </summary>
		[return: TComponentName]
		protected internal string GetName()
		{
			string Result = default(string);
			Result = TComponentHelper.GetName(this);
			return Result;
		}

		/// <summary>
		/// get_Name and set_Name route through GetName and SetName, so overriding SetName changes
		/// every path that renames the timer, including the designer interface.
		/// </summary>
		[SpecialName]
		[return: TComponentName]
		public string get_Name()
		{
			string Result = default(string);
			Result = GetName();
			return Result;
		}

		protected internal virtual void SetName([In] [TComponentName] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}

		/// <summary>
		/// Explicit interface members call the protected virtual versions, so a subclass override
		/// also serves callers that go through the interface.
		/// </summary>
		void IComponentDesigner.SetName(string NewName)
		{
			SetName(NewName);
		}

		[SpecialName]
		public void set_Name([In] [TComponentName] string NewName)
		{
			SetName(NewName);
		}

		/// <summary>
		/// Tells streaming whether Name is written, as decided by TComponentHelper.
		/// </summary>
		public bool stored_Name()
		{
			bool Result = default(bool);
			Result = TComponentHelper.stored_Name(this);
			return Result;
		}

		[return: Variant]
		protected internal object GetTag()
		{
			object Result = default(object);
			Result = TComponentHelper.GetTag(this);
			return Result;
		}

		///<summary> A variant field for use by programmers exclusively</summary>
		[Variant]
		[Browsable(true)]
		public object Tag { [return: Variant] get { { object Result = default(object); Result = GetTag(); return Result; } } [param: Variant] set { SetTag(value); } }

		protected internal void SetTag([Variant] object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([In] [TComponentName] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		/// <summary>
		/// Streaming hook for extra properties; like ReadState and WriteState further down, it
		/// forwards to TComponentHelper.
		/// </summary>
		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}

		void IPersistentObject.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void IComponentDesigner.GetChildren(TGetChildProc Proc, Component Root)
		{
			GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner()
		{
			Component Result = default(Component);
			Result = TComponentHelper.GetChildOwner(this);
			return Result;
		}

		Component IComponentDesigner.GetChildOwner()
		{
			Component Result = default(Component);
			Result = GetChildOwner();
			return Result;
		}

		protected internal virtual Component GetChildParent()
		{
			Component Result = default(Component);
			Result = TComponentHelper.GetChildParent(this);
			return Result;
		}

		Component IComponentDesigner.GetChildParent()
		{
			Component Result = default(Component);
			Result = GetChildParent();
			return Result;
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			MarshalByRefObject Result = default(MarshalByRefObject);
			Result = TComponentHelper.GetOwner(this);
			return Result;
		}

		MarshalByRefObject IPersistentObject.GetOwner()
		{
			MarshalByRefObject Result = default(MarshalByRefObject);
			Result = GetOwner();
			return Result;
		}

		protected internal TComponentSite GetSiteObject()
		{
			TComponentSite Result = default(TComponentSite);
			Result = TComponentHelper.GetSiteObject(this);
			return Result;
		}

		protected internal void HandleDisposed(Object Sender, EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}

		void IComponentDesigner.Loaded()
		{
			Loaded();
		}

		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
		}

		void IComponentDesigner.Notification(Component AComponent, TOperation Operation)
		{
			Notification(AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		void IComponentDesigner.PaletteCreated()
		{
			PaletteCreated();
		}

		protected internal virtual void ReadState(TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		void IComponentDesigner.ReadState(TReader Reader)
		{
			ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}

		/// <summary>
		/// SetChildren defaults to true for callers that pass only Value.
		/// </summary>
		protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
		{
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value)
		{
			TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(bool Value)
		{
			TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(Component Child, int Order)
		{
			TComponentHelper.SetChildOrder(this, Child, Order);
		}

		void IComponentDesigner.SetChildOrder(Component Child, int Order)
		{
			SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		void IComponentDesigner.Updating()
		{
			Updating();
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		void IComponentDesigner.Updated()
		{
			Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void IComponentDesigner.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void IComponentDesigner.ValidateContainer(Component AComponent)
		{
			ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void IComponentDesigner.ValidateInsert(Component AComponent)
		{
			ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		void IComponentDesigner.WriteState(TWriter Writer)
		{
			WriteState(Writer);
		}

		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(TBasicAction Action)
		{
			bool Result = default(bool);
			Result = TComponentHelper.ExecuteAction(this, Action);
			return Result;
		}

		public Component FindComponent([In] string AName)
		{
			Component Result = default(Component);
			Result = TComponentHelper.FindComponent(this, AName);
			return Result;
		}

		public void FreeNotification(Component AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(Component AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public TComponentEnumerator GetEnumerator()
		{
			TComponentEnumerator Result = default(TComponentEnumerator);
			Result = TComponentHelper.GetEnumerator(this);
			return Result;
		}

		public virtual Component GetParentComponent()
		{
			Component Result = default(Component);
			Result = TComponentHelper.GetParentComponent(this);
			return Result;
		}

		public virtual string GetNamePath()
		{
			string Result = default(string);
			Result = TComponentHelper.GetNamePath(this);
			return Result;
		}

		public virtual bool HasParent()
		{
			bool Result = default(bool);
			Result = TComponentHelper.HasParent(this);
			return Result;
		}

		public void InsertComponent(Component AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(Component AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(Component Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(TBasicAction Action)
		{
			bool Result = default(bool);
			Result = TComponentHelper.UpdateAction(this, Action);
			return Result;
		}

		public bool IsImplementorOf([In][IInterface] object I)
		{
			bool Result = default(bool);
			Result = TComponentHelper.IsImplementorOf(this, I);
			return Result;
		}

		public bool ReferenceInterface([In][IInterface] object I, TOperation Operation)
		{
			bool Result = default(bool);
			Result = TComponentHelper.ReferenceInterface(this, I, Operation);
			return Result;
		}

		public static void ChangeComponentName(Component Instance, [In] string NewName)
		{
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(Component Instance, Component Parent)
		{
			TComponentHelper.SetComponentParent(Instance, Parent);
		}

		/// <summary>
		/// Persistent copying delegates to TPersistentHelper, and AssignTo is the protected hook
		/// behind the interface member.
		/// </summary>
		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		void IPersistentObject.AssignTo(MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}

		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			IDesignerNotify Result = default(IDesignerNotify);
			Result = TPersistentHelper.GetRootDesigner(this);
			return Result;
		}

		/// <summary>
		/// Free and the class-information members below delegate to TObjectHelper; the static ones
		/// take the TTimerClass reference as Self instead of an instance.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			ClassReference Result = default(ClassReference);
			// special dynamic method
			Result = TObjectHelper.ClassType(this);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static string ClassName(TTimerClass Self)
		{
			string Result = default(string);
			// static class method
			Result = TObjectHelper.ClassName(Self);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs(TTimerClass Self, [In] string Name)
		{
			bool Result = default(bool);
			// static class method
			Result = TObjectHelper.ClassNameIs(Self, Name);
			return Result;
		}

		[TMethodAttribute(4u)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(TTimerClass Self)
		{
			ClassReference Result = default(ClassReference);
			// static class method
			Result = TObjectHelper.ClassParent(Self);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo(TTimerClass Self)
		{
			Type Result = default(Type);
			// static class method
			Result = TObjectHelper.ClassInfo(Self);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom(TTimerClass Self, ClassReference AClass)
		{
			bool Result = default(bool);
			// static class method
			Result = TObjectHelper.InheritsFrom(Self, AClass);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static MemberInfo MethodAddress(TTimerClass Self, [In] string AName)
		{
			MemberInfo Result = default(MemberInfo);
			// static class method
			Result = TObjectHelper.MethodAddress(Self, AName);
			return Result;
		}

		[TMethodAttribute(4u)]
		public static string MethodName(TTimerClass Self, MemberInfo ACode)
		{
			string Result = default(string);
			// static class method
			Result = TObjectHelper.MethodName(Self, ACode);
			return Result;
		}

		public object FieldAddress([In] string AName)
		{
			object Result = default(object);
			Result = TObjectHelper.FieldAddress(this, AName);
			return Result;
		}

		/// <summary>
		/// Dispatches a message object through TObjectHelper; WndProc handles timer messages
		/// directly and does not go through this.
		/// </summary>
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Runs the ExtCtrls unit initialization before TTimer is first used.
		/// </summary>
		static TTimer()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ExtCtrls).TypeHandle);
		}

	}
}
