// Stand-in for the missing Delphi-for-.NET runtime core (Elrevia.Delphi): the boolean and method
// records, the metaclass root, the TObject/TPersistent/TComponent class helpers and the marker
// attributes that the first-commit code carries. Written from the code's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Elrevia.Vcl;

namespace Elrevia.Delphi
{
    /// <summary>A 32-bit Windows BOOL: zero is false, any other value true.</summary>
    [Serializable]
    public partial struct LongBool
    {
        public int Value;
        public LongBool(int value) { Value = value; }
        public static implicit operator bool(LongBool b) { return b.Value != 0; }
        public static implicit operator LongBool(bool b) { return new LongBool(b ? -1 : 0); }
        public static explicit operator LongBool(int i) { return new LongBool(i); }
        public static explicit operator int(LongBool b) { return b.Value; }
        public static bool operator ==(LongBool a, int b) { return a.Value == b; }
        public static bool operator !=(LongBool a, int b) { return a.Value != b; }
        public override bool Equals(object o) { return o is LongBool && ((LongBool)o).Value == Value; }
        public override int GetHashCode() { return Value; }
        public static bool operator true(LongBool b) { return b.Value != 0; }
        public static bool operator false(LongBool b) { return b.Value == 0; }
    }

    /// <summary>A method pointer: the code and the object it is bound to.</summary>
    public partial struct TMethod
    {
        public object Code;
        public object Data;
    }

    /// <summary>Root of every metaclass: the type it creates and its parent metaclass.</summary>
    public partial class ClassReference
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;
        protected internal ClassReference FClassParent;

        public Type InstanceType { get { return Type.GetTypeFromHandle(FInstanceTypeHandle); } }
    }

    /// <summary>The class-helper members of Delphi's TObject, for any .NET object.</summary>
    public static partial class TObjectHelper
    {
        static readonly Dictionary<Type, ClassReference> Metas = new Dictionary<Type, ClassReference>();

        /// <summary>Finds the metaclass whose instance type is T: the nested ClassReference
        /// subclass that the type declares, or failing that one of its parent's kind.</summary>
        public static ClassReference MetaOf(Type t)
        {
            lock (Metas)
            {
                ClassReference m;
                if (Metas.TryGetValue(t, out m)) return m;
                foreach (Type n in t.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!typeof(ClassReference).IsAssignableFrom(n) || n.IsAbstract || n.ContainsGenericParameters) continue;
                    foreach (FieldInfo f in n.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!n.IsAssignableFrom(f.FieldType)) continue;
                        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(n.TypeHandle);
                        ClassReference c = f.GetValue(null) as ClassReference;
                        if (c != null && c.InstanceType == t) { Metas[t] = c; return c; }
                    }
                }
                // A class that declares no metaclass of its own has one of its parent's kind, as
                // every Delphi metaclass is a kind of its parent's.
                ClassReference parent = t.BaseType != null && t.BaseType != typeof(object) ? MetaOf(t.BaseType) : null;
                m = parent != null && parent.GetType().GetConstructor(Type.EmptyTypes) != null
                    ? (ClassReference)Activator.CreateInstance(parent.GetType()) : new ClassReference();
                m.FInstanceTypeHandle = t.TypeHandle;
                m.FClassParent = parent;
                Metas[t] = m;
                return m;
            }
        }

        public static ClassReference ClassType(object Self) { return MetaOf(Self.GetType()); }
        public static string ClassName(object Self)
        {
            ClassReference c = Self as ClassReference;
            return c != null ? c.InstanceType.Name : Self.GetType().Name;
        }
        public static bool ClassNameIs(object Self, string Name) { return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase); }
        public static ClassReference ClassParent(ClassReference Self) { return Self.FClassParent; }
        public static Type ClassInfo(ClassReference Self) { return Self.InstanceType; }
        public static bool InheritsFrom(ClassReference Self, ClassReference AClass)
        {
            return AClass != null && AClass.InstanceType.IsAssignableFrom(Self.InstanceType);
        }
        public static MemberInfo MethodAddress(ClassReference Self, string AName)
        {
            return Self.InstanceType.GetMethod(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }
        public static string MethodName(ClassReference Self, MemberInfo ACode) { return ACode == null ? "" : ACode.Name; }
        public static object FieldAddress(object Self, string AName)
        {
            FieldInfo f = Self.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            return f == null ? null : f.GetValue(Self);
        }

        /// <summary>Delphi's Free: disposes the object when it can be disposed.</summary>
        public static void Free(object Self)
        {
            IDisposable d = Self as IDisposable;
            if (d != null) d.Dispose();
        }

        /// <summary>Calls the instance method whose MessageMethod id is the message record's Msg,
        /// or DefaultHandler when none matches.</summary>
        public static void Dispatch(object Self, ref object Message)
        {
            FieldInfo f = Message.GetType().GetField("Msg");
            PropertyInfo p = f == null ? Message.GetType().GetProperty("Msg") : null;
            int id = Convert.ToInt32(f != null ? f.GetValue(Message) : p.GetValue(Message, null));
            if (!MessageDispatch.Dispatch(Self, id, ref Message))
            {
                MethodInfo dh = Self.GetType().GetMethod("DefaultHandler", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (dh != null)
                {
                    object[] args = { Message };
                    dh.Invoke(Self, args);
                    Message = args[0];
                }
            }
        }
    }

    public static partial class TObjectHelper
    {
        public static void Dispatch(object Self, ref TMessage Message)
        {
            object boxed = Message;
            Dispatch(Self, ref boxed);
            Message = (TMessage)boxed;
        }
    }

    /// <summary>Finds message handlers by their MessageMethod id.</summary>
    public static class MessageDispatch
    {
        static readonly Dictionary<Type, Dictionary<int, MethodInfo>> Tables = new Dictionary<Type, Dictionary<int, MethodInfo>>();

        public static MethodInfo Find(Type t, int id)
        {
            Dictionary<int, MethodInfo> table;
            lock (Tables)
            {
                if (!Tables.TryGetValue(t, out table))
                {
                    table = new Dictionary<int, MethodInfo>();
                    for (Type k = t; k != null; k = k.BaseType)
                        foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            foreach (MessageMethodAttribute a in m.GetCustomAttributes(typeof(MessageMethodAttribute), false))
                                if (!table.ContainsKey(a.ID)) table[a.ID] = m.GetBaseDefinition() == m ? m : m;
                    Tables[t] = table;
                }
            }
            MethodInfo r;
            return table.TryGetValue(id, out r) ? r : null;
        }

        /// <summary>Hands a message record (any message struct, boxed) to the handler with that
        /// id; the record is converted to the handler's parameter type by its layout.</summary>
        public static bool Dispatch(object target, int id, ref object message)
        {
            MethodInfo m = Find(target.GetType(), id);
            if (m == null) return false;
            Type pt = m.GetParameters()[0].ParameterType;
            if (pt.IsByRef) pt = pt.GetElementType();
            object arg = pt.IsInstanceOfType(message) ? message : MessageRecords.Convert(message, pt);
            object[] args = { arg };
            // The handler's exception goes on as itself, not wrapped by the reflection call.
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            message = args[0].GetType() == message.GetType() ? args[0] : MessageRecords.Convert(args[0], message.GetType());
            return true;
        }
    }

    /// <summary>The class-helper members of Delphi's TPersistent, for MarshalByRefObject.</summary>
    public static partial class TPersistentHelper
    {
        public static void Create(object Self) { }
        /// <summary>
        /// Delphi's TPersistent.Assign hands a non-nil Source to its AssignTo, and when nothing
        /// handles the copy it raises EConvertError with a "Cannot assign" message. This stub
        /// throws InvalidCastException instead, and a Source that does not implement
        /// IPersistentHelperMembers (nil included) goes straight to that exception.
        /// </summary>
        public static void Assign(object Self, object Source)
        {
            IPersistentHelperMembers src = Source as IPersistentHelperMembers;
            if (src != null) { src.AssignTo(Self as MarshalByRefObject); return; }
            throw new InvalidCastException(string.Format("{0} cannot be assigned to {1}",
                Source == null ? "nil" : Source.GetType().Name, Self.GetType().Name));
        }
        /// <summary>
        /// Delphi's TPersistent.AssignTo raises EConvertError; this stub throws
        /// InvalidCastException with its own message.
        /// </summary>
        public static void AssignTo(object Self, object Dest)
        {
            throw new InvalidCastException(string.Format("{0} cannot be assigned to {1}",
                Self.GetType().Name, Dest == null ? "nil" : Dest.GetType().Name));
        }
        public static void DefineProperties(object Self, TFiler Filer) { }
        public static MarshalByRefObject GetOwner(object Self) { return null; }
        public static string GetNamePath(object Self) { return Self.GetType().Name; }
        public static IDesignerNotify GetRootDesigner(object Self) { return null; }
    }

    public partial interface IPersistentHelperMembers
    {
        void AssignTo(MarshalByRefObject Dest);
        void DefineProperties(TFiler Filer);
        MarshalByRefObject GetOwner();
    }

    /// <summary>The component helper members under the name some framework pieces use, with SetName.</summary>
    public partial interface IComponentDesigner
    {
        void SetName(string NewName);
        void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner();
        Component GetChildParent();
        void Loaded();
        void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated();
        void ReadState(TReader Reader);
        void SetChildOrder(Component Child, int Order);
        void Updating();
        void Updated();
        void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent);
        void ValidateInsert(Component AComponent);
        void WriteState(TWriter Writer);
    }

    /// <summary>The persistent helper members under the names other framework pieces use.</summary>
    public partial interface IPersistentObject
    {
        void AssignTo(MarshalByRefObject Dest);
        void DefineProperties(TFiler Filer);
        MarshalByRefObject GetOwner();
    }

    public partial interface IPersistentInternal
    {
        void AssignTo(MarshalByRefObject Dest);
        void DefineProperties(TFiler Filer);
        MarshalByRefObject GetOwner();
    }

    /// <summary>An object seen through its class helper (the System unit's HelperCast): the helper
    /// interfaces' members reach the object's own members, or the helper's when it has none.</summary>
    public sealed partial class HelperProxy : IComponentDesigner, IPersistentObject, IPersistentHelperMembers
    {
        public readonly object Target;
        HelperProxy(object target) { Target = target; }
        public static object Wrap(object obj) { return obj == null || obj is HelperProxy ? obj : new HelperProxy(obj); }
        public static object Unwrap(object obj) { HelperProxy p = obj as HelperProxy; return p != null ? p.Target : obj; }

        /// <summary>Calls the target's own one-argument method Name, if it has one for Arg.</summary>
        internal bool CallOwn(string Name, object Arg)
        {
            foreach (MethodInfo m in Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == Name && ps.Length == 1 && (Arg == null || ps[0].ParameterType.IsInstanceOfType(Arg)))
                { m.Invoke(Target, new[] { Arg }); return true; }
            }
            return false;
        }

        Component C { get { return (Component)Target; } }
        public void SetName(string NewName) { if (!CallOwn("SetName", NewName)) TComponentHelper.SetName(C, NewName); }
        public void GetChildren(TGetChildProc Proc, Component Root) { TComponentHelper.GetChildren(C, Proc, Root); }
        public Component GetChildOwner() { return TComponentHelper.GetChildOwner(C); }
        public Component GetChildParent() { return TComponentHelper.GetChildParent(C); }
        public void Loaded() { TComponentHelper.Loaded(C); }
        public void Notification(Component AComponent, TOperation Operation) { TComponentHelper.Notification(C, AComponent, Operation); }
        public void PaletteCreated() { }
        public void ReadState(TReader Reader) { TComponentHelper.ReadState(C, Reader); }
        public void SetChildOrder(Component Child, int Order) { }
        public void Updating() { }
        public void Updated() { }
        public void ValidateRename(Component AComponent, string CurName, string NewName) { TComponentHelper.ValidateRename(C, AComponent, CurName, NewName); }
        public void ValidateContainer(Component AComponent) { }
        public void ValidateInsert(Component AComponent) { }
        public void WriteState(TWriter Writer) { }
        public void AssignTo(MarshalByRefObject Dest) { if (!CallOwn("AssignTo", Dest)) TPersistentHelper.AssignTo(Target, Dest); }
        public void DefineProperties(TFiler Filer) { CallOwn("DefineProperties", Filer); }
        public MarshalByRefObject GetOwner() { return null; }

        /// <summary>TPersistent.Assign: the target's own Assign, else the source's AssignTo.</summary>
        public void Assign(object Source)
        {
            Source = Unwrap(Source);
            if (!CallOwn("Assign", Source)) TPersistentHelper.Assign(Target, Source);
        }
    }

    public static partial class PersistentHelperMembersExtensions
    {
        /// <summary>TPersistent.Assign called through a helper interface.</summary>
        public static void Assign(this IPersistentHelperMembers Self, object Source) { ((HelperProxy)HelperProxy.Wrap(Self)).Assign(Source); }
        public static void Assign(this IPersistentObject Self, object Source) { ((HelperProxy)HelperProxy.Wrap(Self)).Assign(Source); }
        /// <summary>The Name property's setter called through the helper interface.</summary>
        public static void set_Name(this IComponentDesigner Self, string Value) { Self.SetName(Value); }
    }

    public partial interface IDesignerNotify
    {
        void Modified();
        void Notification(object AnObject, TOperation Operation);
    }

    public partial interface IComponentHelperMembers
    {
        void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner();
        Component GetChildParent();
        void Loaded();
        void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated();
        void ReadState(TReader Reader);
        void SetChildOrder(Component Child, int Order);
        void Updating();
        void Updated();
        void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent);
        void ValidateInsert(Component AComponent);
        void WriteState(TWriter Writer);
    }

    /// <summary>The class-helper members of Delphi's TComponent, for System.ComponentModel.Component.
    /// Owner, owned components, name and tag are kept in a side table.</summary>
    public static partial class TComponentHelper
    {
        public sealed class State
        {
            public Component Owner;
            public readonly List<Component> Components = new List<Component>();
            public readonly List<Component> FreeNotifies = new List<Component>();
            public string Name = "";
            public int Tag;
            public bool Destroying, Loading, Designing;
            public TComponentStyle Style;
        }

        static readonly global::System.Runtime.CompilerServices.ConditionalWeakTable<Component, State> States =
            new global::System.Runtime.CompilerServices.ConditionalWeakTable<Component, State>();

        public static State StateOf(Component c) { return States.GetOrCreateValue(c); }

        /// <summary>The TComponent constructor: inserts the component into its owner.</summary>
        public static void Create(Component Self, Component AOwner)
        {
            if (AOwner != null) InsertComponent(AOwner, Self);
        }

        public static Component GetOwner(Component Self) { return StateOf(Self).Owner; }
        /// <summary>
        /// Only csLoading, csDestroying and csDesigning can appear here. Delphi's ComponentState
        /// can also hold csReading, csWriting, csAncestor, csFreeNotification and other flags,
        /// which this stub never reports.
        /// </summary>
        public static TComponentState get_ComponentState(Component Self)
        {
            State s = StateOf(Self);
            return (s.Loading ? TComponentState.csLoading : 0) | (s.Destroying ? TComponentState.csDestroying : 0)
                | (s.Designing ? TComponentState.csDesigning : 0);
        }
        public static TComponentStyle get_FComponentStyle(Component Self) { return StateOf(Self).Style; }
        public static void set_FComponentStyle(Component Self, TComponentStyle Value) { StateOf(Self).Style = Value; }
        public static Component get_Owner(Component Self) { return StateOf(Self).Owner; }
        public static string GetName(Component Self) { return StateOf(Self).Name; }
        public static string get_Name(Component Self) { return StateOf(Self).Name; }
        public static bool stored_Name(Component Self) { return true; }
        /// <summary>
        /// In Delphi, SetName rejects a non-empty name that is not a valid identifier, and has the
        /// owner (or the component itself) run ValidateRename before the name changes. This stub
        /// stores the name at once, with no checks, turning null into an empty string.
        /// </summary>
        public static void SetName(Component Self, string NewName) { ChangeName(Self, NewName); }
        public static void set_Name(Component Self, string NewName) { ChangeName(Self, NewName); }
        public static void ChangeName(Component Self, string NewName) { StateOf(Self).Name = NewName ?? ""; }
        public static void ChangeComponentName(Component Instance, string NewName) { ChangeName(Instance, NewName); }
        public static int GetTag(Component Self) { return StateOf(Self).Tag; }
        public static void SetTag(Component Self, int Value) { StateOf(Self).Tag = Value; }
        public static void SetTag(Component Self, object Value) { StateOf(Self).Tag = Convert.ToInt32(Value); }
        public static int get_Tag(Component Self) { return StateOf(Self).Tag; }
        public static void set_Tag(Component Self, int Value) { StateOf(Self).Tag = Value; }
        public static int get_ComponentCount(Component Self) { return StateOf(Self).Components.Count; }
        public static Component get_Components(Component Self, int Index) { return StateOf(Self).Components[Index]; }

        /// <summary>
        /// Delphi's InsertComponent first calls ValidateContainer and ValidateRename, raising
        /// EComponentError for a duplicate name, and marks the new child as designing when the
        /// owner is. This stub does none of that. It only moves the child from any previous owner,
        /// appends it, and notifies.
        /// </summary>
        public static void InsertComponent(Component Self, Component AComponent)
        {
            State child = StateOf(AComponent);
            if (child.Owner != null) RemoveComponent(child.Owner, AComponent);
            StateOf(Self).Components.Add(AComponent);
            child.Owner = Self;
            Notification(Self, AComponent, TOperation.opInsert);
        }

        public static void RemoveComponent(Component Self, Component AComponent)
        {
            Notification(Self, AComponent, TOperation.opRemove);
            StateOf(Self).Components.Remove(AComponent);
            StateOf(AComponent).Owner = null;
        }

        public static Component FindComponent(Component Self, string AName)
        {
            if (string.IsNullOrEmpty(AName)) return null;
            foreach (Component c in StateOf(Self).Components)
                if (string.Equals(StateOf(c).Name, AName, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        /// <summary>Tells a component (through its own Notification when it has one) that
        /// another is inserted or removed.</summary>
        public static void Notification(Component Self, Component AComponent, TOperation Operation)
        {
            if (Operation == TOperation.opRemove && AComponent != null)
                RemoveFreeNotification(Self, AComponent);
            foreach (Component c in StateOf(Self).Components.ToArray())
            {
                if (c == AComponent) continue;
                if (Operation == TOperation.opRemove) NotifyOf(c, AComponent, Operation);
            }
        }

        /// <summary>Calls a component's own Notification, under either helper interface.</summary>
        static void NotifyOf(Component c, Component AComponent, TOperation Operation)
        {
            IComponentHelperMembers m = c as IComponentHelperMembers;
            if (m != null) { m.Notification(AComponent, Operation); return; }
            IComponentDesigner d = c as IComponentDesigner;
            if (d != null) d.Notification(AComponent, Operation);
        }

        public static void FreeNotification(Component Self, Component AComponent)
        {
            if (AComponent == null || AComponent == Self) return;
            if (!StateOf(Self).FreeNotifies.Contains(AComponent)) StateOf(Self).FreeNotifies.Add(AComponent);
            if (!StateOf(AComponent).FreeNotifies.Contains(Self)) StateOf(AComponent).FreeNotifies.Add(Self);
        }

        public static void RemoveFreeNotification(Component Self, Component AComponent)
        {
            StateOf(Self).FreeNotifies.Remove(AComponent);
            if (AComponent != null) StateOf(AComponent).FreeNotifies.Remove(Self);
        }

        /// <summary>
        /// Delphi's Destroying also calls Destroying on each owned component, so the whole tree
        /// reports csDestroying. This stub sets the flag on Self only.
        /// </summary>
        public static void Destroying(Component Self) { StateOf(Self).Destroying = true; }

        /// <summary>Frees the owned components, last first, and leaves the owner.</summary>
        public static void DestroyComponents(Component Self)
        {
            State s = StateOf(Self);
            while (s.Components.Count > 0)
            {
                Component c = s.Components[s.Components.Count - 1];
                RemoveComponent(Self, c);
                ((IDisposable)c).Dispose();
            }
        }

        /// <summary>The TComponent destructor's part: owned components go, others that asked to be
        /// told hear of it, and the owner lets it go.</summary>
        public static void HandleDisposed(Component Self, object Sender, EventArgs Args)
        {
            State s = StateOf(Self);
            Destroying(Self);
            foreach (Component c in s.FreeNotifies.ToArray())
            {
                NotifyOf(c, Self, TOperation.opRemove);
                StateOf(c).FreeNotifies.Remove(Self);
            }
            s.FreeNotifies.Clear();
            DestroyComponents(Self);
            if (s.Owner != null) RemoveComponent(s.Owner, Self);
        }

        public static IEnumerator<Component> GetEnumerator(Component Self) { return StateOf(Self).Components.GetEnumerator(); }
        public static void DefineProperties(Component Self, TFiler Filer) { }
        public static void GetChildren(Component Self, TGetChildProc Proc, Component Root) { }
        public static Component GetChildOwner(Component Self) { return null; }
        public static Component GetChildParent(Component Self) { return Self; }
        public static Component GetParentComponent(Component Self) { return null; }
        public static bool HasParent(Component Self) { return false; }
        public static TComponentSite GetSiteObject(Component Self) { return Self.Site as TComponentSite; }
        public static string GetNamePath(Component Self) { return StateOf(Self).Name; }
        public static void Loaded(Component Self) { StateOf(Self).Loading = false; }
        public static void PaletteCreated(Component Self) { }
        public static void ReadState(Component Self, TReader Reader) { }
        public static void WriteState(Component Self, TWriter Writer) { }
        public static void SetAncestor(Component Self, bool Value) { }
        public static void SetChildOrder(Component Self, Component Child, int Order) { }
        public static void SetDesigning(Component Self, bool Value, bool SetChildren) { StateOf(Self).Designing = Value; }
        public static void SetDesignInstance(Component Self, bool Value) { }
        public static void SetInline(Component Self, bool Value) { }
        public static void SetParentComponent(Component Self, Component Value) { }
        public static void SetComponentParent(Component Instance, Component Parent) { }
        public static void SetSubComponent(Component Self, bool IsSubComponent) { }
        public static void Updating(Component Self) { }
        public static void Updated(Component Self) { }
        public static void UpdateRegistry(object Self, bool Register, string ClassID, string ProgID) { }
        public static bool UpdateAction(Component Self, TBasicAction Action) { return false; }
        public static bool ExecuteAction(Component Self, TBasicAction Action) { return false; }
        public static bool IsImplementorOf(Component Self, object I) { return I != null && I == (object)Self; }
        public static bool ReferenceInterface(Component Self, object I, TOperation Operation) { return I != null; }
        public static void ValidateContainer(Component Self, Component AComponent) { }
        public static void ValidateInsert(Component Self, Component AComponent) { }
        /// <summary>
        /// Delphi raises EComponentError here, and only when AComponent's owner is Self. In design
        /// mode it also passes the check on to its own owner. This stub throws
        /// InvalidOperationException for any non-null AComponent whose new name is already taken
        /// among Self's components, whoever owns it.
        /// </summary>
        public static void ValidateRename(Component Self, Component AComponent, string CurName, string NewName)
        {
            if (AComponent != null && !string.Equals(CurName, NewName, StringComparison.OrdinalIgnoreCase)
                && FindComponent(Self, NewName) != null)
                throw new InvalidOperationException(string.Format("A component named {0} already exists", NewName));
        }
    }

    // ---- Marker attributes carried by the first-commit code; they hold what they are given. ----
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TUnitNameAttribute : Attribute { public string Name; public TUnitNameAttribute(string name) { Name = name; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TAliasTypeAttribute : Attribute { public Type Type; public TAliasTypeAttribute() { } public TAliasTypeAttribute(Type t) { Type = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TMethodAttribute : Attribute { public uint Kind; public TMethodAttribute() { } public TMethodAttribute(uint kind) { Kind = kind; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public partial class MessageMethodAttribute : Attribute { public int ID; public MessageMethodAttribute(int id) { ID = id; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TResourceKeyStringAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TSetElementTypeAttribute : Attribute { public Type Type; public TSetElementTypeAttribute(Type t) { Type = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TSubrangeAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TInt32SubrangeAttribute : Attribute { public TInt32SubrangeAttribute(int min, int max, Type t) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TUInt32SubrangeAttribute : Attribute { public TUInt32SubrangeAttribute(uint min, uint max, Type t) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TIdentifierAttribute : Attribute { public string Name; public TIdentifierAttribute(string name) { Name = name; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class ExtendedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TComponentNameAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TCaptionAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class IInterfaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TImeNameAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TImageIndexAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TOFNotifyExAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TClassRefAttribute : Attribute { public TClassRefAttribute(Type t) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class TAliasAttribute : Attribute { public TAliasAttribute() { } public TAliasAttribute(Type t) { } }
}

namespace Elrevia.Vcl
{
    /// <summary>The element types of the TComponentState and TComponentStyle sets.</summary>
    public enum ComponentState : byte { csLoading, csReading, csWriting, csDestroying, csDesigning, csAncestor, csUpdating, csFixups, csFreeNotification, csInline, csDesignInstance, csNotificationSent }
    public enum ComponentStyle : byte { csInheritable, csCheckPropAvail, csSubComponent, csTransient }

    // Handle-kind markers on uint parameters and results, and the Variant marker.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class VariantAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HDCAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HWNDAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HRGNAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HGDIOBJAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HBITMAPAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HPENAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HFONTAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HBRUSHAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HICONAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HPALETTEAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HMONITORAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public partial class HRESULTAttribute : Attribute { }
}
