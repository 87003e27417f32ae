// Stand-in for the missing VCL.NET ComCtrls pieces under the first-commit TCustomComboBoxEx: its
// extended items (TComboExItems / TComboExItem: caption, image, data), its Items strings over
// them (TComboBoxExStrings), the holder of its window procedure (TComboExInstance), the
// auto-complete options and the shell auto-complete COM interfaces with the string enumerator
// handed to them. The items are kept here; a change is mirrored into the combo's WinForms list.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public enum TAutoCompleteOption : byte { acoAutoSuggest, acoAutoAppend, acoSearch, acoFilterPrefixes, acoUseTab, acoUpDownKeyDropsList, acoRtlReading }

    [Flags, TSetElementType(typeof(TAutoCompleteOption))]
    public enum TAutoCompleteOptions : byte
    {
        acoAutoSuggest = 1, acoAutoAppend = 2, acoSearch = 4, acoFilterPrefixes = 8,
        acoUseTab = 16, acoUpDownKeyDropsList = 32, acoRtlReading = 64
    }

    /// <summary>An item of a combo box ex.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TComboExItem : TCollectionItem
    {
        internal string FCaption = "";
        internal int FImageIndex = -1;
        internal object FData;

        public TComboExItem(TCollection Collection) : base(Collection) { }

        public string Caption { get { return FCaption; } set { FCaption = value ?? ""; Changed(false); } }
        public int ImageIndex { get { return FImageIndex; } set { FImageIndex = value; Changed(false); } }
        public object Data { get { return FData; } set { FData = value; } }

        public override void Assign(MarshalByRefObject Source)
        {
            TComboExItem Src = Source as TComboExItem;
            if (Src == null) { base.Assign(Source); return; }
            FCaption = Src.FCaption;
            FImageIndex = Src.FImageIndex;
            FData = Src.FData;
            Changed(false);
        }

        /// <summary>Metaclass of the combo box ex items.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class ItemClassHolder : TCollectionItem.CollectionItemClass
        {
            public static ItemClassHolder SharedInstance = new ItemClassHolder();
            public ItemClassHolder() { FInstanceTypeHandle = typeof(TComboExItem).TypeHandle; FClassParent = TCollectionItem.CollectionItemClass.Instance; }
            public override object CreateItem(TCollection Collection) { return new TComboExItem(Collection); }
        }
    }

    /// <summary>The items of a combo box ex, mirrored into its window's list.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TComboExItems : TCollection
    {
        internal readonly TCustomCombo FComboBox;

        public TComboExItems(TCustomCombo AComboBox) : base(TComboExItem.ItemClassHolder.SharedInstance) { FComboBox = AComboBox; }

        public new TComboExItem this[int Index] { get { return (TComboExItem)GetItem(Index); } }
        public new TComboExItem Add() { return (TComboExItem)base.Add(); }

        protected internal override MarshalByRefObject GetOwner() { return FComboBox; }

        /// <summary>Puts item Index's caption into the window's list.</summary>
        public void SetItem(int Index)
        {
            System.Windows.Forms.ComboBox Combo = FComboBox == null ? null : FComboBox.Combo;
            if (Combo == null) return;
            while (Combo.Items.Count <= Index) Combo.Items.Add("");
            Combo.Items[Index] = this[Index].Caption;
        }

        /// <summary>One item changed: its entry is renewed; several: the list is rebuilt.</summary>
        protected internal override void Update(TCollectionItem Item)
        {
            System.Windows.Forms.ComboBox Combo = FComboBox == null ? null : FComboBox.Combo;
            if (Combo == null) return;
            if (Item != null) { SetItem(Item.Index); return; }
            Combo.Items.Clear();
            for (int i = 0; i < Count; i++) Combo.Items.Add(this[i].Caption);
        }
    }

    /// <summary>The Items strings of a combo box ex: the captions (and data) of its ItemsEx.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TComboBoxExStrings : TCustomComboBoxStrings
    {
        internal readonly TComboExItems FItems;

        public TComboBoxExStrings(TCustomCombo AOwner) { FItems = new TComboExItems(AOwner); }

        protected internal override string Get(int Index) { return FItems[Index].Caption; }
        protected internal override int GetCount() { return FItems.Count; }
        protected internal override object GetObject(int Index) { return FItems[Index].Data; }
        protected internal override void PutObject(int Index, object AObject) { FItems[Index].Data = AObject; }
        protected internal override void Put(int Index, string S) { FItems[Index].Caption = S; }
        public override void Clear() { FItems.Clear(); }
        public override void Delete(int Index) { FItems.Delete(Index); }

        public override void InsertObject(int Index, string S, object AObject)
        {
            TComboExItem Item = (TComboExItem)FItems.Insert(Index);
            Item.FData = AObject;
            Item.Caption = S;
        }

        /// <summary>Metaclass of the combo box ex strings.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class StringsHolder : TCustomComboBoxStrings.ItemsClassRef
        {
            public static StringsHolder SharedInstance = new StringsHolder();
            public StringsHolder() { FInstanceTypeHandle = typeof(TComboBoxExStrings).TypeHandle; FClassParent = TCustomComboBoxStrings.ItemsClassRef.Instance; }
            public override object CreateInstance() { return new TComboBoxExStrings(null); }
        }
    }

    /// <summary>Holds the window procedure that a combo box ex puts on its inner combo window.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TComboExInstance
    {
        internal TFNWndProc FHandle;
        public TFNWndProc get_Handle() { return FHandle; }
        public void set_Handle(TFNWndProc Value) { FHandle = Value; }
    }

    /// <summary>The shell's string enumerator interface (IEnumString).</summary>
    [ComImport, Guid("00000101-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumString
    {
        [PreserveSig]
        int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] rgelt, IntPtr pceltFetched);
        [PreserveSig]
        int Skip(int celt);
        void Reset();
        void Clone(out IEnumString ppenum);
    }

    /// <summary>The shell's auto-complete object (IAutoComplete).</summary>
    [ComImport, Guid("00BB2762-6A77-11D0-A535-00C04FD7D062"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAutoComplete
    {
        void Init(uint hwndEdit, IEnumString punkACL, IntPtr pwszRegKeyPath, IntPtr pwszQuickComplete);
        void Enable(LongBool fEnable);
    }

    /// <summary>The shell's auto-complete object with options (IAutoComplete2).</summary>
    [ComImport, Guid("EAC04BC0-3791-11D2-BB95-0060977B464C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAutoComplete2 : IAutoComplete
    {
        new void Init(uint hwndEdit, IEnumString punkACL, IntPtr pwszRegKeyPath, IntPtr pwszQuickComplete);
        new void Enable(LongBool fEnable);
        void SetOptions(uint dwFlag);
    }

    /// <summary>Hands the auto-complete object the captions of a combo box ex's items, in order.</summary>
    public partial class ItemsStringEnumerator : IEnumString
    {
        readonly TComboExItems FItems;
        int FIndex;

        public ItemsStringEnumerator(TComboExItems Items) { FItems = Items; }

        public int Next(int celt, string[] rgelt, IntPtr pceltFetched)
        {
            int n = 0;
            while (n < celt && FIndex < FItems.Count) rgelt[n++] = FItems[FIndex++].Caption;
            if (pceltFetched != IntPtr.Zero) Marshal.WriteInt32(pceltFetched, n);
            return n == celt ? 0 : 1;
        }

        public int Skip(int celt)
        {
            FIndex = Math.Min(FItems.Count, FIndex + celt);
            return FIndex < FItems.Count ? 0 : 1;
        }

        public void Reset() { FIndex = 0; }

        public void Clone(out IEnumString ppenum)
        {
            ItemsStringEnumerator e = new ItemsStringEnumerator(FItems);
            e.FIndex = FIndex;
            ppenum = e;
        }
    }
}
