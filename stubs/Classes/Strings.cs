// Stand-in for the missing Delphi Classes unit string lists (Elrevia.Vcl.TStrings, TStringList,
// TStringListSortCompare): the abstract list of strings with attached objects that controls'
// Lines/Items descend from, and the list that keeps its strings itself. Written from the callers
// (the CAD text shape, the action manager, the dialogs, the value list editor, the rich edit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public partial class EStringListError : Exception { public EStringListError(string message) : base(message) { } }

    public delegate int TStringListSortCompare(TStringList List, int Index1, int Index2);

    /// <summary>Delphi's TStrings: descendants store the strings (Get, GetCount, Put, Insert,
    /// Delete, Clear, GetObject, PutObject); the rest is built on those.</summary>
    public abstract partial class TStrings : MarshalByRefObject, IDisposable
    {
        /// <summary>Delphi's sLineBreak: the Text property joins and splits lines with it.</summary>
        public const string LineBreak = "\r\n";

        int FUpdateCount;

        protected internal int UpdateCount { get { return FUpdateCount; } }

        protected internal abstract string Get(int Index);
        protected internal abstract int GetCount();
        protected internal virtual object GetObject(int Index) { return null; }
        protected internal virtual void PutObject(int Index, object AObject) { }

        protected internal virtual void Put(int Index, string S)
        {
            object o = GetObject(Index);
            Delete(Index);
            InsertObject(Index, S, o);
        }

        /// <summary>Called with true when the first BeginUpdate starts and false when the last
        /// EndUpdate ends.</summary>
        protected internal virtual void SetUpdateState(bool Updating) { }

        public abstract void Clear();
        public abstract void Delete(int Index);
        public abstract void Insert(int Index, string S);

        public virtual void InsertObject(int Index, string S, object AObject)
        {
            Insert(Index, S);
            PutObject(Index, AObject);
        }

        public int Count { get { return GetCount(); } }

        public string this[int Index] { get { return Get(Index); } set { Put(Index, value); } }
        public string get_Strings(int Index) { return Get(Index); }
        public void set_Strings(int Index, string Value) { Put(Index, Value); }
        public object get_Objects(int Index) { return GetObject(Index); }
        public void set_Objects(int Index, object Value) { PutObject(Index, Value); }

        /// <summary>The name part of line Index ('' when it has no '=').</summary>
        public string get_Names(int Index) { return ExtractName(Get(Index)); }

        /// <summary>The part after the '=' of the Name=Value line whose name is Name ('' if none).</summary>
        public string get_Values(string Name)
        {
            int i = IndexOfName(Name);
            if (i < 0) return "";
            string s = Get(i);
            return s.Substring(s.IndexOf('=') + 1);
        }

        public virtual int Add(string S)
        {
            int r = GetCount();
            Insert(r, S);
            return r;
        }

        public virtual int AddObject(string S, object AObject)
        {
            int r = Add(S);
            PutObject(r, AObject);
            return r;
        }

        public void Append(string S) { Add(S); }

        public void BeginUpdate()
        {
            if (FUpdateCount == 0) SetUpdateState(true);
            FUpdateCount++;
        }

        public void EndUpdate()
        {
            FUpdateCount--;
            if (FUpdateCount == 0) SetUpdateState(false);
        }

        /// <summary>Copies the strings and objects of another TStrings; other sources go through
        /// the TPersistent assignment.</summary>
        public virtual void Assign(MarshalByRefObject Source)
        {
            TStrings src = Source as TStrings;
            if (src == null) { TPersistentHelper.Assign(this, Source); return; }
            BeginUpdate();
            try
            {
                Clear();
                for (int i = 0; i < src.GetCount(); i++) AddObject(src.Get(i), src.GetObject(i));
            }
            finally { EndUpdate(); }
        }

        public virtual void Exchange(int Index1, int Index2)
        {
            BeginUpdate();
            try
            {
                string s = Get(Index1); object o = GetObject(Index1);
                Put(Index1, Get(Index2)); PutObject(Index1, GetObject(Index2));
                Put(Index2, s); PutObject(Index2, o);
            }
            finally { EndUpdate(); }
        }

        public virtual void Move(int CurIndex, int NewIndex)
        {
            if (CurIndex == NewIndex) return;
            BeginUpdate();
            try
            {
                string s = Get(CurIndex); object o = GetObject(CurIndex);
                Delete(CurIndex);
                InsertObject(NewIndex, s, o);
            }
            finally { EndUpdate(); }
        }

        /// <summary>Index of the first line equal to S, ignoring case; -1 if none.</summary>
        public virtual int IndexOf(string S)
        {
            for (int i = 0; i < GetCount(); i++)
                if (string.Equals(Get(i), S, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        /// <summary>Index of the first Name=Value line whose name is Name, ignoring case; -1 if none.</summary>
        public virtual int IndexOfName(string Name)
        {
            for (int i = 0; i < GetCount(); i++)
            {
                string s = Get(i);
                int p = s.IndexOf('=');
                if (p >= 0 && string.Equals(s.Substring(0, p), Name, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public int IndexOfObject(object AObject)
        {
            for (int i = 0; i < GetCount(); i++)
                if (Equals(GetObject(i), AObject)) return i;
            return -1;
        }

        /// <summary>The name part of a Name=Value line ('' when it has no '=').</summary>
        public string ExtractName(string S)
        {
            int p = S == null ? -1 : S.IndexOf('=');
            return p < 0 ? "" : S.Substring(0, p);
        }

        /// <summary>The lines, each followed by a line break; set: splits at CR LF, LF or CR.</summary>
        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < GetCount(); i++) sb.Append(Get(i)).Append(LineBreak);
                return sb.ToString();
            }
            set
            {
                BeginUpdate();
                try
                {
                    Clear();
                    string s = value ?? "";
                    int start = 0;
                    while (start < s.Length)
                    {
                        int p = start;
                        while (p < s.Length && s[p] != '\r' && s[p] != '\n') p++;
                        Add(s.Substring(start, p - start));
                        if (p < s.Length && s[p] == '\r') p++;
                        if (p < s.Length && s[p] == '\n') p++;
                        start = p;
                    }
                }
                finally { EndUpdate(); }
            }
        }

        /// <summary>Reads the rest of the stream as text in the given encoding (a byte-order mark
        /// for it is skipped).</summary>
        public virtual void LoadFromStream(TStream Stream, Encoding Encoding)
        {
            byte[] b = new byte[Stream.Size - Stream.Position];
            int n = 0, r;
            while (n < b.Length && (r = Stream.Read(b, n, b.Length - n)) > 0) n += r;
            byte[] pre = Encoding.GetPreamble();
            int skip = pre.Length > 0 && n >= pre.Length && StartsWith(b, pre) ? pre.Length : 0;
            Text = Encoding.GetString(b, skip, n - skip);
        }

        public virtual void SaveToStream(TStream Stream, Encoding Encoding)
        {
            byte[] b = Encoding.GetBytes(Text);
            Stream.Write(b, 0, b.Length);
        }

        static bool StartsWith(byte[] b, byte[] pre)
        {
            for (int i = 0; i < pre.Length; i++) if (b[i] != pre[i]) return false;
            return true;
        }

        public virtual void Dispose() { }
    }

    /// <summary>Delphi's TStringList: keeps the strings and their objects in order, and tells
    /// OnChanging/OnChange around each change.</summary>
    public partial class TStringList : TStrings
    {
        struct Entry { public string S; public object O; }
        readonly List<Entry> FList = new List<Entry>();

        public TNotifyEvent OnChange;
        public TNotifyEvent OnChanging;

        public TNotifyEvent get_OnChange() { return OnChange; }
        public void set_OnChange(TNotifyEvent Value) { OnChange = Value; }
        public TNotifyEvent get_OnChanging() { return OnChanging; }
        public void set_OnChanging(TNotifyEvent Value) { OnChanging = Value; }

        protected internal virtual void Changing()
        {
            if (UpdateCount == 0 && OnChanging != null) OnChanging(this);
        }

        protected internal virtual void Changed()
        {
            if (UpdateCount == 0 && OnChange != null) OnChange(this);
        }

        protected internal override void SetUpdateState(bool Updating)
        {
            if (Updating) Changing(); else Changed();
        }

        void CheckIndex(int Index, int Limit)
        {
            if (Index < 0 || Index > Limit) throw new EStringListError(string.Format("List index out of bounds ({0})", Index));
        }

        protected internal override string Get(int Index) { CheckIndex(Index, FList.Count - 1); return FList[Index].S; }
        protected internal override int GetCount() { return FList.Count; }
        protected internal override object GetObject(int Index) { CheckIndex(Index, FList.Count - 1); return FList[Index].O; }

        protected internal override void Put(int Index, string S)
        {
            CheckIndex(Index, FList.Count - 1);
            Changing();
            FList[Index] = new Entry { S = S, O = FList[Index].O };
            Changed();
        }

        protected internal override void PutObject(int Index, object AObject)
        {
            CheckIndex(Index, FList.Count - 1);
            Changing();
            FList[Index] = new Entry { S = FList[Index].S, O = AObject };
            Changed();
        }

        /// <summary>Stores a new line at Index.</summary>
        protected internal virtual void InsertItem(int Index, string S, object AObject)
        {
            Changing();
            FList.Insert(Index, new Entry { S = S, O = AObject });
            Changed();
        }

        public override void Insert(int Index, string S) { InsertObject(Index, S, null); }

        public override void InsertObject(int Index, string S, object AObject)
        {
            CheckIndex(Index, FList.Count);
            InsertItem(Index, S, AObject);
        }

        public override void Delete(int Index)
        {
            CheckIndex(Index, FList.Count - 1);
            Changing();
            FList.RemoveAt(Index);
            Changed();
        }

        public override void Clear()
        {
            if (FList.Count == 0) return;
            Changing();
            FList.Clear();
            Changed();
        }

        public override void Exchange(int Index1, int Index2)
        {
            CheckIndex(Index1, FList.Count - 1);
            CheckIndex(Index2, FList.Count - 1);
            Changing();
            ExchangeItems(Index1, Index2);
            Changed();
        }

        void ExchangeItems(int Index1, int Index2)
        {
            Entry t = FList[Index1];
            FList[Index1] = FList[Index2];
            FList[Index2] = t;
        }

        /// <summary>Sorts the lines with a compare function over their indexes (a quicksort, as
        /// Delphi's: the order of equal lines is not kept).</summary>
        public virtual void CustomSort(TStringListSortCompare Compare)
        {
            if (FList.Count <= 1) return;
            Changing();
            QuickSort(0, FList.Count - 1, Compare);
            Changed();
        }

        void QuickSort(int L, int R, TStringListSortCompare SCompare)
        {
            while (L < R)
            {
                int I = L, J = R, P = (L + R) >> 1;
                do
                {
                    while (SCompare(this, I, P) < 0) I++;
                    while (SCompare(this, J, P) > 0) J--;
                    if (I <= J)
                    {
                        if (I != J) ExchangeItems(I, J);
                        if (P == I) P = J; else if (P == J) P = I;
                        I++; J--;
                    }
                } while (I <= J);
                if (L < J) QuickSort(L, J, SCompare);
                L = I;
            }
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        public partial class Meta : ClassReference
        {
            public static TStringList.Meta Instance = new TStringList.Meta();
            public Meta() { FInstanceTypeHandle = typeof(TStringList).TypeHandle; }
        }
    }
}
