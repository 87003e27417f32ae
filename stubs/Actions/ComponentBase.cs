// Stand-in for the instance part of the missing Delphi TComponent, as the VCL.NET compiler folds
// it into each class whose Delphi ancestor is TComponent (see the first-commit TTimer): the
// stand-in's non-visual components (actions, action lists, colour maps, dialogs, image lists)
// derive from it. Owner, name, tag and owned components are kept by
// Elrevia.Delphi.TComponentHelper (stubs/Delphi/Core.cs).
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public abstract partial class TActionsComponent : Component, IDisposable, IComponentHelperMembers, IPersistentHelperMembers
    {
        /// <summary>Set once Dispose has run, so that a second Dispose does nothing.</summary>
        protected internal bool Disposed_;

        protected TActionsComponent(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
        }

        /// <summary>Delphi's destructor: owned components go first, others that asked are told,
        /// the owner lets go.</summary>
        public virtual new void Dispose()
        {
            if (Disposed_) return;
            Disposed_ = true;
            TComponentHelper.HandleDisposed(this, this, EventArgs.Empty);
            base.Dispose();
        }

        void IDisposable.Dispose() { Dispose(); }

        /// <summary>A Dispose reached through Component (an owner freeing what it owns) runs the
        /// component's own Dispose first.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !Disposed_) { Dispose(); return; }
            base.Dispose(disposing);
        }

        public void Free() { Dispose(); }

        public string Name
        {
            get { return TComponentHelper.get_Name(this); }
            set { TComponentHelper.set_Name(this, value); }
        }
        public Component Owner { get { return TComponentHelper.get_Owner(this); } }
        public int Tag
        {
            get { return TComponentHelper.get_Tag(this); }
            set { TComponentHelper.set_Tag(this, value); }
        }

        public void FreeNotification(Component AComponent) { TComponentHelper.FreeNotification(this, AComponent); }
        public void RemoveFreeNotification(Component AComponent) { TComponentHelper.RemoveFreeNotification(this, AComponent); }
        public void SetSubComponent(bool IsSubComponent) { TComponentHelper.SetSubComponent(this, IsSubComponent); }

        protected internal virtual void Notification(Component AComponent, TOperation Operation) { }
        protected internal virtual void Loaded() { TComponentHelper.Loaded(this); }
        protected internal virtual void DefineProperties(TFiler Filer) { }
        protected internal virtual void AssignTo(MarshalByRefObject Dest) { TPersistentHelper.AssignTo(this, Dest); }
        protected internal virtual MarshalByRefObject GetOwner() { return Owner; }
        public virtual void Assign(MarshalByRefObject Source) { TPersistentHelper.Assign(this, Source); }
        public virtual Component GetParentComponent() { return null; }
        public virtual bool HasParent() { return false; }
        public virtual void SetParentComponent(Component Value) { }

        void IComponentHelperMembers.GetChildren(TGetChildProc Proc, Component Root) { }
        Component IComponentHelperMembers.GetChildOwner() { return null; }
        Component IComponentHelperMembers.GetChildParent() { return this; }
        void IComponentHelperMembers.Loaded() { Loaded(); }
        void IComponentHelperMembers.Notification(Component AComponent, TOperation Operation) { Notification(AComponent, Operation); }
        void IComponentHelperMembers.PaletteCreated() { }
        void IComponentHelperMembers.ReadState(TReader Reader) { }
        void IComponentHelperMembers.SetChildOrder(Component Child, int Order) { }
        void IComponentHelperMembers.Updating() { }
        void IComponentHelperMembers.Updated() { }
        void IComponentHelperMembers.ValidateRename(Component AComponent, string CurName, string NewName) { TComponentHelper.ValidateRename(this, AComponent, CurName, NewName); }
        void IComponentHelperMembers.ValidateContainer(Component AComponent) { }
        void IComponentHelperMembers.ValidateInsert(Component AComponent) { }
        void IComponentHelperMembers.WriteState(TWriter Writer) { }
        void IPersistentHelperMembers.AssignTo(MarshalByRefObject Dest) { AssignTo(Dest); }
        void IPersistentHelperMembers.DefineProperties(TFiler Filer) { DefineProperties(Filer); }
        MarshalByRefObject IPersistentHelperMembers.GetOwner() { return GetOwner(); }
    }
}
