// Stand-in for the missing Delphi-for-.NET System unit (Elrevia.Delphi.Units.System): resource
// strings, the current-exception slot, class references, 1-based string routines and the few maths
// routines the first-commit code calls. Also the dynamic-array helper Elrevia.Delphi.ArrayRoutines,
// the type-alias bases TUniqueTypeModifier / TAliasTypeBase, the TypInfo unit class, and TClass as a
// global alias of ClassReference: the callers derive metaclasses from TClass (`class Meta : TClass`)
// and return ClassReference values as TClass, which only the very same type allows. Written from the
// callers.
global using TClass = Elrevia.Delphi.ClassReference;

using System;
using System.Threading;

namespace Elrevia.Delphi.Units
{
    /// <summary>The System unit's ExceptObject function. The unit below holds the slot under the same
    /// name, which a call does not see: callers both call ExceptObject() and assign ExceptObject.</summary>
    public class SystemFunctions { public static object ExceptObject() { return System.CurrentException; } }

    /// <summary>The Delphi System unit.</summary>
    public partial class System : SystemFunctions
    {
        static readonly Thread FMainThread = Thread.CurrentThread;

        // ---- Resource strings: the key is handed back as it is given; nothing is decoded. ----

        public static string LoadResourceString(string key) { return key; }
        public static string LoadResourceString(Type unit, string key) { return key; }
        public static string LoadResString(Type unit, string key) { return key; }
        public static string SourceGateway(Type unit, string key) { return key; }

        // ---- The exception being handled (Delphi's ExceptObject). ----

        /// <summary>The exception object being handled; set by the handlers while they run.</summary>
        public static object CurrentException;
        public static object ExceptionObject { get { return CurrentException; } set { CurrentException = value; } }
        public static new object ExceptObject { get { return CurrentException; } set { CurrentException = value; } }

        public static Thread MainThread() { return FMainThread; }

        // ---- Class references ----

        /// <summary>The metaclass of a type (Delphi's `class of`).</summary>
        public static ClassReference ClassOf(RuntimeTypeHandle handle) { return TObjectHelper.MetaOf(Type.GetTypeFromHandle(handle)); }

        /// <summary>A class-helper cast: the object seen through its helper (Elrevia.Delphi.HelperProxy).</summary>
        public static object HelperCast(object obj, Type helper) { return Elrevia.Delphi.HelperProxy.Wrap(obj); }

        /// <summary>A set read from its ordinal: the low Size bytes of the value.</summary>
        public static uint SetFromOrdinal(uint value, int size, int low, int a, int b)
        {
            return size >= 4 ? value : value & ((1u << (size * 8)) - 1);
        }

        // ---- Strings (1-based, as in Delphi) ----

        /// <summary>Compares two strings ordinally; nil and '' are equal.</summary>
        public static int String_Compare(string a, string b) { return string.CompareOrdinal(a ?? "", b ?? ""); }
        public static int Compare(string a, string b) { return String_Compare(a, b); }

        /// <summary>Count characters from the 1-based Index; an Index below 1 counts as 1.</summary>
        public static string Copy(string S, int Index, int Count)
        {
            if (S == null) return "";
            if (Index < 1) Index = 1;
            if (Index > S.Length || Count <= 0) return "";
            return S.Substring(Index - 1, Math.Min(Count, S.Length - Index + 1));
        }

        /// <summary>Removes Count characters from the 1-based Index.</summary>
        public static void Delete(ref string S, int Index, int Count)
        {
            if (S == null || Index < 1 || Index > S.Length || Count <= 0) return;
            S = S.Remove(Index - 1, Math.Min(Count, S.Length - Index + 1));
        }

        /// <summary>Inserts Source into S before the 1-based Index (clamped to 1..Length+1).</summary>
        public static void Insert(string Source, ref string S, int Index)
        {
            S = S ?? "";
            if (Index < 1) Index = 1; else if (Index > S.Length + 1) Index = S.Length + 1;
            S = S.Insert(Index - 1, Source ?? "");
        }

        /// <summary>The 1-based position of Substr in S, 0 when absent.</summary>
        public static int Pos(string Substr, string S)
        {
            if (string.IsNullOrEmpty(Substr) || S == null) return 0;
            return S.IndexOf(Substr, StringComparison.Ordinal) + 1;
        }

        public static char UpCase(char C) { return C >= 'a' && C <= 'z' ? (char)(C - 32) : C; }
        public static string CharToString(char C) { return C.ToString(); }

        /// <summary>Writes up to MaxLen characters of S, one byte each, into the buffer; the rest
        /// of the buffer is zeroed.</summary>
        public static void StringToBuffer(ref byte[] Buffer, int MaxLen, string S)
        {
            int n = Math.Min(Math.Min(MaxLen, S == null ? 0 : S.Length), Buffer.Length);
            for (int i = 0; i < Buffer.Length; i++) Buffer[i] = i < n ? (byte)S[i] : (byte)0;
        }

        /// <summary>Copies a fixed-size byte buffer into another.</summary>
        public static void CopyBuffer(ref byte[] Dest, byte[] Source)
        {
            if (Dest == null || Dest.Length != Source.Length) Dest = new byte[Source.Length];
            Array.Copy(Source, Dest, Source.Length);
        }

        // ---- Maths ----

        public static double Sin(double X) { return Math.Sin(X); }
        public static double Cos(double X) { return Math.Cos(X); }
        public static double ArcTan(double X) { return Math.Atan(X); }
        public static double Sqrt(double X) { return Math.Sqrt(X); }

        static readonly global::System.Random FRandom = new global::System.Random();
        /// <summary>A random integer in 0..Range-1.</summary>
        public static int Random(int Range) { lock (FRandom) return FRandom.Next(Math.Max(Range, 0)); }
    }
}

namespace Elrevia.Delphi
{
    /// <summary>Delphi's SetLength on dynamic arrays: the kept elements stay, new ones are empty.</summary>
    public static partial class ArrayRoutines
    {
        public static T[] SetLength<T>(T[] A, int NewLength)
        {
            if (NewLength < 0) NewLength = 0;
            Array.Resize(ref A, NewLength);
            return A;
        }
    }

    /// <summary>Base of the classes that mark a distinct type over an existing one (TFileName).</summary>
    public partial class TUniqueTypeModifier { }

    /// <summary>Base of the classes that name an alias of a class-reference type.</summary>
    public partial class TAliasTypeBase { }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The TypInfo unit (only initialised by the code, never called into).</summary>
    public static partial class TypInfo { }
}
