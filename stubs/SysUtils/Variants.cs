// Stand-in for the missing Delphi Variants unit (Elrevia.Vcl.Units.Variants), the variant
// helper (Elrevia.Delphi.VariantHelper) and Variant = Integer. A Variant is a boxed .NET value
// (object) here, as the callers type it. Written from the callers (the value list editor, the
// action clients and menus).
using System;
using System.Globalization;

namespace Elrevia.Vcl.Units
{
    public static partial class Variants
    {
        /// <summary>The variant as a string: '' for Null/Unassigned, floats as FloatToStr.</summary>
        public static string VarToStr(object V)
        {
            if (V == null || V is DBNull) return "";
            if (V is double || V is float) return SysUtils.FloatToStr(Convert.ToDouble(V, CultureInfo.InvariantCulture));
            return Convert.ToString(V, CultureInfo.CurrentCulture);
        }

        /// <summary>Whether the variant holds an ordinal (integer or boolean) value.</summary>
        public static bool VarIsOrdinal(object V)
        {
            return V is int || V is long || V is short || V is sbyte || V is byte || V is ushort || V is uint || V is ulong || V is bool;
        }
    }
}

namespace Elrevia.Delphi
{
    public static partial class VariantHelper
    {
        public static object op_Implicit(sbyte Value) { return Value; }
    }

    /// <summary>Delphi's Variant = Integer: true when the variant holds that integer.</summary>
    public static class VariantOperators
    {
        extension(object)
        {
            public static bool operator ==(object V, int I) { return Equals(V, I); }
            public static bool operator !=(object V, int I) { return !Equals(V, I); }
        }
    }
}
