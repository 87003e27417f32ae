// Stand-in for the missing VCL.NET ActnList unit (with TBasicAction of Classes): actions, action
// links and action lists. An action keeps the links of its clients and pushes every property
// change to them; a client executes the action through its link; an action list hears an action
// before its own OnExecute does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public delegate void TActionEvent(TBasicAction Action, ref bool Handled);

    [TUnitName("Elrevia.Vcl.Classes")]
    public partial class TBasicAction : TActionsComponent
    {
        internal readonly List<TActionLink> FClients = new List<TActionLink>();
        internal TNotifyEvent FOnChange;
        internal TNotifyEvent FOnExecute;
        internal TNotifyEvent FOnUpdate;
        internal Component FActionComponent;

        public TBasicAction(Component AOwner) : base(AOwner) { }

        public override void Dispose()
        {
            if (Disposed_) return;
            // The clients let go of the action before it goes.
            foreach (TActionLink link in FClients.ToArray()) link.Action = null;
            base.Dispose();
        }

        /// <summary>The control or menu item that executed the action last.</summary>
        public Component ActionComponent { get { return FActionComponent; } set { FActionComponent = value; } }

        protected internal virtual void Change()
        {
            if (FOnChange != null) FOnChange(this);
        }

        internal void RegisterChanges(TActionLink Value) { FClients.Add(Value); }
        internal void UnRegisterChanges(TActionLink Value) { FClients.Remove(Value); }

        public virtual bool HandlesTarget(object Target) { return false; }
        public virtual void ExecuteTarget(object Target) { }
        public virtual void UpdateTarget(object Target) { }

        /// <summary>Runs OnExecute; false when there is none.</summary>
        public virtual bool Execute()
        {
            if (FOnExecute == null) return false;
            FOnExecute(this);
            return true;
        }

        /// <summary>Runs OnUpdate; false when there is none.</summary>
        public virtual bool Update()
        {
            if (FOnUpdate == null) return false;
            FOnUpdate(this);
            return true;
        }

        protected internal virtual void SetOnExecute(TNotifyEvent Value)
        {
            if (Value == FOnExecute) return;
            foreach (TActionLink link in FClients.ToArray()) link.SetOnExecute(Value);
            FOnExecute = Value;
            Change();
        }

        public TNotifyEvent get_OnExecute() { return FOnExecute; }
        public void set_OnExecute(TNotifyEvent Value) { SetOnExecute(Value); }
        public event TNotifyEvent OnExecute { add { SetOnExecute(value); } remove { if (FOnExecute == value) SetOnExecute(null); } }
        public event TNotifyEvent OnUpdate { add { FOnUpdate = value; } remove { if (FOnUpdate == value) FOnUpdate = null; } }
    }

    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TContainedAction : TBasicAction
    {
        internal TCustomActionList FActionList;
        internal string FCategory = "";

        public TContainedAction(Component AOwner) : base(AOwner) { }

        public override void Dispose()
        {
            if (Disposed_) return;
            if (FActionList != null) FActionList.RemoveAction(this);
            base.Dispose();
        }

        /// <summary>The list hears the action first, then its own OnExecute, then the target
        /// it handles (the component that executed it).</summary>
        public override bool Execute()
        {
            // The VCL asks the list, then Application.ExecuteAction, then OnExecute, and then
            // sends CM_ACTIONEXECUTE so a focused control or form can claim the action as its
            // target. This stub skips the application step and the message, and only offers the
            // component that executed the action to HandlesTarget.
            if (FActionList != null && FActionList.ExecuteAction(this)) return true;
            if (base.Execute()) return true;
            if (HandlesTarget(FActionComponent)) { ExecuteTarget(FActionComponent); return true; }
            return false;
        }

        public override bool Update()
        {
            // As with Execute, the VCL also tries Application.UpdateAction and sends
            // CM_ACTIONUPDATE; this stub skips both and only offers the executing component to
            // HandlesTarget.
            if (FActionList != null && FActionList.UpdateAction(this)) return true;
            if (base.Update()) return true;
            if (HandlesTarget(FActionComponent)) { UpdateTarget(FActionComponent); return true; }
            return false;
        }

        public TCustomActionList ActionList
        {
            get { return FActionList; }
            set
            {
                if (value == FActionList) return;
                if (FActionList != null) FActionList.RemoveAction(this);
                if (value != null) value.AddAction(this);
            }
        }

        public string Category
        {
            get { return FCategory; }
            set { if (value != FCategory) { FCategory = value ?? ""; Change(); } }
        }

        public int Index
        {
            get { return FActionList == null ? -1 : FActionList.FActions.IndexOf(this); }
            set
            {
                if (FActionList == null) return;
                FActionList.FActions.Remove(this);
                FActionList.FActions.Insert(Math.Max(0, Math.Min(value, FActionList.FActions.Count)), this);
            }
        }

        public override Component GetParentComponent() { return FActionList; }
        public override bool HasParent() { return FActionList != null; }
        public override void SetParentComponent(Component Value) { ActionList = Value as TCustomActionList; }

        /// <summary>Metaclass alias of TContainedAction (TContainedActionClass).</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class ContainedActionAliasType : ClassReference
        {
            public ContainedActionAliasType() { FInstanceTypeHandle = typeof(TContainedAction).TypeHandle; }
        }
    }

    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TCustomAction : TContainedAction
    {
        internal string FCaption = "";
        internal bool FChecked;
        internal bool FEnabled = true;
        internal bool FVisible = true;
        internal string FHint = "";
        internal int FImageIndex = -1;
        internal TShortCut FShortCut;
        internal int FGroupIndex;
        internal bool FAutoCheck;
        internal THelpContext FHelpContext;
        internal THintEvent FOnHint;
        internal bool FChecking;

        public TCustomAction(Component AOwner) : base(AOwner) { }

        /// <summary>Updates the action, flips Checked when AutoCheck is on, and runs it only
        /// while it is enabled.</summary>
        public override bool Execute()
        {
            Update();
            if (!FEnabled) return false;
            if (FAutoCheck && !(FChecked && FGroupIndex > 0)) Checked = !FChecked;
            return base.Execute();
        }

        /// <summary>Runs OnHint; false when the handler forbids the hint.</summary>
        public virtual bool DoHint(ref string HintStr)
        {
            bool Result = true;
            if (FOnHint != null) FOnHint(ref HintStr, ref Result);
            return Result;
        }

        public string Caption
        {
            get { return FCaption; }
            set
            {
                if (value == FCaption) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetCaption(value);
                FCaption = value ?? "";
                Change();
            }
        }

        /// <summary>Checking an action of a group unchecks the other actions of that group in
        /// the same list.</summary>
        public bool Checked
        {
            get { return FChecked; }
            set
            {
                if (FChecking || value == FChecked) return;
                FChecking = true;
                try
                {
                    foreach (TActionLink link in FClients.ToArray()) link.SetChecked(value);
                    FChecked = value;
                    if (value && FGroupIndex > 0 && FActionList != null)
                        foreach (TContainedAction a in FActionList.FActions.ToArray())
                        {
                            TCustomAction other = a as TCustomAction;
                            if (other != null && other != this && other.FGroupIndex == FGroupIndex) other.Checked = false;
                        }
                    Change();
                }
                finally { FChecking = false; }
            }
        }

        public bool Enabled
        {
            get { return FEnabled; }
            set
            {
                if (value == FEnabled) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetEnabled(value);
                FEnabled = value;
                Change();
            }
        }

        public bool Visible
        {
            get { return FVisible; }
            set
            {
                if (value == FVisible) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetVisible(value);
                FVisible = value;
                Change();
            }
        }

        public string Hint
        {
            get { return FHint; }
            set
            {
                if (value == FHint) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetHint(value);
                FHint = value ?? "";
                Change();
            }
        }

        public int ImageIndex
        {
            get { return FImageIndex; }
            set
            {
                if (value == FImageIndex) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetImageIndex(value);
                FImageIndex = value;
                Change();
            }
        }

        public TShortCut ShortCut
        {
            get { return FShortCut; }
            set
            {
                if (value == FShortCut) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetShortCut(value);
                FShortCut = value;
                Change();
            }
        }

        public int GroupIndex
        {
            get { return FGroupIndex; }
            set
            {
                if (value == FGroupIndex) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetGroupIndex(value);
                FGroupIndex = value;
                Change();
            }
        }

        public bool AutoCheck
        {
            get { return FAutoCheck; }
            set
            {
                if (value == FAutoCheck) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetAutoCheck(value);
                FAutoCheck = value;
                Change();
            }
        }

        public THelpContext HelpContext
        {
            get { return FHelpContext; }
            set
            {
                if (value == FHelpContext) return;
                foreach (TActionLink link in FClients.ToArray()) link.SetHelpContext(value);
                FHelpContext = value;
                Change();
            }
        }

        public event THintEvent OnHint { add { FOnHint = value; } remove { if (FOnHint == value) FOnHint = null; } }
    }

    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TAction : TCustomAction
    {
        public TAction(Component AOwner) : base(AOwner) { }
    }

    /// <summary>The link between an action and one client (control, menu item, action client):
    /// the action calls the Set* members on a change, the client executes through it.</summary>
    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TActionLink
    {
        internal TBasicAction FAction;
        /// <summary>Told (with the action) when the action changes.</summary>
        public TNotifyEvent OnChange;

        public TActionLink(object AClient) { AssignClient(AClient); }

        public void Free()
        {
            Action = null;
        }

        protected internal virtual void AssignClient(object AClient) { }

        public TBasicAction Action
        {
            get { return FAction; }
            set
            {
                if (value == FAction) return;
                if (FAction != null) FAction.UnRegisterChanges(this);
                FAction = value;
                if (value != null) value.RegisterChanges(this);
            }
        }

        public void set_OnChange(TNotifyEvent Value) { OnChange = Value; }

        protected internal virtual void Change()
        {
            if (OnChange != null) OnChange(FAction);
        }

        /// <summary>Executes the action on behalf of the client component.</summary>
        public virtual bool Execute(Component AComponent)
        {
            FAction.ActionComponent = AComponent;
            try { return FAction.Execute(); }
            finally { if (FAction != null) FAction.ActionComponent = null; }
        }

        public virtual bool Update() { return FAction.Update(); }

        protected internal virtual bool IsCaptionLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsCheckedLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsEnabledLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsHelpContextLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsHintLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsImageIndexLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsShortCutLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsVisibleLinked() { return FAction is TCustomAction; }
        protected internal virtual bool IsOnExecuteLinked() { return true; }

        protected internal virtual void SetAutoCheck(bool Value) { }
        protected internal virtual void SetCaption(string Value) { }
        protected internal virtual void SetChecked(bool Value) { }
        protected internal virtual void SetEnabled(bool Value) { }
        protected internal virtual void SetGroupIndex(int Value) { }
        protected internal virtual void SetHelpContext(THelpContext Value) { }
        protected internal virtual void SetHint(string Value) { }
        protected internal virtual void SetImageIndex(int Value) { }
        protected internal virtual void SetShortCut(TShortCut Value) { }
        protected internal virtual void SetVisible(bool Value) { }
        protected internal virtual void SetOnExecute(TNotifyEvent Value) { }

        /// <summary>Metaclass of the action links: creates a link for a client.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class ActionLinkClass : ClassReference
        {
            public static ActionLinkClass Instance = new ActionLinkClass();
            public ActionLinkClass() { FInstanceTypeHandle = typeof(TActionLink).TypeHandle; }
            public virtual object CreateInstance(object AClient) { return new TActionLink(AClient); }
        }
    }

    /// <summary>The action list: holds actions, hears their execution first.</summary>
    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TCustomActionList : TActionsComponent
    {
        internal readonly List<TContainedAction> FActions = new List<TContainedAction>();
        internal TCustomImageList FImages;
        internal TActionEvent FOnExecute;
        internal TActionEvent FOnUpdate;
        internal TNotifyEvent FOnChange;
        internal TNotifyEvent FOnStateChange;
        internal TActionListState FState;

        public TCustomActionList(Component AOwner) : base(AOwner) { }

        public override void Dispose()
        {
            if (Disposed_) return;
            while (FActions.Count > 0) FActions[FActions.Count - 1].Dispose();
            base.Dispose();
        }

        internal void AddAction(TContainedAction Action)
        {
            Action.FActionList = this;
            FActions.Add(Action);
            Action.FreeNotification(this);
            Change();
        }

        internal void RemoveAction(TContainedAction Action)
        {
            if (FActions.Remove(Action))
            {
                Action.FActionList = null;
                Action.RemoveFreeNotification(this);
                Change();
            }
        }

        protected internal virtual void Change()
        {
            if (FOnChange != null) FOnChange(this);
        }

        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation != TOperation.opRemove) return;
            if (AComponent == FImages) Images = null;
            TContainedAction a = AComponent as TContainedAction;
            if (a != null) RemoveAction(a);
        }

        /// <summary>Runs OnExecute for the action; true when the handler handled it.</summary>
        public virtual bool ExecuteAction(TBasicAction Action)
        {
            bool Result = false;
            if (FOnExecute != null) FOnExecute(Action, ref Result);
            return Result;
        }

        public virtual bool UpdateAction(TBasicAction Action)
        {
            bool Result = false;
            if (FOnUpdate != null) FOnUpdate(Action, ref Result);
            return Result;
        }

        protected internal virtual void SetImages(TCustomImageList Value)
        {
            if (FImages != null) TComponentHelper.RemoveFreeNotification(this, FImages);
            FImages = Value;
            if (Value != null) TComponentHelper.FreeNotification(this, Value);
        }

        public TCustomImageList Images { get { return FImages; } set { SetImages(value); } }
        public int ActionCount { get { return FActions.Count; } }
        public TContainedAction get_Actions(int Index) { return FActions[Index]; }
        public TActionListState State
        {
            get { return FState; }
            set
            {
                if (value == FState) return;
                FState = value;
                if (FOnStateChange != null) FOnStateChange(this);
            }
        }

        public TActionEvent get_OnExecute() { return FOnExecute; }
        public void set_OnExecute(TActionEvent Value) { FOnExecute = Value; }
        public event TActionEvent OnExecute { add { FOnExecute = value; } remove { if (FOnExecute == value) FOnExecute = null; } }
        public TActionEvent get_OnUpdate() { return FOnUpdate; }
        public void set_OnUpdate(TActionEvent Value) { FOnUpdate = Value; }
        public event TActionEvent OnUpdate { add { FOnUpdate = value; } remove { if (FOnUpdate == value) FOnUpdate = null; } }
        public TNotifyEvent get_OnChange() { return FOnChange; }
        public void set_OnChange(TNotifyEvent Value) { FOnChange = Value; }
        public event TNotifyEvent OnChange { add { FOnChange = value; } remove { if (FOnChange == value) FOnChange = null; } }
        public TNotifyEvent get_OnStateChange() { return FOnStateChange; }
        public void set_OnStateChange(TNotifyEvent Value) { FOnStateChange = Value; }
        public event TNotifyEvent OnStateChange { add { FOnStateChange = value; } remove { if (FOnStateChange == value) FOnStateChange = null; } }

        /// <summary>Metaclass of the action lists (and the action managers below them).</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class ComponentFactoryBase : ClassReference
        {
            public static ComponentFactoryBase Instance = new ComponentFactoryBase();
            public ComponentFactoryBase() { FInstanceTypeHandle = typeof(TCustomActionList).TypeHandle; }
            public virtual object CreateInstance(Component AOwner) { return new TCustomActionList(AOwner); }
        }
    }

    [TUnitName("Elrevia.Vcl.ActnList")]
    public partial class TActionList : TCustomActionList
    {
        public TActionList(Component AOwner) : base(AOwner) { }
    }

    /// <summary>
    /// Only asNormal exists here, and changing State does nothing but fire OnStateChange. In the
    /// VCL, the other states, asSuspended and asSuspendedEnabled, stop a list's actions from
    /// executing.
    /// </summary>
    public enum TActionListState : byte { asNormal }
}
