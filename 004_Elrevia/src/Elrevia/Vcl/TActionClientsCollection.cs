/*
 * Holds the action clients of an action manager, where each client can own a nested child
 * collection, and places "&" hotkey markers in their captions. Changing AutoHotKeys calls
 * InternalRethinkHotkeys. That method keeps the valid hotkeys that captions already have. It then
 * runs repeated passes that give each remaining caption its first free character, keeps the pass
 * that placed the most, writes the captions back and recurses into child collections.
 * IterateClients walks the client tree depth-first, running a callback or Refresh on each client
 * and resizing action bars. The nested class lets callers create a collection from its class
 * reference through CreateInstance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using StringUtils = Elrevia.Delphi.Units.System;
using ValidMenus = Elrevia.Vcl.Units.Menus;




namespace Elrevia.Vcl 
{
	
	
	[TUnitName("Elrevia.Vcl.ActnMan")] 
	public class TActionClientsCollection : TOwnedCollection {

		[ComVisible(false),CLSCompliant(false)]
		public class ActionClientsCollectionClass : TOwnedCollection.OwnedCollectionClass {

			/// <summary>
			/// Shared class reference for this collection type.
			/// </summary>
			public static ActionClientsCollectionClass Instance2 = new ActionClientsCollectionClass();

			public ActionClientsCollectionClass() {
				// Records which type CreateInstance builds and which class reference is its
				// parent, so code working with class references can walk up the chain.
				FInstanceTypeHandle = typeof(TActionClientsCollection).TypeHandle;
				FClassParent = TOwnedCollection.OwnedCollectionClass.Instance;
			}

			static ActionClientsCollectionClass() 
			{
				// Makes TActionClientsCollection's own static constructor run before this class
				// reference is used.
				RuntimeHelpers.RunClassConstructor(typeof(TActionClientsCollection).TypeHandle);
			}


			#region _Methods
			public override object CreateInstance(MarshalByRefObject AOwner,[TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass) {
				TActionClientsCollection Result;
				Result = new TActionClientsCollection(AOwner,ItemClass);
				return Result;
			}
			#endregion _Methods
		}

		/// <summary>
		/// Read by InternalRethinkHotkeys. When false, that method returns at once and does not
		/// recurse into child collections.
		/// </summary>
		internal bool FAutoHotKeys;
		/// <summary>
		/// The client that owns this collection. InternalRethinkSize uses its ActionBar.
		/// </summary>
		internal TActionClient FParentItem;
		internal bool FCustomizable;
		
		
		#region Getter / setters
		
		internal TActionClient GetActionClient([In] int Index)
		{
			TActionClient Result;
			// The "as" cast yields null for an item that is not a TActionClient.
			Result = base[Index] as TActionClient;
			return Result;
		}
		
		[System.Runtime.CompilerServices.IndexerName("ActionClients")]
		protected internal TActionClient this[[In] int Index]
		{
			get
			{
			    TActionClient Result = GetActionClient((int) Index);
				return Result;
			}
			[param: In]
			set
			{
			    SetActionClient((int) Index, value);
			}
		}

        internal void SetActionClient([In] int Index, [In] TActionClient Value)
        {
            SetItem(Index, Value);
        }

        internal void SetAutoHotKeys([In] bool Value)
        {
            // Setting the same value again does nothing. When the value turns false,
            // InternalRethinkHotkeys returns at once and leaves the captions as they are.
            if (FAutoHotKeys != Value)
            {
                FAutoHotKeys = (bool) (Value);
                InternalRethinkHotkeys(true);
            }
        }
		
		#endregion Getter / setters
		
		protected internal TActionClient ParentItem {
		    get {
		        TActionClient Result = FParentItem;
				return Result;
		    }
		    set {
			    FParentItem = value;
		    }
		}

		[Browsable(false)]
		public TCustomActionManager ActionManager {
		    get {
		        TCustomActionManager Result = GetActionManager();
				return Result;
		    }
		}

		[Browsable(false)]
		public bool AutoHotKeys {
		    get {
		        bool Result = FAutoHotKeys;
				return Result;
		    }
		    [param: In]
		    set {
			    SetAutoHotKeys(value);
		    }
		}

		[Browsable(false)]
		public bool Customizable {
		    get {
		        bool Result = FCustomizable;
				return Result;
		    }
		    set {
			    FCustomizable = value;
		    }
		}

        protected internal TCustomActionManager GetActionManager()
        {
            TCustomActionManager Result;
            // The owner must be a TActionManager or null, since any other owner type makes the
            // hard cast throw.
            Result = ((((TActionManager) (Owner())) as TCustomActionManager));
            return Result;
        }

        protected internal bool InternalRethinkHotkeys(bool ForceRethink)
        {
            bool Result;
            HotkeyState State = default(HotkeyState);
            int WhereToMove, I;
            string SubItemsHotkeys;
            Result = false;
            // When this is off, nested collections are not visited either.
            if (!(AutoHotKeys))
            {
                return Result;
            }
            if (ForceRethink)
            {
                // State.Available starts as the full set of allowed hotkey characters, and
                // TakeHotkey removes each one as it is used.
                State.Available = ValidMenus.ValidMenuHotkeys;
                State.Did = (TStringList) (new TStringList());
                State.Doing = (TStringList) (new TStringList());
                string Hotkey, ItemCaption;
                TStringList TempList;
                int LineCount;
                TempList = (TStringList) (new TStringList());
                State.Best = (TStringList) (new TStringList());
                State.BestCount = 0;
                try
                {
                    {
                        int _stop_1 = Count - 1;
                        for (I = 0; I <= _stop_1; I++)
                        {
                            // Hidden items, "-" separators and empty captions get no hotkey.
                            if (this[I].Visible && !(StringUtils.Compare(this[I].FCaption, "-") == 0) && !(StringUtils.Compare(this[I].FCaption, "") == 0))
                            {
                                Hotkey = ValidMenus.GetHotkey(this[I].FCaption);
                                // Upper-cased so it matches the upper-case comparison used by the
                                // passes below.
                                Hotkey = StringUtils.Compare(Hotkey, null) != 0 ? Hotkey.ToUpper() : "";
                                if (StringUtils.Compare(Hotkey, "") == 0)
                                {
                                    // Items with no hotkey are queued for automatic placement.
                                    // Inserting at index 0 reverses collection order, and because
                                    // the passes walk the list backwards, earlier items pick
                                    // first.
                                    TempList.InsertObject(0, this[I].FCaption, this[I]);
                                }
                                else
                                {
                                    // A hotkey outside the allowed set is left alone and not
                                    // queued. An allowed hotkey that an earlier item already took
                                    // is stripped, and the item is queued instead.
                                    if (StringUtils.Pos(Hotkey, ValidMenus.ValidMenuHotkeys) != 0 && !TakeHotkey(ref State, Hotkey))
                                    {
                                        {
                                            this[I].FCaption = ValidMenus.StripHotkey(this[I].FCaption);
                                            TempList.InsertObject(0, this[I].FCaption, this[I]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Keys still free after the kept hotkeys. Every pass starts again from this
                    // set.
                    SubItemsHotkeys = State.Available;
                    string SearchStr;
                    int Index;
                    int _stop_3 = TempList.Count - 1;
                    // Runs at most one pass per queued item and stops early once every item has a
                    // key.
                    for (LineCount = 0; LineCount <= _stop_3; LineCount++)
                    {
                        State.Available = SubItemsHotkeys;
                        State.Doing.Assign(TempList);
                        State.Did.Clear();
                        // Walking backwards keeps Delete(I) from shifting entries not yet visited.
                        // Example: for captions "File" then "Fold", with F and O free, "File"
                        // becomes "&File" and "Fold" becomes "F&old".
                        for (I = State.Doing.Count - 1; I >= 0; I--)
                        {
                            ItemCaption = State.Doing.get_Strings(I);
                            // Character positions are 1-based, and the first free character in the
                            // caption wins.
                            for (Index = 1; Index <= (ItemCaption?.Length ?? 0); Index++)
                            {
                                SearchStr = StringUtils.Copy(ItemCaption, Index, 1);
                                SearchStr = StringUtils.Compare(SearchStr, null) != 0 ? SearchStr.ToUpper() : "";
                                if (TakeHotkey(ref State, SearchStr))
                                {
                                    // With column Index of at least 1, InsertHotkey inserts "&"
                                    // the same way as the other branch.
                                    if (Elrevia.Vcl.Units.SysUtils.SysLocale.FarEast) 
                                        InsertHotkey(ref ItemCaption, SearchStr, Index);
                                    else
                                        StringUtils.Insert("&", ref ItemCaption, Index);
                                    State.Did.AddObject(ItemCaption, State.Doing.get_Objects(I));
                                    State.Doing.Delete(I);
                                    break;
                                }
                            }
                        }
                        // Keeps the pass that placed the most hotkeys. A later pass replaces it
                        // only if it places strictly more.
                        if (State.Did.Count > State.BestCount)
                        {
                            SaveBest(ref State);
                        }
                        if (State.Doing.Count <= 0)
                        {
                            break;
                        }
                        {
                            int _stop_7 = State.Doing.Count - 1;
                            for (I = 0; I <= _stop_7; I++)
                            {
                                // Moves unplaced items to the end of the list so that the next
                                // backward pass serves them first.
                                WhereToMove = TempList.IndexOfObject(State.Doing.get_Objects(I));
                                TempList.Move(WhereToMove, TempList.Count - 1);
                            }
                        }
                    }
                    // Fills Best when no pass placed any key, or when no pass ran because nothing
                    // was queued.
                    if (State.BestCount == 0)
                    {
                        // With nothing queued, Best stays empty and the result is false.
                        SaveBest(ref State);
                    }
                    // The result is true when at least one caption is written back, including
                    // captions that got no new key.
                    Result = State.Best.Count > 0;
                    int _stop_10 = State.Best.Count - 1;
                    for (I = 0; I <= _stop_10; I++)
                    {
                        // Best holds every queued item: the placed ones with their new captions
                        // and the unplaced ones with their unchanged captions.
                        ItemCaption = State.Best.get_Strings(I);
                        if (Elrevia.Vcl.Units.SysUtils.SysLocale.FarEast && (StringUtils.Pos("&", ItemCaption) == 0) && !(StringUtils.Compare(State.BestAvailable, "") == 0) && (StringUtils.Pos("&", ItemCaption) == 0))
                        {
                            {
                                InsertHotkey(ref ItemCaption, StringUtils.Copy(State.BestAvailable, State.BestAvailable?.Length ?? 0, 1), 0);
                                StringUtils.Delete(ref State.BestAvailable, State.BestAvailable?.Length ?? 0, 1);
                            }
                        }
                        (State.Best.get_Objects(I) as TActionClient).FCaption = ItemCaption;
                    }
                }
                finally
                {
                    // The lists are freed even if hotkey placement throws.
                    State.Best.Free();
                    TempList.Free();
                    State.Doing.Free();
                    State.Did.Free();
                }
            }
            {
                // Child collections are always rethought, even when ForceRethink is false. Their
                // results do not affect this one.
                int _stop_11 = Count - 1;
                for (I = 0; I <= _stop_11; I++)
                {
                    if (this[I].FItems != null && (this[I].FItems.AutoHotKeys))
                    {
                        this[I].FItems.InternalRethinkHotkeys(true);
                    }
                }
            }
            return Result;
        }

        public TActionClientsCollection(MarshalByRefObject AOwner,[TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass) : base(AOwner,ItemClass) {
            // Collections are customizable unless told otherwise.
            FCustomizable = true;
        } 

        /// <summary>
        /// Visits clients depth-first. For each client it runs ActionProc, or Refresh when
        /// ActionProc is null, then descends into the client's children, then calls
        /// InternalRethinkSize. A null Clients does nothing.
        /// </summary>
        public void IterateClients(TActionClientsCollection Clients,TActionProc ActionProc)
        {
            int I;
            if (Clients != null)
            {
                int _stop_1 = Clients.Count - 1;
                for (I = 0; I <= _stop_1; I++)
                {
                    if (Clients[I].HasItems)
                    {
                        if (ActionProc != null)
                            ((TActionProc) (ActionProc)).Invoke(Clients[I]);
                        else
                            Clients[I].Refresh();
                        IterateClients(Clients[I].Items,ActionProc);
                        InternalRethinkSize(Clients[I]);
                    }
                    else
                    {
                        if (Clients[I].ActionBar != null) 
                        {
                            if (ActionProc != null)
                                ((TActionProc) (ActionProc)).Invoke(Clients[I]);
                            else
                                Clients[I].Refresh();
                            InternalRethinkSize(Clients[I]);
                        }
                        else
                        {
                            if (ActionProc != null)
                                ((TActionProc) (ActionProc)).Invoke(Clients[I]);
                            else
                                Clients[I].Refresh();
                            InternalRethinkSize(Clients[I]);
                        }
                    }
                }
            }
        } 
		
		static TActionClientsCollection() 
		{
			// Makes sure the ActnMan unit's class constructor has run before this type is used.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
		}

        /// <summary>
        /// Claims AHotkey from State.Available. It returns true and removes the character when the
        /// key is found, so each key can be taken only once per pass.
        /// </summary>
        private static bool TakeHotkey([In] ref HotkeyState State, [In] string AHotkey)
        {
            bool Result;
            int Index;
            Index = StringUtils.Pos(AHotkey, State.Available);
            Result = Index != 0;
            if (Result)
            {
                StringUtils.Delete(ref State.Available, Index, 1);
            }
            return Result;
        }

        /// <summary>
        /// Records the current pass as the best one. Best gets the placed items plus the
        /// still-unplaced items with their current captions, and BestAvailable gets the keys left
        /// over.
        /// </summary>
        private static void SaveBest([In] ref HotkeyState State)
        {
            int I;
            State.Best.Assign(State.Did);
            State.BestCount = State.Did.Count;
            int _stop_1 = State.Doing.Count - 1;
            for (I = 0; I <= _stop_1; I++)
            {
                State.Best.AddObject((State.Doing.get_Objects(I) as TActionClient).FCaption, State.Doing.get_Objects(I));
            }
            State.BestAvailable = State.Available;
        }

        private static void InsertHotkey(ref string ACaption, [In] string AHotKey, int AColumn)
        {
            // A column of 0 leaves the caption unchanged. Otherwise "&" is inserted before that
            // 1-based position.
            if (AColumn != 0)
            {
                StringUtils.Insert("&", ref ACaption, AColumn);
            }
        }

        /// <summary>
        /// Resizes the action bar of the parent item of the client's child collection, if both
        /// exist. A client without children is skipped.
        /// </summary>
        private static void InternalRethinkSize(TActionClient Client)
        {
            if (Client.Items.Count != 0)
            {
                TActionClients Items;
                Items = Client.Items;
                if (Items.ParentItem != null && (Items.ParentItem.ActionBar != null))
                {
                    Items.ParentItem.ActionBar.Resize();
                }
            }
        }

    }

}
