// Stand-in for the missing VCL.NET ComCtrls list view (TCustomListView, TListView, TListItems,
// TListItem, TListColumns, TListColumn, TIconOptions), handed on to a WinForms ListView (the
// control's window): each TListItem owns the ListViewItem that shows it (its Tag leads back),
// each TListColumn a ColumnHeader, and they join the ListView whenever it is made; the view
// style, image lists and icon options set the ListView's, and its selection changes become
// OnSelectItem.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>One entry of a list view: caption, image, sub-items, data and selection.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListItem : MarshalByRefObject
    {
        internal readonly TListItems FOwner;
        internal readonly WinForms.ListViewItem FItem;
        internal readonly TStringList FSubItems;
        internal object FData;

        public TListItem(TListItems AOwner)
        {
            FOwner = AOwner;
            FItem = new WinForms.ListViewItem();
            FItem.Tag = this;
            FSubItems = new TStringList();
            FSubItems.OnChange = SubItemsChanged;
        }

        public int Index { get { return FOwner.FItems.IndexOf(this); } }

        public string Caption { get { return FItem.Text; } set { FItem.Text = value ?? ""; } }
        public int ImageIndex { get { return FItem.ImageIndex; } set { FItem.ImageIndex = value; } }
        public object Data { get { return FData; } set { FData = value; } }
        public TStrings SubItems { get { return FSubItems; } set { FSubItems.Assign(value); } }

        public bool Selected
        {
            get { return FItem.Selected; }
            set { FItem.Selected = value; }
        }

        void SubItemsChanged(object Sender)
        {
            while (FItem.SubItems.Count > 1) FItem.SubItems.RemoveAt(FItem.SubItems.Count - 1);
            for (int i = 0; i < FSubItems.Count; i++) FItem.SubItems.Add(FSubItems[i]);
        }

        /// <summary>Metaclass of the list items.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class ItemClassRef : ClassReference
        {
            public static ItemClassRef Instance = new ItemClassRef();
            public ItemClassRef() { FInstanceTypeHandle = typeof(TListItem).TypeHandle; }
            public virtual object CreateInstance(TListItems AOwner) { return new TListItem(AOwner); }
        }
    }

    /// <summary>The items of a list view, in display order.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListItems : MarshalByRefObject
    {
        internal readonly TCustomListView FOwner;
        internal readonly List<TListItem> FItems = new List<TListItem>();

        public TListItems(TCustomListView AOwner) { FOwner = AOwner; }

        public int Count { get { return FItems.Count; } }
        public TListItem this[int Index] { get { return FItems[Index]; } }

        /// <summary>A new item at the end.</summary>
        public TListItem Add()
        {
            TListItem Item = FOwner.CreateListItem();
            FItems.Add(Item);
            if (FOwner.HandleAllocated()) FOwner.ListViewControl.Items.Add(Item.FItem);
            return Item;
        }

        public void Delete(int Index)
        {
            TListItem Item = FItems[Index];
            FItems.RemoveAt(Index);
            // Deleting an item here raises no event, whereas the VCL list view fires its
            // OnDeletion event for each item it deletes.
            if (Item.FItem.ListView != null) Item.FItem.Remove();
        }

        public void Clear()
        {
            BeginUpdate();
            try { while (FItems.Count > 0) Delete(FItems.Count - 1); }
            finally { EndUpdate(); }
        }

        public void BeginUpdate() { if (FOwner.HandleAllocated()) FOwner.ListViewControl.BeginUpdate(); }
        public void EndUpdate() { if (FOwner.HandleAllocated()) FOwner.ListViewControl.EndUpdate(); }
    }

    /// <summary>A column of a report-style list view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListColumn : TCollectionItem
    {
        internal readonly WinForms.ColumnHeader FHeader = new WinForms.ColumnHeader();

        public TListColumn(TCollection Collection) : base(Collection)
        {
            FHeader.Width = 50;
            TListColumns Columns = Collection as TListColumns;
            if (Columns != null && Columns.FOwner.HandleAllocated()) Columns.FOwner.ListViewControl.Columns.Add(FHeader);
        }

        public string Caption { get { return FHeader.Text; } set { FHeader.Text = value ?? ""; } }
        public int Width { get { return FHeader.Width; } set { FHeader.Width = value; } }

        public override void Dispose()
        {
            if (FHeader.ListView != null) FHeader.ListView.Columns.Remove(FHeader);
            base.Dispose();
        }

        [ComVisible(false), CLSCompliant(false)]
        public class ListColumnClass : TCollectionItem.CollectionItemClass
        {
            public static new ListColumnClass Instance = new ListColumnClass();
            public ListColumnClass() { FInstanceTypeHandle = typeof(TListColumn).TypeHandle; FClassParent = TCollectionItem.CollectionItemClass.Instance; }
            public override object CreateItem(TCollection Collection) { return new TListColumn(Collection); }
        }
    }

    /// <summary>The columns of a list view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListColumns : TCollection
    {
        internal readonly TCustomListView FOwner;

        public TListColumns(TCustomListView AOwner) : base(TListColumn.ListColumnClass.Instance) { FOwner = AOwner; }

        public new TListColumn this[int Index] { get { return (TListColumn)GetItem(Index); } }
        public new TListColumn Add() { return (TListColumn)base.Add(); }

        protected internal override MarshalByRefObject GetOwner() { return FOwner; }
    }

    /// <summary>How a list view lays out its icons.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TIconOptions : MarshalByRefObject
    {
        internal readonly TCustomListView FListView;
        internal bool FAutoArrange;

        public TIconOptions(TCustomListView AOwner) { FListView = AOwner; }

        public bool AutoArrange
        {
            get { return FAutoArrange; }
            set
            {
                FAutoArrange = value;
                if (FListView.HandleAllocated()) FListView.ListViewControl.AutoArrange = value;
            }
        }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TCustomListView : TWinControl
    {
        internal TListItems FListItems;
        internal TListColumns FListColumns;
        internal TIconOptions FIconOptions;
        internal TViewStyle FViewStyle;
        internal TCustomImageList FLargeImages, FSmallImages;
        internal bool FReadOnly;
        internal TLVSelectItemEvent FOnSelectItem;

        public TCustomListView(Component AOwner) : base(AOwner)
        {
            FListItems = new TListItems(this);
            FListColumns = new TListColumns(this);
            FIconOptions = new TIconOptions(this);
        }

        protected internal override WinForms.Control CreateWinControl(TCreateParams Params) { return new WinForms.ListView(); }

        /// <summary>Sets the new ListView up as the list view is, with its columns and items.</summary>
        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            WinForms.ListView v = ListViewControl;
            // HideSelection is always turned off here, so the selection stays shown when the
            // control loses focus; the VCL list view instead has a HideSelection property that
            // defaults to true.
            v.HideSelection = false;
            // Only one item can ever be selected, since this stub has no MultiSelect property,
            // unlike the VCL list view, where MultiSelect can be switched on.
            v.MultiSelect = false;
            v.View = WinView(FViewStyle);
            v.LabelEdit = !FReadOnly;
            v.AutoArrange = FIconOptions.FAutoArrange;
            v.LargeImageList = FLargeImages == null ? null : FLargeImages.WinImages;
            v.SmallImageList = FSmallImages == null ? null : FSmallImages.WinImages;
            for (int i = 0; i < FListColumns.Count; i++) v.Columns.Add(FListColumns[i].FHeader);
            foreach (TListItem Item in FListItems.FItems) v.Items.Add(Item.FItem);
            v.ItemSelectionChanged += ItemSelectionChanged;
        }

        /// <summary>Takes the items and columns back from the ListView before it goes.</summary>
        protected internal override void DestroyWnd()
        {
            if (HandleAllocated())
            {
                ListViewControl.ItemSelectionChanged -= ItemSelectionChanged;
                ListViewControl.Items.Clear();
                ListViewControl.Columns.Clear();
            }
            base.DestroyWnd();
        }

        static WinForms.View WinView(TViewStyle Style)
        {
            return Style == TViewStyle.vsIcon ? WinForms.View.LargeIcon
                : Style == TViewStyle.vsSmallIcon ? WinForms.View.SmallIcon
                : Style == TViewStyle.vsList ? WinForms.View.List : WinForms.View.Details;
        }

        internal WinForms.ListView ListViewControl { get { return (WinForms.ListView)WinControl; } }

        public TListItems Items { get { return FListItems; } }
        public TListColumns Columns { get { return FListColumns; } }
        public TIconOptions IconOptions { get { return FIconOptions; } }

        public TViewStyle ViewStyle
        {
            get { return FViewStyle; }
            set
            {
                FViewStyle = value;
                if (HandleAllocated()) ListViewControl.View = WinView(value);
            }
        }

        public TCustomImageList LargeImages
        {
            get { return FLargeImages; }
            set
            {
                FLargeImages = value;
                if (HandleAllocated()) ListViewControl.LargeImageList = value == null ? null : value.WinImages;
                if (value != null) value.FreeNotification(this);
            }
        }

        public TCustomImageList SmallImages
        {
            get { return FSmallImages; }
            set
            {
                FSmallImages = value;
                if (HandleAllocated()) ListViewControl.SmallImageList = value == null ? null : value.WinImages;
                if (value != null) value.FreeNotification(this);
            }
        }

        public bool ReadOnly
        {
            get { return FReadOnly; }
            set { FReadOnly = value; if (HandleAllocated()) ListViewControl.LabelEdit = !value; }
        }

        /// <summary>The first selected item (null when none); setting it selects only that item.</summary>
        public TListItem Selected
        {
            get
            {
                foreach (TListItem Item in FListItems.FItems) if (Item.Selected) return Item;
                return null;
            }
            set
            {
                foreach (TListItem Item in FListItems.FItems)
                    if (Item != value && Item.Selected) Item.Selected = false;
                if (value != null) value.Selected = true;
            }
        }

        public int ItemIndex
        {
            get { TListItem s = Selected; return s == null ? -1 : s.Index; }
            set { Selected = value >= 0 && value < FListItems.Count ? FListItems[value] : null; }
        }

        public void Clear() { FListItems.Clear(); }

        protected internal virtual TListItem CreateListItem()
        {
            return (TListItem)TListItem.ItemClassRef.Instance.CreateInstance(FListItems);
        }

        protected internal virtual void DoSelectItem(TListItem Item, bool Selected)
        {
            if (FOnSelectItem != null) FOnSelectItem(this, Item, Selected);
        }

        void ItemSelectionChanged(object Sender, WinForms.ListViewItemSelectionChangedEventArgs e)
        {
            TListItem Item = e.Item == null ? null : e.Item.Tag as TListItem;
            if (Item != null) DoSelectItem(Item, e.IsSelected);
        }

        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation != TOperation.opRemove) return;
            if (AComponent == FLargeImages) LargeImages = null;
            if (AComponent == FSmallImages) SmallImages = null;
        }

        public event TLVSelectItemEvent OnSelectItem { add { FOnSelectItem += value; } remove { FOnSelectItem -= value; } }
        public TLVSelectItemEvent get_OnSelectItem() { return FOnSelectItem; }
        public void set_OnSelectItem(TLVSelectItemEvent Value) { FOnSelectItem = Value; }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListView : TCustomListView
    {
        public TListView(Component AOwner) : base(AOwner) { }
    }

    /// <summary>The link between a list view and its action.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListViewActionLink : TControlActionLink
    {
        public TListViewActionLink(object AClient) : base(AClient) { }
    }

    /// <summary>Walks a list view's items.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TListItemsEnumerator { }

    /// <summary>The window procedures of a list view's header and edit windows.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TLVInstances { }

    /// <summary>A work area of a list view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TWorkArea { }

    /// <summary>The work areas of a list view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TWorkAreas { }
}
