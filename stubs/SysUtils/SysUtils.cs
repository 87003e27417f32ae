// Stand-in for the missing Delphi SysUtils unit (Elrevia.Vcl.Units.SysUtils): Format with Delphi's
// format specifiers (translated to .NET number formatting), the number/string conversions, file
// name routines, FreeAndNil, the locale and platform records, and the exception helpers
// (ExceptionHelper, EOutOfResources, EComponentError). Written from the callers.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Elrevia.Delphi;

namespace Elrevia.Vcl.Units
{
    /// <summary>Delphi's TSysLocale (the members the code reads).</summary>
    public struct TSysLocale
    {
        public int PriLangID;
        public bool FarEast;
    }

    public static partial class SysUtils
    {
        static CultureInfo Culture { get { return CultureInfo.CurrentCulture; } }

        /// <summary>The user's locale, from the current culture's Windows language id.</summary>
        public static readonly TSysLocale SysLocale = MakeSysLocale();

        static TSysLocale MakeSysLocale()
        {
            // Here FarEast comes from the language of the current culture. Delphi sets it from
            // whether the system has double-byte character support enabled.
            int pri = CultureInfo.CurrentCulture.LCID & 0x3FF;
            // Chinese, Japanese, Korean
            return new TSysLocale { PriLangID = pri, FarEast = pri == 0x04 || pri == 0x11 || pri == 0x12 };
        }

        // The Windows the stand-in Win32 API answers as: NT (2); its own version on Windows,
        // else 5.1 (XP, the level the program's XP-style code asks for).
        static readonly bool OnWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
        public static readonly int Win32Platform = 2;
        public static readonly int Win32MajorVersion = OnWindows ? Environment.OSVersion.Version.Major : 5;
        public static readonly int Win32MinorVersion = OnWindows ? Environment.OSVersion.Version.Minor : 1;

        public static bool CheckWin32Version(int AMajor, int AMinor)
        {
            return Win32MajorVersion > AMajor || (Win32MajorVersion == AMajor && Win32MinorVersion >= AMinor);
        }

        /// <summary>Raises when the calling thread is not in the COM apartment the caller needs.
        /// Only Windows has COM apartments; elsewhere there is nothing to check.</summary>
        public static void CheckThreadingModel(ApartmentState Model)
        {
            if (OnWindows && Thread.CurrentThread.GetApartmentState() != Model)
                throw new InvalidOperationException(Elrevia.Delphi.Units.System.LoadResourceString("Elrevia.Vcl.SysConst:SThreadingModel"));
        }

        /// <summary>The file's version as major shl 16 or minor; $FFFFFFFF when it has none.</summary>
        public static uint GetFileVersion(string AFileName)
        {
            if (!File.Exists(AFileName)) return uint.MaxValue;
            System.Diagnostics.FileVersionInfo v = System.Diagnostics.FileVersionInfo.GetVersionInfo(AFileName);
            // Here a file whose version is 0.0 also gives $FFFFFFFF. Delphi's GetFileVersion
            // returns that file's version, which is 0.
            if (v.FileMajorPart == 0 && v.FileMinorPart == 0) return uint.MaxValue;
            return (uint)((v.FileMajorPart << 16) | (v.FileMinorPart & 0xFFFF));
        }

        /// <summary>Frees the object and clears the variable.</summary>
        public static void FreeAndNil<T>(ref T Obj) where T : class
        {
            object o = Obj;
            Obj = null;
            if (o != null) TObjectHelper.Free(o);
        }

        /// <summary>Whether Instance implements the interface; Intf is the instance if so.</summary>
        public static bool Supports(object Instance, RuntimeTypeHandle IID, out object Intf)
        {
            Intf = Instance != null && Type.GetTypeFromHandle(IID).IsInstanceOfType(Instance) ? Instance : null;
            return Intf != null;
        }

        /// <summary>Reports an exception that nothing handled (on the error output).</summary>
        public static void ShowException(object ExceptObject, IntPtr ExceptAddr)
        {
            // ExceptAddr is ignored, and only the class name and the message go to the error
            // output. Delphi's ShowException shows a message box in a GUI application.
            Exception e = ExceptObject as Exception;
            Console.Error.WriteLine(e != null ? e.GetType().Name + ": " + e.Message : Convert.ToString(ExceptObject));
        }

        // ---- Strings ----

        /// <summary>Removes leading and trailing spaces and control characters.</summary>
        public static string Trim(string S)
        {
            if (S == null) return "";
            int b = 0, e = S.Length - 1;
            while (b <= e && S[b] <= ' ') b++;
            while (e >= b && S[e] <= ' ') e--;
            return S.Substring(b, e - b + 1);
        }

        /// <summary>Upper-cases the ASCII letters only.</summary>
        public static string UpperCase(string S)
        {
            if (S == null) return "";
            char[] c = S.ToCharArray();
            for (int i = 0; i < c.Length; i++) if (c[i] >= 'a' && c[i] <= 'z') c[i] = (char)(c[i] - 32);
            return new string(c);
        }

        /// <summary>Equal, ignoring the case of ASCII letters.</summary>
        public static bool SameText(string S1, string S2) { return string.CompareOrdinal(UpperCase(S1), UpperCase(S2)) == 0; }

        public static string IntToStr(long Value) { return Value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>Delphi's StrToInt: optional sign, decimal or $/0x hexadecimal, leading blanks
        /// allowed; anything else raises EConvertError.</summary>
        public static int StrToInt(string S)
        {
            string t = (S ?? "").TrimStart(' ', '\t');
            bool neg = false;
            int i = 0;
            if (i < t.Length && (t[i] == '-' || t[i] == '+')) { neg = t[i] == '-'; i++; }
            long v = 0;
            bool hex = false, ok = false;
            if (i < t.Length && t[i] == '$') { hex = true; i++; }
            else if (i + 1 < t.Length && t[i] == '0' && (t[i + 1] == 'x' || t[i + 1] == 'X')) { hex = true; i += 2; }
            for (; i < t.Length; i++)
            {
                int d = HexDigit(t[i]);
                if (d < 0 || (!hex && d > 9)) { ok = false; break; }
                v = v * (hex ? 16 : 10) + d;
                ok = true;
                if (v > (hex ? 0xFFFFFFFFL : 0x80000000L)) { ok = false; break; }
            }
            if (!ok || (!hex && !neg && v > int.MaxValue))
                throw new EConvertError(Format(Elrevia.Delphi.Units.System.LoadResourceString("Elrevia.Vcl.SysConst:SInvalidInteger"), new object[] { S }));
            int r = hex ? unchecked((int)(uint)v) : (int)(neg ? -v : v);
            return hex && neg ? -r : r;
        }

        static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }

        /// <summary>Reads a number written with the locale's decimal separator.</summary>
        public static double StrToFloat(string S)
        {
            double d;
            if (!double.TryParse(Trim(S), NumberStyles.Float, Culture, out d))
                throw new EConvertError(Format(Elrevia.Delphi.Units.System.LoadResourceString("Elrevia.Vcl.SysConst:SInvalidFloat"), new object[] { S }));
            return d;
        }

        public static string FloatToStr(double Value) { return FloatToStrF(Value, TFloatFormat.ffGeneral, 15, 0); }

        /// <summary>Delphi's FloatToStrF: ffGeneral (shortest of fixed and scientific), ffExponent,
        /// ffFixed, ffNumber (with thousands separators); ffCurrency formats as ffNumber.</summary>
        public static string FloatToStrF(double Value, TFloatFormat Format, int Precision, int Digits)
        {
            NumberFormatInfo nf = Culture.NumberFormat;
            if (double.IsNaN(Value)) return "NAN";
            if (double.IsInfinity(Value)) return Value > 0 ? "INF" : "-INF";
            if (Precision < 1) Precision = 1; else if (Precision > 18) Precision = 18;
            // The value rounded to Precision significant digits, as digits and a decimal exponent.
            string e = System.Math.Abs(Value).ToString("E" + (Precision - 1), CultureInfo.InvariantCulture);
            string digits = e.Substring(0, e.IndexOf('E')).Replace(".", "").TrimEnd('0');
            int exp = int.Parse(e.Substring(e.IndexOf('E') + 1), CultureInfo.InvariantCulture);
            string sign = Value < 0 && digits.Length > 0 ? "-" : "";
            if (digits.Length == 0) { digits = "0"; exp = 0; }
            switch (Format)
            {
                case TFloatFormat.ffGeneral:
                    if (exp < Precision && exp >= -5)
                    {
                        string ip = exp >= 0 ? digits.PadRight(exp + 1, '0').Substring(0, exp + 1) : "0";
                        string fp = exp >= 0 ? (digits.Length > exp + 1 ? digits.Substring(exp + 1) : "") : new string('0', -exp - 1) + digits;
                        if (digits == "0") return "0";
                        return sign + ip + (fp.Length > 0 ? nf.NumberDecimalSeparator + fp : "");
                    }
                    return sign + digits.Substring(0, 1) + (digits.Length > 1 ? nf.NumberDecimalSeparator + digits.Substring(1) : "")
                        + "E" + (exp < 0 ? "-" : "") + System.Math.Abs(exp).ToString().PadLeft(Digits, '0');
                case TFloatFormat.ffExponent:
                    string m = digits.PadRight(Precision, '0');
                    return sign + m.Substring(0, 1) + nf.NumberDecimalSeparator + m.Substring(1)
                        + "E" + (exp < 0 ? "-" : "+") + System.Math.Abs(exp).ToString().PadLeft(Digits, '0');
                case TFloatFormat.ffFixed:
                    // Here ffFixed and ffNumber round the whole value to Digits decimals with .NET
                    // formatting. Delphi first cuts the value to Precision significant digits. For
                    // example, 1.23456 with Precision 3 and Digits 4 gives 1.2346 here, where
                    // Delphi gives 1.2300.
                    if (exp >= Precision) return FloatToStrF(Value, TFloatFormat.ffGeneral, Precision, 0);
                    return Value.ToString("F" + Clamp(Digits), nf);
                // ffCurrency also lands in this case and is formatted as ffNumber. Delphi's
                // currency string and currency format are not applied.
                default:
                    if (exp >= Precision) return FloatToStrF(Value, TFloatFormat.ffGeneral, Precision, 0);
                    return Value.ToString("N" + Clamp(Digits), nf);
            }
        }

        static int Clamp(int d) { return d < 0 ? 0 : d > 18 ? 18 : d; }

        /// <summary>Delphi's Format: "%" [index ":"] ["-"] [width] ["." precision] type, with the
        /// types d u x e f g n s; width and precision may be "*" (taken from the arguments).
        /// Arguments beyond those the format uses are ignored.</summary>
        public static string Format(string Fmt, object[] Args)
        {
            if (Fmt == null) return "";
            if (Args == null) Args = new object[0];
            StringBuilder sb = new StringBuilder();
            int argIndex = 0, i = 0, len = Fmt.Length;
            while (i < len)
            {
                char c = Fmt[i++];
                if (c != '%') { sb.Append(c); continue; }
                if (i < len && Fmt[i] == '%') { sb.Append('%'); i++; continue; }
                int start = i - 1;
                int n = ReadNumber(Fmt, ref i, Args, ref argIndex);
                if (i < len && Fmt[i] == ':') { argIndex = System.Math.Max(n, 0); i++; n = -1; }
                bool left = false;
                if (n < 0 && i < len && Fmt[i] == '-') { left = true; i++; }
                int width = n >= 0 ? n : ReadNumber(Fmt, ref i, Args, ref argIndex);
                int prec = -1;
                if (i < len && Fmt[i] == '.') { i++; prec = System.Math.Max(ReadNumber(Fmt, ref i, Args, ref argIndex), 0); }
                if (i >= len) throw FormatError(Fmt.Substring(start));
                char type = char.ToLowerInvariant(Fmt[i++]);
                string spec = Fmt.Substring(start, i - start);
                if (argIndex >= Args.Length) throw new EConvertError(string.Format("No argument for format '{0}'", spec));
                string s = FormatArg(type, prec, Args[argIndex++], spec);
                if (width > s.Length) s = left ? s.PadRight(width) : s.PadLeft(width);
                sb.Append(s);
            }
            return sb.ToString();
        }

        static int ReadNumber(string Fmt, ref int i, object[] Args, ref int argIndex)
        {
            if (i < Fmt.Length && Fmt[i] == '*')
            {
                i++;
                if (argIndex >= Args.Length || !IsInteger(Args[argIndex])) throw FormatError("*");
                return Convert.ToInt32(Args[argIndex++]);
            }
            int n = -1;
            while (i < Fmt.Length && Fmt[i] >= '0' && Fmt[i] <= '9') n = System.Math.Max(n, 0) * 10 + (Fmt[i++] - '0');
            return n;
        }

        static bool IsInteger(object a)
        {
            return a is int || a is long || a is short || a is sbyte || a is byte || a is ushort || a is uint || a is ulong || a is Enum;
        }

        static Exception FormatError(string spec)
        {
            return new EConvertError(string.Format("Format '{0}' invalid or incompatible with argument", spec));
        }

        static string FormatArg(char type, int prec, object a, string spec)
        {
            switch (type)
            {
                case 'd':
                case 'u':
                case 'x':
                {
                    if (!IsInteger(a)) throw FormatError(spec);
                    bool wide = a is long || a is ulong;
                    long v = a is ulong ? unchecked((long)(ulong)a) : Convert.ToInt64(a);
                    string digits;
                    bool neg = false;
                    if (type == 'x') digits = wide ? v.ToString("X") : unchecked((uint)v).ToString("X");
                    else if (type == 'u') digits = wide ? unchecked((ulong)v).ToString() : unchecked((uint)v).ToString();
                    else { neg = v < 0; digits = neg ? (v == long.MinValue ? "9223372036854775808" : (-v).ToString()) : v.ToString(); }
                    if (prec > digits.Length) digits = digits.PadLeft(prec, '0');
                    return neg ? "-" + digits : digits;
                }
                case 'e':
                case 'f':
                case 'g':
                case 'n':
                {
                    if (!(a is double || a is float || a is decimal || IsInteger(a))) throw FormatError(spec);
                    double v = Convert.ToDouble(a, CultureInfo.InvariantCulture);
                    switch (type)
                    {
                        case 'e': return FloatToStrF(v, TFloatFormat.ffExponent, prec < 0 ? 15 : prec, 3);
                        case 'f': return FloatToStrF(v, TFloatFormat.ffFixed, 18, prec < 0 ? 2 : prec);
                        case 'g': return FloatToStrF(v, TFloatFormat.ffGeneral, prec < 0 ? 15 : prec, 3);
                        default: return FloatToStrF(v, TFloatFormat.ffNumber, 18, prec < 0 ? 2 : prec);
                    }
                }
                case 's':
                {
                    string s = a as string ?? (a is char ? a.ToString() : Convert.ToString(a, Culture));
                    if (prec >= 0 && prec < s.Length) s = s.Substring(0, prec);
                    return s;
                }
                // Delphi's Format also takes the p and m types. Here those two reach this case and
                // raise EConvertError.
                default:
                    throw FormatError(spec);
            }
        }

        // ---- File names (delimiters of the platform: '/' here, '\' and ':' on Windows) ----

        static bool IsDelim(char c)
        {
            return c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar || (OnWindows && c == Path.VolumeSeparatorChar);
        }

        static int LastDelim(string FileName)
        {
            for (int i = FileName.Length - 1; i >= 0; i--) if (IsDelim(FileName[i])) return i;
            return -1;
        }

        /// <summary>The drive and directory part, with its trailing delimiter.</summary>
        public static string ExtractFilePath(string FileName)
        {
            if (FileName == null) return "";
            return FileName.Substring(0, LastDelim(FileName) + 1);
        }

        public static string ExtractFileName(string FileName)
        {
            if (FileName == null) return "";
            return FileName.Substring(LastDelim(FileName) + 1);
        }

        /// <summary>Whether the character at the 1-based Index is a path delimiter.</summary>
        public static bool IsPathDelimiter(string S, int Index)
        {
            // On Windows this also accepts '/', the alternate separator. Delphi's IsPathDelimiter
            // accepts only PathDelim.
            return S != null && Index >= 1 && Index <= S.Length && (S[Index - 1] == Path.DirectorySeparatorChar || S[Index - 1] == Path.AltDirectorySeparatorChar);
        }

        /// <summary>Whether the character at the 1-based Index is one of Delimiters.</summary>
        public static bool IsDelimiter(string Delimiters, string S, int Index)
        {
            return S != null && Index >= 1 && Index <= S.Length && Delimiters.IndexOf(S[Index - 1]) >= 0;
        }

        public static bool FileExists(string FileName) { return File.Exists(FileName); }

        public static bool DeleteFile(string FileName)
        {
            if (!File.Exists(FileName)) return false;
            try { File.Delete(FileName); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }
}

namespace Elrevia.Vcl
{
    public partial class EOutOfResources : OutOfMemoryException { public EOutOfResources(string message) : base(message) { } }
    public partial class EComponentError : Exception { public EComponentError(string message) : base(message) { } }
}

namespace Elrevia.Delphi
{
    /// <summary>The class-helper members of Delphi's Exception: creating an exception of a given
    /// class from a format and its arguments, with a help context.</summary>
    public static partial class ExceptionHelper
    {
        static Exception Create(Type t, string Msg)
        {
            return (Exception)Activator.CreateInstance(t, Msg);
        }

        public static Exception CreateFmt(ClassReference Self, string Msg, params object[] Args)
        {
            return Create(Self.InstanceType, Elrevia.Vcl.Units.SysUtils.Format(Msg, Args));
        }

        public static Exception CreateFmt(Type Self, string Msg, params object[] Args)
        {
            return Create(Self, Elrevia.Vcl.Units.SysUtils.Format(Msg, Args));
        }

        public static Exception CreateHelp(ClassReference Self, string Msg, int AHelpContext)
        {
            Exception e = Create(Self.InstanceType, Msg);
            e.Data["HelpContext"] = AHelpContext;
            return e;
        }

        public static Exception CreateFmtHelp(ClassReference Self, string Msg, object[] Args, int AHelpContext)
        {
            return CreateHelp(Self, Elrevia.Vcl.Units.SysUtils.Format(Msg, Args), AHelpContext);
        }

        public static int HResult(Exception Self) { return Self.HResult; }
    }
}
