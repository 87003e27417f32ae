/*
 * Builds the action-manager layer: a collection of action-bar items that pushes hint settings to
 * its bars, bar items that forward autosize, glyph layout, color and visibility changes to a
 * linked TCustomActionBar, a manager class that republishes inherited properties and events, and a
 * collection of linked action lists. Each class carries a nested factory whose static Instance
 * records the class's type handle and a parent factory. Each factory's static constructor builds
 * that singleton and then forces the class's static constructor, which in turn forces the static
 * constructor of the ActnMan unit type. Hint changes flow from ShowHints through SetShowHints and
 * IterateClients to DoShowHint for every client.
 */
namespace Elrevia.Vcl
{
    using Elrevia.Delphi;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Marker type tied to string by its TAlias attribute; the manager's FileName property and its
    /// accessors are tagged with it.
    /// </summary>
    [TAlias(typeof(string))]
    public class TFileName : TUniqueTypeModifier
    {
        /// <summary>
        /// Returns typeof(string), the same type named in the TAlias attribute above.
        /// </summary>
        public static Type GetImplType()
        {
            Type t = typeof( string);
            return t;
        }

        public TFileName()
        {
        }
    }

    /// <summary>
    /// Collection of TActionBarItem entries. It keeps a session counter and a hint flag of its own,
    /// but HintShortCuts is read from and written to the global Application object, so that setting
    /// is shared by every instance.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public class TActionBars : TActionClientsCollection
    {
        // Nested Types
        [CLSCompliant(false), ComVisible(false)]
        public class ActionBarsFactory : TActionClientsCollection.ActionClientsCollectionClass
        {
            /// <summary>
            /// Singleton created by the static constructor below; it is the parent that other
            /// factory chains can point at.
            /// </summary>
            public static TActionBars.ActionBarsFactory Instance3;

            public ActionBarsFactory()
            {
                // Stores the type this factory builds and links it to the base collection factory,
                // so factories form a chain from derived to base class.
                this.FInstanceTypeHandle = typeof( TActionBars).TypeHandle;
                this.FClassParent = TActionClientsCollection.ActionClientsCollectionClass.Instance2;
            }

            static ActionBarsFactory()
            {
                // The singleton is assigned first, then TActionBars' static constructor is forced,
                // which also forces the ActnMan unit's static constructor.
                Instance3 = new TActionBars.ActionBarsFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TActionBars).TypeHandle);
            }

            /// <summary>
            /// Builds a TActionBars with the given owner and item class, which are passed unchanged
            /// to the constructor.
            /// </summary>
            public override object CreateInstance(MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
            {
                object obj2 = new TActionBars(AOwner, ItemClass);
                return obj2;
            }
        }

        #region Fields
        /// <summary>
        /// Plain counter exposed through SessionCount. The constructor sets it to 0, and nothing in
        /// this class changes it afterwards.
        /// </summary>
        internal int FSessionCount;
        /// <summary>
        /// Last hint value pushed to the bars. SetShowHints compares against it to skip a walk over
        /// all clients when nothing changed.
        /// </summary>
        internal bool FShowHint;
        #endregion

        /// <summary>
        /// Uses the base collection indexer and an 'as' cast, so it yields null when the item at
        /// Index is not a TActionBarItem. Bounds checking is left to the base indexer.
        /// </summary>
        internal TActionBarItem GetActionBar(int Index)
        {
            TActionBarItem item2 = ((TCollection)this)[Index] as TActionBarItem;
            return item2;
        }

        /// <summary>
        /// Runs only on a real change. The field is stored before the walk because DoShowHint reads
        /// FShowHint rather than taking the value as a parameter.
        /// </summary>
        internal void SetShowHints(bool Value)
        {
            if (Value != this.FShowHint)
            {
                this.FShowHint = Value;
                // IterateClients calls DoShowHint once for each client it visits.
                this.IterateClients(this, new TActionProc(this.DoShowHint));
            }
        }

        /// <summary>
        /// Writes straight to the application-wide setting. If no Application exists the value is
        /// dropped, and the getter will then report false.
        /// </summary>
        internal void SetHintShortCuts(bool Value)
        {
            if (Elrevia.Vcl.Units.Forms.Application != null)
            {
                Elrevia.Vcl.Units.Forms.Application.HintShortCuts = Value;
            }
        }

        /// <summary>
        /// Reports false when no Application exists, otherwise the application's current
        /// HintShortCuts value.
        /// </summary>
        internal bool GetHintShortCuts()
        {
            bool result = false;
            if (Elrevia.Vcl.Units.Forms.Application != null)
            {
                result = Elrevia.Vcl.Units.Forms.Application.HintShortCuts;
            }
            return result;
        }

        /// <summary>
        /// Callback for IterateClients. Clients that are not bar items, and bar items with no bar
        /// attached, are skipped; the others get the collection's FShowHint copied to their bar.
        /// </summary>
        protected internal void DoShowHint(TActionClient AClient)
        {
            if ((AClient is TActionBarItem) && (((AClient as TActionBarItem).ActionBar) != null))
            {
                TActionBarItem item = (TActionBarItem)AClient;
                item.ActionBar.ShowHint = this.FShowHint;
            }
        }

        /// <summary>
        /// The base notification runs first. Then, when a bar item is about to be deleted, the
        /// linked bar's back-reference FActionClient is cleared so the bar no longer points at an
        /// item that is leaving the collection.
        /// </summary>
        protected internal override void Notify(TCollectionItem Item, TCollectionNotification Action)
        {
            base.Notify(Item, Action);
            if ((Action == TCollectionNotification.cnDeleting) && (Item is TActionBarItem))
            {
                TActionBarItem item = (TActionBarItem)Item;
                if (item.FActionBar != null)
                {
                    item.FActionBar.FActionClient = null;
                }
            }
        }

        /// <summary>
        /// Typed wrapper over the base Add. The 'as' cast gives null if the collection's item class
        /// does not produce TActionBarItem objects.
        /// </summary>
        public TActionBarItem Add()
        {
            TActionBarItem item2 = base.Add() as TActionBarItem;
            return item2;
        }

        /// <summary>
        /// Forces the ActnMan unit's static constructor before this class is used.
        /// </summary>
        static TActionBars()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }

        /// <summary>
        /// The defaults are applied through the property setters. FShowHint starts false, so
        /// setting ShowHints to true counts as a change and runs the client walk. Setting
        /// HintShortCuts to true overwrites the global Application setting each time a TActionBars
        /// is constructed.
        /// </summary>
        public TActionBars( MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
            : base(AOwner, ItemClass)
        {
            this.FSessionCount = 0;
            this.ShowHints = true;
            this.HintShortCuts = true;
        }

        // Properties
        [IndexerName("ActionBars"), Browsable(false)]
        public TActionBarItem this[int Index]
        {
            get
            {
                TActionBarItem item = this.GetActionBar(Index);
                return item;
            }
        }
        /// <summary>
        /// Republishes the inherited Customizable flag unchanged, adding designer attributes.
        /// </summary>
        [DefaultValue( (short) -1), Browsable(true)]
        public bool Customizable
        {
            get
            {
                return base.Customizable;
            }
            set
            {
                base.Customizable = value;
            }
        }
        /// <summary>
        /// Not backed by a field: every get and set goes to Application through the helper methods
        /// above.
        /// </summary>
        [DefaultValue( (short) -1), Browsable( true)]
        public bool HintShortCuts
        {
            get
            {
                bool hintShortCuts = this.GetHintShortCuts();
                return hintShortCuts;
            }
            set
            {
                this.SetHintShortCuts(value);
            }
        }
        /// <summary>
        /// Direct access to FSessionCount, with no validation or side effects.
        /// </summary>
        [DefaultValue(0), Browsable(true)]
        public int SessionCount
        {
            get
            {
                int fSessionCount = this.FSessionCount;
                return fSessionCount;
            }
            set
            {
                this.FSessionCount = value;
            }
        }
        /// <summary>
        /// Reads the cached flag. Writes go through SetShowHints, which pushes the value to every
        /// attached bar.
        /// </summary>
        [DefaultValue( (short) -1), Browsable(true)]
        public bool ShowHints
        {
            get
            {
                bool fShowHint = this.FShowHint;
                return fShowHint;
            }
            set
            {
                this.SetShowHints(value);
            }
        }
    }


    /// <summary>
    /// Collection item that ties a TCustomActionBar to a TActionBars entry. Changes to autosize,
    /// glyph layout, color and visibility are forwarded to that bar when one is attached.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public class TActionBarItem : TActionClient
    {
        // Nested Types
        [CLSCompliant(false), ComVisible(false)]
        public class ActionBarItemFactory : TActionClient.ActionClientFactory
        {
            /// <summary>
            /// Singleton set up by the static constructor; ActionClientFactory.Instance is its
            /// parent.
            /// </summary>
            public static TActionBarItem.ActionBarItemFactory Instance;

            public ActionBarItemFactory()
            {
                this.FInstanceTypeHandle = typeof( TActionBarItem).TypeHandle;
                this.FClassParent = TActionClient.ActionClientFactory.Instance;
            }

            static ActionBarItemFactory()
            {
                Instance = new TActionBarItem.ActionBarItemFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TActionBarItem).TypeHandle);
            }

            /// <summary>
            /// Builds a new item that belongs to the given collection.
            /// </summary>
            public override object CreateItem(TCollection Collection)
            {
                object obj2 = new TActionBarItem(Collection);
                return obj2;
            }
        }


        #region Fields
        /// <summary>
        /// Set to true by the constructor. A change notifies the bar through AutoSizingChanged so
        /// it can recompute its size.
        /// </summary>
        internal bool FAutoSize;
        /// <summary>
        /// Layout applied to the controls of the child items. It keeps the enum's default value
        /// until it is set.
        /// </summary>
        internal TButtonLayout FGlyphLayout;
        #endregion

        /// <summary>
        /// Owning collection cast with 'as'; null when the item has no collection or the collection
        /// is not a TActionBars.
        /// </summary>
        internal TActionBars GetActionBars()
        {
            TActionBars items = this.Collection as TActionBars;
            return items;
        }

        /// <summary>
        /// Only a real change is stored and reported, and only to a bar that exists.
        /// </summary>
        internal void SetAutoSize(bool Value)
        {
            if (this.FAutoSize != Value)
            {
                this.FAutoSize = Value;
                if (this.FActionBar != null)
                {
                    this.FActionBar.AutoSizingChanged();
                }
            }
        }

        /// <summary>
        /// On a change, copies the layout to the control of every child item that has one. With a
        /// bar attached, alignment is switched off during the loop so each control change does not
        /// realign the bar. The finally block re-enables alignment and resizes once, even if an
        /// assignment throws. Without a bar, the same loop runs with no alignment handling.
        /// </summary>
        internal void SetGlyphLayout(TButtonLayout Value)
        {
            if (this.FGlyphLayout != Value)
            {
                this.FGlyphLayout = Value;
                int itemNo;
                if (this.ActionBar != null)
                {
                    this.ActionBar.DisableAlign();
                    try
                    {
                        int firstNo = 0;
                        // Inclusive upper index, which is then turned into an exclusive bound.
                        // With Count 3: lastNo goes 2 then 3, and indices 0, 1, 2 are visited.
                        // With Count 0: lastNo is -1 and the loop is skipped.
                        int lastNo = this.Items.Count - 1;
                        itemNo = firstNo;
                        if (lastNo >= itemNo)
                        {
                            lastNo++;
                            do
                            {
                                // Items without a control are left alone; their layout is not
                                // stored anywhere else here.
                                if (this.Items[itemNo].Control != null)
                                {
                                    this.Items[itemNo].Control.GlyphLayout = Value;
                                }
                                itemNo++;
                            }
                            while (itemNo != lastNo);
                        }
                    }
                    finally
                    {
                        this.ActionBar.EnableAlign();
                        this.ActionBar.Resize();
                    }
                }
                else
                {
                    int firstNo = 0;
                    // Same inclusive-to-exclusive bound as the branch above, used when no bar is
                    // attached.
                    int lastNo = this.Items.Count - 1;
                    itemNo = firstNo;
                    if (lastNo >= itemNo)
                    {
                        lastNo++;
                        do
                        {
                            if (this.Items[itemNo].Control != null)
                            {
                                this.Items[itemNo].Control.GlyphLayout = Value;
                            }
                            itemNo++;
                        }
                        while (itemNo != lastNo);
                    }
                }
            }
        }

        /// <summary>
        /// clDefault means the bar should take its parent's color, so ParentColor is set. Any other
        /// color is copied to the bar directly.
        /// </summary>
        protected internal override void ColorChanged()
        {
            if (this.FActionBar != null)
            {
                if (this.Color == TColor.clDefault)
                {
                    this.FActionBar.ParentColor = true;
                }
                else
                {
                    this.FActionBar.Color = this.Color;
                }
            }
        }

        /// <summary>
        /// With a bar attached, the name shown is the bar's name after a fixed prefix. For example,
        /// a bar named Bar1 gives "ActionBar -&gt;Bar1". Otherwise the base display name is used.
        /// </summary>
        protected internal override string GetDisplayName()
        {
            string text2;
            if (this.ActionBar != null)
            {
                text2 = "ActionBar ->" + this.ActionBar.Name;
            }
            else
            {
                text2 = base.GetDisplayName();
            }
            return text2;
        }

        /// <summary>
        /// The base runs first, and then the resulting Visible value, not the raw argument, is
        /// copied to the bar, so both stay in agreement.
        /// </summary>
        protected internal override void SetVisible(bool Value)
        {
            base.SetVisible(Value);
            if (this.FActionBar != null)
            {
                this.FActionBar.Visible = this.Visible;
            }
        }

        /// <summary>
        /// Asks the bar to realign only when a bar exists and is not in the csLoading state, so no
        /// realignment is requested while the component is still being loaded.
        /// </summary>
        public override void Refresh()
        {
            if ((this.ActionBar != null) && ((TComponentHelper.get_ComponentState(this.ActionBar) & TComponentState.csLoading) == 0))
            {
                this.ActionBar.RequestAlign();
            }
        }

        static TActionBarItem()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }

        /// <summary>
        /// AutoSize starts true; the other fields keep their default values.
        /// </summary>
        public TActionBarItem(TCollection Collection) : base(Collection)
        {
            this.FAutoSize = true;
        }

        // Properties
        [Browsable(true)]
        public TCustomActionBar ActionBar
        {
            get
            {
                TCustomActionBar actionBar = base.ActionBar;
                return actionBar;
            }
            set
            {
                base.ActionBar = value;
            }
        }
        /// <summary>
        /// Typed access to the owning collection; null when the item is not inside a TActionBars.
        /// </summary>
        protected internal TActionBars ActionBars
        {
            get
            {
                TActionBars actionBars = this.GetActionBars();
                return actionBars;
            }
        }
        [DefaultValue( (short) -1), Browsable(true)]
        public bool AutoSize
        {
            get
            {
                bool fAutoSize = this.FAutoSize;
                return fAutoSize;
            }
            // The setter goes through SetAutoSize, so the bar hears about the change.
            set
            {
                this.SetAutoSize(value);
            }
        }
        [DefaultValue( (short) 0), Browsable(true)]
        public TButtonLayout GlyphLayout
        {
            get
            {
                return this.FGlyphLayout;
            }
            // The setter goes through SetGlyphLayout, which updates every child control.
            set
            {
                this.SetGlyphLayout(value);
            }
        }
    }

    /// <summary>
    /// Publishes members of TCustomActionManager. Every property, stored_ method, event and
    /// accessor method here forwards straight to the base class and adds only designer attributes
    /// or synchronization.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public class TActionManager : TCustomActionManager
    {
        // Nested Types
        [CLSCompliant(false), ComVisible(false)]
        public class ActionManagerFactory : TCustomActionManager.ActionManagerFactory
        {
            /// <summary>
            /// Singleton built by the static constructor; TCustomActionManager's factory is its
            /// parent.
            /// </summary>
            public static TActionManager.ActionManagerFactory Instance5;

            public ActionManagerFactory()
            {
                this.FInstanceTypeHandle = typeof( TActionManager).TypeHandle;
                this.FClassParent = TCustomActionManager.ActionManagerFactory.Instance;
            }

            static ActionManagerFactory()
            {
                Instance5 = new TActionManager.ActionManagerFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TActionManager).TypeHandle);
            }

            /// <summary>
            /// Unlike the collection factories, this one takes a Component owner and builds a
            /// manager for it.
            /// </summary>
            public override object CreateInstance(Component AOwner)
            {
                object obj2 = new TActionManager(AOwner);
                return obj2;
            }
        }


        /// <summary>
        /// Tagged with the TFileName marker; reads and writes go to the base FileName.
        /// </summary>
        [Browsable(true), TFileName]
        public string FileName
        {
            [return: TFileName] get
            {
                string fileName = base.FileName;
                return fileName;
            }
            [param: TFileName] set
            {
                base.FileName = value;
            }
        }
        public TActionBars ActionBars
        {
            get
            {
                TActionBars actionBars = base.ActionBars;
                return actionBars;
            }
            set
            {
                base.ActionBars = value;
            }
        }
        /// <summary>
        /// Returns the base class's decision on whether ActionBars should be streamed out.
        /// </summary>
        public bool stored_ActionBars()
        {
            bool result;
            result = base.stored_ActionBars();
            return result;
        }
        public TActionListCollection LinkedActionLists
        {
            get
            {
                TActionListCollection linkedActionLists = base.LinkedActionLists;
                return linkedActionLists;
            }
            set
            {
                base.LinkedActionLists = value;
            }
        }
        /// <summary>
        /// Returns the base decision on whether LinkedActionLists should be streamed.
        /// </summary>
        public bool stored_LinkedActionLists()
        {
            bool result;
            result = base.stored_LinkedActionLists();
            return result;
        }
        [Browsable(true)]
        public TCustomImageList Images
        {
            get
            {
                TCustomImageList images = base.Images;
                return images;
            }
            set
            {
                base.Images = value;
            }
        }
        /// <summary>
        /// The property forwards to the base PrioritySchedule without changing it.
        /// </summary>
        public TStringList PrioritySchedule
        {
            get
            {
                TStringList prioritySchedule = base.PrioritySchedule;
                return prioritySchedule;
            }
            set
            {
                base.PrioritySchedule = value;
            }
        }
        /// <summary>
        /// Returns the base decision on whether PrioritySchedule should be streamed.
        /// </summary>
        public bool stored_PrioritySchedule()
        {
            bool result;
            result = base.stored_PrioritySchedule();
            return result;
        }
        [Browsable(true), DefaultValue( (short) 0)]
        public TActionListState State
        {
            get
            {
                TActionListState state = base.State;
                return state;
            }
            set
            {
                base.State = value;
            }
        }
        [Browsable(true)]
        public TActionBarStyle Style
        {
            get
            {
                TActionBarStyle style = base.Style;
                return style;
            }
            set
            {
                base.Style = value;
            }
        }
        #region Events
        /// <summary>
        /// The add and remove accessors are marked Synchronized, so on this instance method they
        /// lock on the manager object. Concurrent subscriptions therefore run one at a time before
        /// reaching the base event.
        /// </summary>
        public event TNotifyEvent OnChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnChange += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnChange -= value;
            }
        }

        public event TActionEvent OnExecute
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnExecute += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnExecute -= value;
            }
        }

        public event TGetBarItemClassEvent OnGetBarItemClass
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnGetBarItemClass += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnGetBarItemClass -= value;
            }
        }

        public event TGetBarsClassEvent OnGetBarsClass
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnGetBarsClass += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnGetBarsClass -= value;
            }
        }

        public event TGetClientsClassEvent OnGetClientsClass
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnGetClientsClass += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnGetClientsClass -= value;
            }
        }

        public event TGetClientItemClassEvent OnGetClientItemClass
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnGetClientItemClass += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnGetClientItemClass -= value;
            }
        }

        public event TActionEvent OnUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnUpdate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnUpdate -= value;
            }
        }

        public event TNotifyEvent OnStateChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnStateChange += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnStateChange -= value;
            }
        }

        public event TStyleChanged OnStyleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnStyleChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnStyleChanged -= value;
            }
        }
        #endregion

        /// <summary>
        /// Forces the ActnMan unit's static constructor before the class is used.
        /// </summary>
        static TActionManager()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }

        public TActionManager(Component AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// The get_/set_ accessor methods are Synchronized on the same instance lock as the event
        /// add/remove accessors above, so reading or replacing a handler waits for any subscription
        /// in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnChange()
        {
            TNotifyEvent onChange = base.get_OnChange();
            return onChange;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnChange(TNotifyEvent Value)
        {
            base.set_OnChange(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TActionEvent get_OnExecute()
        {
            TActionEvent onExecute = base.get_OnExecute();
            return onExecute;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnExecute(TActionEvent Value)
        {
            base.set_OnExecute(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TGetBarItemClassEvent get_OnGetBarItemClass()
        {
            TGetBarItemClassEvent onGetBarItemClass = base.get_OnGetBarItemClass();
            return onGetBarItemClass;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetBarItemClass(TGetBarItemClassEvent Value)
        {
            base.set_OnGetBarItemClass(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TGetBarsClassEvent get_OnGetBarsClass()
        {
            TGetBarsClassEvent onGetBarsClass = base.get_OnGetBarsClass();
            return onGetBarsClass;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetBarsClass(TGetBarsClassEvent Value)
        {
            base.set_OnGetBarsClass(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TGetClientsClassEvent get_OnGetClientsClass()
        {
            TGetClientsClassEvent onGetClientsClass = base.get_OnGetClientsClass();
            return onGetClientsClass;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetClientsClass(TGetClientsClassEvent Value)
        {
            base.set_OnGetClientsClass(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TGetClientItemClassEvent get_OnGetClientItemClass()
        {
            TGetClientItemClassEvent onGetClientItemClass = base.get_OnGetClientItemClass();
            return onGetClientItemClass;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetClientItemClass(TGetClientItemClassEvent Value)
        {
            base.set_OnGetClientItemClass(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TActionEvent get_OnUpdate()
        {
            TActionEvent onUpdate = base.get_OnUpdate();
            return onUpdate;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnUpdate(TActionEvent Value)
        {
            base.set_OnUpdate(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnStateChange()
        {
            TNotifyEvent onStateChange = base.get_OnStateChange();
            return onStateChange;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnStateChange(TNotifyEvent Value)
        {
            base.set_OnStateChange(Value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TStyleChanged get_OnStyleChanged()
        {
            TStyleChanged onStyleChanged = base.get_OnStyleChanged();
            return onStyleChanged;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnStyleChanged(TStyleChanged Value)
        {
            base.set_OnStyleChanged(Value);
        }


    }

    /// <summary>
    /// Owned collection of TActionListItem entries. Its owner is expected to be a
    /// TCustomActionManager, and the items use that manager to reject circular links and to receive
    /// free notifications.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public class TActionListCollection : TOwnedCollection
    {
        // Nested Types
        [CLSCompliant(false), ComVisible(false)]
        public class ActionListCollectionFactory : TOwnedCollection.OwnedCollectionClass
        {
            /// <summary>
            /// Singleton set up by the static constructor; OwnedCollectionClass.Instance is its
            /// parent.
            /// </summary>
            public static TActionListCollection.ActionListCollectionFactory Instance4;

            public ActionListCollectionFactory()
            {
                this.FInstanceTypeHandle = typeof( TActionListCollection).TypeHandle;
                this.FClassParent = TOwnedCollection.OwnedCollectionClass.Instance;
            }

            static ActionListCollectionFactory()
            {
                Instance4 = new TActionListCollection.ActionListCollectionFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TActionListCollection).TypeHandle);
            }

            public override object CreateInstance(MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
            {
                object obj2 = new TActionListCollection(AOwner, ItemClass);
                return obj2;
            }
        }


        /// <summary>
        /// Null when the owner is missing or is not a TCustomActionManager.
        /// </summary>
        internal TCustomActionManager GetActionManager()
        {
            TCustomActionManager owner = this.Owner() as TCustomActionManager;
            return owner;
        }

        /// <summary>
        /// Returns null when the base item at Index is not a TActionListItem.
        /// </summary>
        internal TActionListItem GetListItem(int Index)
        {
            TActionListItem item2 = base[Index] as TActionListItem;
            return item2;
        }

        /// <summary>
        /// Copies Value's contents into the existing item with Assign; the slot is never replaced.
        /// So the indexer setter keeps the item's identity and goes through
        /// TActionListItem.Assign's checks.
        /// </summary>
        internal void SetListItem(int Index, TActionListItem Value)
        {
            this[Index].Assign(Value);
        }

        static TActionListCollection()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }

        /// <summary>
        /// Passes owner and item class unchanged to TOwnedCollection.
        /// </summary>
        public TActionListCollection(MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass) : base(AOwner, ItemClass)
        {
        }

        // Properties
        [Browsable(false)]
        public TCustomActionManager ActionManager
        {
            get
            {
                TCustomActionManager actionManager = this.GetActionManager();
                return actionManager;
            }
        }
        [Browsable(false), IndexerName("ListItems")]
        public TActionListItem this[int Index]
        {
            get
            {
                TActionListItem listItem = this.GetListItem(Index);
                return listItem;
            }
            set
            {
                this.SetListItem(Index, value);
            }
        }
    }

    /// <summary>
    /// Collection item that links one TCustomActionList to the owning manager, with an optional
    /// caption that falls back to the list's name.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public class TActionListItem : TCollectionItem
    {
        // Nested Types
        [CLSCompliant(false), ComVisible(false)]
        public class ActionListItemFactory : TCollectionItem.CollectionItemClass
        {
            /// <summary>
            /// Singleton built by the static constructor; the base item factory is its parent.
            /// </summary>
            public static TActionListItem.ActionListItemFactory Instance;

            public ActionListItemFactory()
            {
                this.FInstanceTypeHandle = typeof( TActionListItem).TypeHandle;
                this.FClassParent = TCollectionItem.CollectionItemClass.Instance;
            }

            static ActionListItemFactory()
            {
                Instance = new TActionListItem.ActionListItemFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TActionListItem).TypeHandle);
            }

            public override object CreateItem(TCollection Collection)
            {
                object obj2 = new TActionListItem(Collection);
                return obj2;
            }
        }


        #region Fields
        /// <summary>
        /// Linked list. It is set only through SetActionList, which rejects the owning manager
        /// itself.
        /// </summary>
        internal TCustomActionList FActionList;
        /// <summary>
        /// Raw caption as stored. It may be null or empty; GetCaption then supplies a fallback.
        /// </summary>
        internal string FCaption;
        #endregion

        /// <summary>
        /// The owning manager cannot be linked to itself, so that case throws with a resource
        /// message before anything is changed. On a real change the list is stored, and the manager
        /// is registered for free notification of a non-null list, so the manager is told when that
        /// list is destroyed.
        /// </summary>
        internal void SetActionList(TCustomActionList Value)
        {
            if (object.Equals(Value, this.Owner().ActionManager))
            {
                System.Exception ex = new System.Exception(Elrevia.Delphi.Units.System.LoadResourceString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCircularReferencesNotAllowed"));
                throw ex;
            }
            if (!object.Equals(this.FActionList, Value))
            {
                this.FActionList = Value;
                if (this.FActionList != null)
                {
                    this.FActionList.FreeNotification(this.Owner().ActionManager);
                }
            }
        }
        /// <summary>
        /// Null and empty captions are treated the same. The fallback order is the stored caption,
        /// then the linked list's Name, then the SNoName resource string.
        /// </summary>
        internal string GetCaption()
        {
            string text2 = this.FCaption;
            if ((text2 == null ? 0 : text2.Length) == 0)
            {
                if (this.FActionList != null)
                {
                    text2 = this.FActionList.Name;
                }
                else
                {
                    text2 = Elrevia.Delphi.Units.System.LoadResourceString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SNoName");
                }
            }
            return text2;
        }

        /// <summary>
        /// With a list attached, the display name is Caption, which can itself fall back to the
        /// list's name. Without one, the base display name is used.
        /// </summary>
        protected internal override string GetDisplayName()
        {
            string text2;
            if (this.FActionList != null)
            {
                text2 = this.Caption;
            }
            else
            {
                text2 = base.GetDisplayName();
            }
            return text2;
        }

        /// <summary>
        /// Typed owning collection; null when the item has no collection or the collection is of
        /// another type.
        /// </summary>
        protected internal TActionListCollection Owner()
        {
            TActionListCollection collection2 = this.Collection as TActionListCollection;
            return collection2;
        }

        /// <summary>
        /// The base Assign runs first. For TActionListItem sources, ActionList and Caption are
        /// copied inside BeginUpdate/EndUpdate, and the finally block ensures EndUpdate runs even
        /// if SetActionList throws on a circular link. Caption is read through its getter, so a
        /// fallback becomes a stored caption. For example, a source with an empty caption linked to
        /// a list named List1 leaves this item with FCaption "List1".
        /// </summary>
        public override void Assign(MarshalByRefObject Source)
        {
            base.Assign(Source);
            if (Source is TActionListItem)
            {
                if (this.Collection != null)
                {
                    this.Collection.BeginUpdate();
                }
                try
                {
                    // Goes through the property setter, so the circular-reference check and the
                    // free notification apply to copies as well.
                    this.ActionList = (Source as TActionListItem).ActionList;
                    this.Caption = (Source as TActionListItem).Caption;
                }
                finally
                {
                    if (this.Collection != null)
                    {
                        this.Collection.EndUpdate();
                    }
                }
            }
        }

        static TActionListItem()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }

        public TActionListItem(TCollection Collection) : base(Collection)
        {
        }

        // Properties
        [Browsable(true)]
        public TCustomActionList ActionList
        {
            get
            {
                TCustomActionList fActionList = this.FActionList;
                return fActionList;
            }
            set
            {
                this.SetActionList(value);
            }
        }
        [Browsable(true)]
        public string Caption
        {
            get
            {
                string caption = this.GetCaption();
                return caption;
            }
            // Stores the value as given. Assigning null or empty brings back the fallback text in
            // the getter.
            set
            {
                this.FCaption = value;
            }
        }
    }

}
