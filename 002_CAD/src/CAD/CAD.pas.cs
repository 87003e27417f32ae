/*
 * Holds plain value records for layers, integer and floating-point offsets, points, rectangles,
 * point pairs and a direction paired with a point, plus TUserData, an ordered list of string
 * key/value entries kept in one array. Every type's static constructor forces the class
 * constructor of CAD.Units.CAD to run first. TUserData gets an empty, non-null array at
 * construction, and every method reads its Length without a null check. Lookups scan the array
 * from index 0 with an ordinal comparison that treats null as empty and stop at the first match.
 * Adding and deleting resize the array by one, and bulk setters copy entries into this instance's
 * own array.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Delphi;
namespace CAD
{
    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct LayerRec
    {
        public string LayerName;
        public Int32 LayerId;
        public bool Visible;

        /// <summary>
        /// RunClassConstructor makes sure the CAD unit's static initialization has run before this
        /// record is first used, whichever record or class is touched first.
        /// </summary>
        static LayerRec()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct TDxDy
    {
        public Int32 Dx;
        public Int32 Dy;

        static TDxDy()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct TMyPoint
    {
        public Single X;
        public Single Y;

        static TMyPoint()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    /// <summary>
    /// Element type of TUserData's array; the copying methods assign Key and Value separately into
    /// existing slots.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct UserDataEntry
    {
        public string Key;
        public string Value;

        static UserDataEntry()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct MyXy
    {
        public Single dx;
        public Single dy;

        static MyXy()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct TDirAndPoint
    {
        public Tdirections Dir;
        public TMyPoint Apoint;

        static TDirAndPoint()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct TMyRect
    {
        public Single Left;
        public Single Top;
        public Single Right;
        public Single Bottom;

        static TMyRect()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    [StructLayout(LayoutKind.Auto)]
    public struct TwoPoint
    {
        public TMyPoint StartPoint;
        public TMyPoint EndPoint;

        static TwoPoint()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }

    [TUnitName("CAD")]
    public partial class TUserData
    {
        /// <summary>
        /// Starts as an empty array from the constructor; Array.Resize in the other methods always
        /// leaves a non-null array, which the Length reads depend on.
        /// </summary>
        internal UserDataEntry[] FUserDataRecord;

        /// <summary>
        /// Nulls become "" before the ordinal compare, so a null key and an empty key match each
        /// other, while "a" and "A" differ because the compare is case-sensitive.
        /// </summary>
        private static Int32 CompareStr(string S1, string S2)
        {
            return String.CompareOrdinal(S1 == null ? "" : S1, S2 == null ? "" : S2);
        }

        /// <summary>
        /// Copies entries instead of keeping NewValue, so later edits to the caller's array do not
        /// reach this instance; a null NewValue yields an empty record.
        /// </summary>
        internal void SetUserDataRecord(UserDataEntry[] NewValue)
        {
            {
                TUserData _ref = this;
                // The "- 1 + 1" cancels out, so the new length equals NewValue's length, or 0 for
                // null.
                Array.Resize(ref _ref.FUserDataRecord, (NewValue != null ? NewValue.Length : 0) - 1 + 1);
            }
            // Loop idiom used throughout: g1 is the index and g2 is turned from the last index
            // into an iteration count, so the do/while runs exactly Length times, and the g2 >= g1
            // guard skips it for an empty array.
            Int32 g1, g2;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    FUserDataRecord[g1].Key = NewValue[g1].Key;
                    FUserDataRecord[g1].Value = NewValue[g1].Value;
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
        }

        /// <summary>
        /// Leaves FUserDataRecord as a fresh zero-length array; the copy branch is skipped because
        /// the field is still null here.
        /// </summary>
        public TUserData()
        {
            {
                TUserData _ref = this;
                UserDataEntry[] _val = new UserDataEntry[0];
                if (_ref.FUserDataRecord != null && _val != null)
                {
                    Array.Copy(_ref.FUserDataRecord, _val, ((Int32)(0)) < _ref.FUserDataRecord.Length ? ((Int32)(0)) : _ref.FUserDataRecord.Length);
                }
                _ref.FUserDataRecord = _val;
            }
        }

        /// <summary>
        /// Keys stay unique through this method: an existing key, compared via CompareStr, makes it
        /// return false without changing the stored value.
        /// </summary>
        public bool AddKeyandValue([In] string AKey, [In] string AValue)
        {
            Int32 g1, g2;
            bool Result;
            bool repeatFlag = false;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (CompareStr(FUserDataRecord[g1].Key, AKey) == 0)
                    {
                        repeatFlag = true;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            if (!repeatFlag)
            {
                {
                    TUserData _ref = this;
                    UserDataEntry[] _val = FUserDataRecord;
                    // Grows the array by one; with keys "a","b" the length becomes 3 and the new
                    // entry goes to index 2, the last slot.
                    Array.Resize(ref _ref.FUserDataRecord, FUserDataRecord.Length - 1 + 2);
                    if (_ref.FUserDataRecord != null && _val != null)
                    {
                        Array.Copy(_val, _ref.FUserDataRecord, ((Int32)(_val.Length)) < _ref.FUserDataRecord.Length ? ((Int32)(_val.Length)) : _ref.FUserDataRecord.Length);
                    }
                }
                FUserDataRecord[FUserDataRecord.Length - 1].Key = AKey;
                FUserDataRecord[FUserDataRecord.Length - 1].Value = AValue;
                Result = true;
            }
            else
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Same copy as SetUserDataRecord but from another instance; Source must be non-null, since
        /// Source.UserDataRecord is read directly.
        /// </summary>
        public void Assign(TUserData Source)
        {
            {
                TUserData _ref = this;
                Array.Resize(ref _ref.FUserDataRecord, (Source.UserDataRecord != null ? Source.UserDataRecord.Length : 0) - 1 + 1);
            }
            Int32 g1, g2;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    FUserDataRecord[g1].Key = Source.UserDataRecord[g1].Key;
                    FUserDataRecord[g1].Value = Source.UserDataRecord[g1].Value;
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
        }

        /// <summary>
        /// Updates only an existing entry; a missing key returns false and adds nothing.
        /// </summary>
        public bool ChangeValueByKey([In] string AKey, string AValue)
        {
            Int32 g1, g2;
            bool Result;
            Result = false;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (CompareStr(FUserDataRecord[g1].Key, AKey) == 0)
                    {
                        FUserDataRecord[g1].Value = AValue;
                        Result = true;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            return Result;
        }

        /// <summary>
        /// Replaces the array with a new empty one, so GetCount returns 0 afterwards.
        /// </summary>
        public void ClearAll()
        {
            {
                TUserData _ref = this;
                UserDataEntry[] _val = new UserDataEntry[0];
                if (_ref.FUserDataRecord != null && _val != null)
                {
                    Array.Copy(_ref.FUserDataRecord, _val, ((Int32)(0)) < _ref.FUserDataRecord.Length ? ((Int32)(0)) : _ref.FUserDataRecord.Length);
                }
                _ref.FUserDataRecord = _val;
            }
        }

        /// <summary>
        /// Finds the first entry whose key matches, or keeps Index at -1 and returns false.
        /// </summary>
        public bool DeleteRecordByKey(string AKey)
        {
            Int32 g1, g2, Index;
            bool Result;
            Result = false;
            Index = -1;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (CompareStr(FUserDataRecord[g1].Key, AKey) == 0)
                    {
                        Index = g1;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            if (Index > -1)
            {
                g1 = Index;
                // Shifts later entries left one place over the removed one: with keys a,b,c and
                // Index 1, g2 is 1, slot 2 moves to slot 1, and the resize below leaves a,c.
                // Deleting the last entry skips the shift and only truncates.
                g2 = FUserDataRecord.Length - 1 - 1;
                if (g2 >= g1)
                {
                    g2 = (g2 - g1) + 1;
                    do
                    {
                        FUserDataRecord[g1].Key = FUserDataRecord[g1 + 1].Key;
                        FUserDataRecord[g1].Value = FUserDataRecord[g1 + 1].Value;
                        g1 = g1 + 1;
                    }
                    while (--g2 != 0);
                }
                {
                    TUserData _ref = this;
                    UserDataEntry[] _val = FUserDataRecord;
                    Array.Resize(ref _ref.FUserDataRecord, FUserDataRecord.Length - 1);
                    if (_ref.FUserDataRecord != null && _val != null)
                    {
                        Array.Copy(_val, _ref.FUserDataRecord, ((Int32)(_val.Length)) < _ref.FUserDataRecord.Length ? ((Int32)(_val.Length)) : _ref.FUserDataRecord.Length);
                    }
                }
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Number of entries, because the "- 1 + 1" cancels.
        /// </summary>
        public Int32 GetCount()
        {
            Int32 Result;
            Result = FUserDataRecord.Length - 1 + 1;
            return Result;
        }

        /// <summary>
        /// Returns "" for a negative ANo or one at or past the count; with three entries, ANo 2
        /// gives the third key and ANo 3 gives "".
        /// </summary>
        public string GetKeyByNo([In] Int32 ANo)
        {
            Int32 g1, g2;
            string Result;
            Result = "";
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (g1 == ANo)
                    {
                        Result = FUserDataRecord[g1].Key;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            return Result;
        }

        /// <summary>
        /// A missing key and a stored empty value both return "", so callers cannot tell them apart
        /// here.
        /// </summary>
        public string GetValueByKey([In] string AKey)
        {
            Int32 g1, g2;
            string Result;
            Result = "";
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (CompareStr(FUserDataRecord[g1].Key, AKey) == 0)
                    {
                        Result = FUserDataRecord[g1].Value;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            return Result;
        }

        /// <summary>
        /// Only the first entry with OldKey is renamed, and NewKey is not looked up first; if it
        /// already exists, key lookups afterwards find whichever of the two comes first.
        /// </summary>
        public bool ReNameKey(string OldKey, string NewKey)
        {
            Int32 g1, g2;
            bool Result;
            Result = false;
            g1 = 0;
            g2 = FUserDataRecord.Length - 1;
            if (g2 >= g1)
            {
                g2 = (g2 - g1) + 1;
                do
                {
                    if (CompareStr(FUserDataRecord[g1].Key, OldKey) == 0)
                    {
                        FUserDataRecord[g1].Key = NewKey;
                        Result = true;
                        break;
                    }
                    g1 = g1 + 1;
                }
                while (--g2 != 0);
            }
            return Result;
        }

        [Browsable(false)]
        public UserDataEntry[] UserDataRecord
        {
            // Returns the stored array itself, so element assignments through it change this
            // instance directly.
            get
            {
                UserDataEntry[] Result = FUserDataRecord;
                return Result;
            }
            set
            {
                SetUserDataRecord(value);
            }
        }

        /// <summary>
        /// The instance and class-reference helpers below forward to TObjectHelper with this object
        /// or with Self cast to ClassReference.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(UserDataClassReference Self)
        {
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(UserDataClassReference Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(UserDataClassReference Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(UserDataClassReference Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(UserDataClassReference Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(UserDataClassReference Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(UserDataClassReference Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        static TUserData()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }
}
