// Stand-in for the missing Delphi Classes/Contnrs unit containers (Elrevia.Vcl.TCollection,
// TCollectionItem, TList, TObjectList, TOrderedList, TStack). Collections are created through their
// metaclass TCollection.CollectionClass.CreateInstance(owner, itemClass) and items through
// TCollectionItem.CollectionItemClass.CreateItem(collection); an item
// joins its collection in its constructor and leaves it when disposed, as in Delphi.
// Written from the callers (the action manager's bars, clients and items, the combo box ex).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public partial class EListError : Exception { public EListError(string message) : base(message) { } }

    /// <summary>Delphi's TCollection: an owned, ordered list of items of one item class.</summary>
    public partial class TCollection : MarshalByRefObject, IDisposable
    {
        [ComVisible(false), CLSCompliant(false)]
        public partial class CollectionClass : ClassReference
        {
            public static CollectionClass Instance = new CollectionClass();
            public CollectionClass() { FInstanceTypeHandle = typeof(TCollection).TypeHandle; }

            /// <summary>Creates a collection of this class holding items of ItemClass.</summary>
            public virtual object CreateInstance(MarshalByRefObject AOwner, TCollectionItem.CollectionItemClass ItemClass)
            {
                return new TCollection(ItemClass);
            }
        }

        internal readonly List<TCollectionItem> FItems = new List<TCollectionItem>();
        internal TCollectionItem.CollectionItemClass FItemClass;
        internal int FUpdateCount;
        internal int FNextID;

        public TCollection(TCollectionItem.CollectionItemClass ItemClass) { FItemClass = ItemClass; }

        public int Count { get { return FItems.Count; } }

        public TCollectionItem this[int Index] { get { return GetItem(Index); } set { SetItem(Index, value); } }

        protected internal TCollectionItem GetItem(int Index)
        {
            if (Index < 0 || Index >= FItems.Count) throw new EListError(string.Format("List index out of bounds ({0})", Index));
            return FItems[Index];
        }

        protected internal void SetItem(int Index, TCollectionItem Value) { GetItem(Index).Assign(Value); }

        /// <summary>A new item of the item class, added at the end.</summary>
        public TCollectionItem Add() { return (TCollectionItem)FItemClass.CreateItem(this); }

        /// <summary>A new item of the item class, moved to Index.</summary>
        public TCollectionItem Insert(int Index)
        {
            TCollectionItem item = Add();
            item.Index = Index;
            return item;
        }

        public void Delete(int Index)
        {
            TCollectionItem item = GetItem(Index);
            Notify(item, TCollectionNotification.cnDeleting);
            item.Dispose();
        }

        public virtual void Clear()
        {
            if (FItems.Count == 0) return;
            BeginUpdate();
            try { while (FItems.Count > 0) FItems[FItems.Count - 1].Dispose(); }
            finally { EndUpdate(); }
        }

        public virtual void BeginUpdate() { FUpdateCount++; }

        public virtual void EndUpdate()
        {
            FUpdateCount--;
            Changed();
        }

        public TCollectionItem FindItemID(int ID)
        {
            foreach (TCollectionItem item in FItems) if (item.FID == ID) return item;
            return null;
        }

        /// <summary>Copies another collection's items (each through its Assign).</summary>
        public virtual void Assign(MarshalByRefObject Source)
        {
            TCollection src = Source as TCollection;
            if (src == null) { TPersistentHelper.Assign(this, Source); return; }
            BeginUpdate();
            try
            {
                Clear();
                foreach (TCollectionItem item in src.FItems) Add().Assign(item);
            }
            finally { EndUpdate(); }
        }

        protected internal virtual MarshalByRefObject GetOwner() { return null; }
        public MarshalByRefObject Owner() { return GetOwner(); }

        /// <summary>Tells the collection an item (or, with null, all of them) changed.</summary>
        protected internal virtual void Update(TCollectionItem Item) { }

        protected internal void Changed()
        {
            if (FUpdateCount == 0) Update(null);
        }

        protected internal virtual void Notify(TCollectionItem Item, TCollectionNotification Action) { }

        internal void InsertItem(TCollectionItem Item)
        {
            FItems.Add(Item);
            Item.FCollection = this;
            Item.FID = FNextID++;
            Notify(Item, TCollectionNotification.cnAdded);
            Changed();
        }

        internal void RemoveItem(TCollectionItem Item)
        {
            Notify(Item, TCollectionNotification.cnExtracting);
            FItems.Remove(Item);
            Item.FCollection = null;
            Changed();
        }

        public virtual void Dispose()
        {
            FUpdateCount = 1;
            Clear();
        }

    }

    /// <summary>Delphi's TCollectionItem: an item that belongs to one collection.</summary>
    public partial class TCollectionItem : MarshalByRefObject, IDisposable
    {
        [ComVisible(false), CLSCompliant(false)]
        public partial class CollectionItemClass : ClassReference
        {
            public static CollectionItemClass Instance = new CollectionItemClass();
            public CollectionItemClass() { FInstanceTypeHandle = typeof(TCollectionItem).TypeHandle; }

            /// <summary>Creates an item of this class in Collection.</summary>
            public virtual object CreateItem(TCollection Collection) { return new TCollectionItem(Collection); }
        }

        internal TCollection FCollection;
        internal int FID;
        protected internal bool Disposed_;

        public TCollectionItem(TCollection Collection) { SetCollection(Collection); }

        public TCollection Collection { get { return FCollection; } set { SetCollection(value); } }

        /// <summary>Leaves the current collection and joins Value.</summary>
        protected internal virtual void SetCollection(TCollection Value)
        {
            if (FCollection == Value) return;
            if (FCollection != null) FCollection.RemoveItem(this);
            if (Value != null) Value.InsertItem(this);
        }

        public int Index
        {
            get { return FCollection == null ? -1 : FCollection.FItems.IndexOf(this); }
            set { SetIndex(value); }
        }

        /// <summary>Moves the item to Value within its collection.</summary>
        protected internal virtual void SetIndex(int Value)
        {
            int cur = Index;
            if (cur < 0 || cur == Value) return;
            if (Value < 0 || Value >= FCollection.FItems.Count) throw new EListError(string.Format("List index out of bounds ({0})", Value));
            FCollection.FItems.RemoveAt(cur);
            FCollection.FItems.Insert(Value, this);
            Changed(true);
        }

        /// <summary>Tells the collection this item (or, with AllItems, every item) changed.</summary>
        protected internal void Changed(bool AllItems)
        {
            if (FCollection != null && FCollection.FUpdateCount == 0) FCollection.Update(AllItems ? null : this);
        }

        protected internal virtual string GetDisplayName() { return GetType().Name; }

        protected internal virtual MarshalByRefObject GetOwner() { return FCollection; }

        public virtual void Assign(MarshalByRefObject Source) { TPersistentHelper.Assign(this, Source); }

        /// <summary>Delphi's destructor: the item leaves its collection.</summary>
        public virtual void Dispose()
        {
            if (FCollection != null) SetCollection(null);
        }

    }

    /// <summary>Delphi's TList: an ordered list of object references.</summary>
    public partial class TList : IDisposable
    {
        internal readonly List<object> FList = new List<object>();

        /// <summary>The number of entries; raising it appends nil entries.</summary>
        public int Count
        {
            get { return FList.Count; }
            set
            {
                if (value < 0) throw new EListError(string.Format("List count out of bounds ({0})", value));
                if (value < FList.Count) FList.RemoveRange(value, FList.Count - value);
                while (FList.Count < value) FList.Add(null);
            }
        }

        public object this[int Index]
        {
            get { CheckIndex(Index); return FList[Index]; }
            set { CheckIndex(Index); FList[Index] = value; }
        }

        void CheckIndex(int Index)
        {
            if (Index < 0 || Index >= FList.Count) throw new EListError(string.Format("List index out of bounds ({0})", Index));
        }

        public int Add(object Item) { FList.Add(Item); return FList.Count - 1; }
        public int IndexOf(object Item) { return FList.IndexOf(Item); }

        public virtual void Dispose() { FList.Clear(); }
    }

    /// <summary>Delphi's TObjectList (Contnrs).</summary>
    public partial class TObjectList : TList { }

    /// <summary>Delphi's TOrderedList (Contnrs): the base of TStack, kept in a TList; only the
    /// stack order is used (no TQueue).</summary>
    public abstract partial class TOrderedList : IDisposable
    {
        readonly TList FList = new TList();

        protected internal TList List { get { return FList; } }

        public int Count() { return FList.Count; }

        public object Push(object AItem) { FList.Add(AItem); return AItem; }

        public object Peek()
        {
            if (FList.Count == 0) throw new EListError("List index out of bounds (-1)");
            return FList[FList.Count - 1];
        }

        public object Pop()
        {
            object r = Peek();
            FList.Count = FList.Count - 1;
            return r;
        }

        public virtual void Dispose() { FList.Dispose(); }
    }

    /// <summary>Delphi's TStack (Contnrs): last in, first out.</summary>
    public partial class TStack : TOrderedList { }
}
