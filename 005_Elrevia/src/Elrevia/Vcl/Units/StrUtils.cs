/*
 * Provides string helpers for prefix and suffix tests, repetition, offset search and a Soundex
 * phonetic code. Soundex maps characters through SoundexCharVal and CSoundexTable and pads with
 * DupeString; SoundexSimilar compares two codes, and SoundexProc fixes the length to fit
 * TCompareTextProc. The public static ResemblesProc and AnsiResemblesProc start as SoundexProc and
 * can be replaced by any caller.
 */
using System.Text;
using System.Runtime.CompilerServices;
using Elrevia.Vcl.Designtime;

namespace Elrevia.Vcl.Units {
	/*************************************************
	**  Class StrUtils
	*************************************************/
	public sealed class StrUtils {
		/// <summary>
		/// Static field initializers run before the static constructor body, so both delegates are
		/// set before the units below are forced to initialize.
		/// </summary>
		public static TCompareTextProc ResemblesProc = new TCompareTextProc(SoundexProc);
		public static TCompareTextProc AnsiResemblesProc = new TCompareTextProc(SoundexProc);
		/// <summary>
		/// Indexed by character code minus 65, covering codes 65 through 122 in 58 entries; in
		/// Soundex a 0 adds no digit but breaks a run, and -1 adds no digit and keeps the run.
		/// </summary>
		internal static readonly sbyte[] CSoundexTable = new sbyte[] {
			0,1,2,3,0,1,2,-1,0,2,2,4,5,5,0,1,2,6,2,3,0,1,-1,2,0,2,0,0,0,0,0,0,
			0,1,2,3,0,1,2,-1,0,2,2,4,5,5,0,1,2,6,2,3,0,1,-1,2,0,2};

		static StrUtils() {
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
			StrUtils.__CloseBody__();	
		}
		/// <summary>
		/// Tries an exact prefix first, then upper-cased copies, so StartsText("ab", "ABC") fails
		/// the first test and passes the second.
		/// </summary>
		public static bool StartsText (
			/* IN    */  string ASubText,
			/* IN    */  string AText)
		{
			bool Result;
			Result = StartsStr(ASubText, AText);
			if (!Result) {
				Result = StartsStr(SysUtils.UpperCase(ASubText), SysUtils.UpperCase(AText));
			}
			return Result;
		}

		/***********************************************
		**  StrUtils.StartsStr (procedure)
		***********************************************/
		public static bool StartsStr (
			/* IN    */  string ASubText,
			/* IN    */  string AText)
		{
			bool Result;
			// A text that String_Compare finds equal to null gives false before StartsWith is
			// reached.
			if (Elrevia.Delphi.Units.System.String_Compare(AText, null) == 0 || (!(AText.StartsWith(ASubText)))) {
				Result = false;
			} else {
				Result = true;
			}
			return Result;
		}
		
		/***********************************************
		**  StrUtils.EndsStr (procedure)
		***********************************************/
		public static bool EndsStr (
			/* IN    */  string ASubText,
			/* IN    */  string AText)
		{
			bool Result;
			if (Elrevia.Delphi.Units.System.String_Compare(AText, null) == 0 || (!(AText.EndsWith(ASubText)))) {
				Result = false;
			} else {
				Result = true;
			}
			return Result;
		}
		
		/***********************************************
		**  StrUtils.DupeString (procedure)
		***********************************************/
		public static string DupeString (
			/* IN    */  string AText,
			/* IN    */  int ACount)
		{
			string Result;
			StringBuilder sb;
			// Capacity is length times count, treating a null text or a count of zero or less as
			// zero; "ab" with 3 gives capacity 6 and "ababab".
			sb = new StringBuilder(((AText != null) ? AText.Length : 0) * ((ACount > 0) ? ACount : 0));
			if (ACount > 0) {
				do {
					sb.Append(AText);
					ACount--;
				} while (ACount > 0);
			}
			Result = sb.ToString();
			return Result;
		}
		
		/***********************************************
		**  StrUtils.PosEx (procedure)
		***********************************************/
		public static int PosEx (
			/* IN    */  string SubStr,
			/* IN    */  string S,
			/*      */  [System.Runtime.InteropServices.DefaultParameterValue(1)] int Offset)
		{
			int Result;
			// Offset is 1-based and must lie within S, so zero, negatives or a value past the end
			// return 0 without searching.
			if (Offset <= 0 || Elrevia.Delphi.Units.System.String_Compare(S, null) == 0 || Offset > ((S != null) ? S.Length : 0)) {
				Result = 0;
			} else {
				// IndexOf is 0-based and gives -1 on a miss, so adding 1 yields 0 or a 1-based
				// position: PosEx("b", "abcb", 3) searches from index 2, finds index 3 and returns
				// 4.
				Result = S.IndexOf(SubStr, Offset - 1) + 1;
			}
			return Result;
		}
		
		/***********************************************
		**  StrUtils.SoundexCharVal (procedure)
		***********************************************/
		internal static int SoundexCharVal (
			/* IN    */  int AChar)
		{
			int Result;
			Result = 0;
			// Characters outside 65 to 122 return 0, keeping the index inside the table.
			if (AChar >= 65 && AChar <= 122) {
				Result = CSoundexTable[AChar-65];
			}
			return Result;
		}
		
		/***********************************************
		**  StrUtils.Soundex (procedure)
		***********************************************/
		public static string Soundex (
			/* IN    */  string AText,
			/*      */  [System.Runtime.InteropServices.DefaultParameterValue(TSoundexLength.slShort)] TSoundexLength ALength)
		{
			string Result;
			int LoopControl, LoopCount, CurVal, LastVal;
			Result = "";
			if (Elrevia.Delphi.Units.System.String_Compare(AText, "") != 0) {
				Result = Elrevia.Delphi.Units.System.CharToString(Elrevia.Delphi.Units.System.UpCase(AText[0]));
				// LastVal starts from the first character, so a next character with the same code
				// adds no digit after the initial letter.
				LastVal = SoundexCharVal((int) AText[0]);
				LoopControl = ((AText != null) ? AText.Length : 0);
				for (LoopCount = 2; LoopCount <= LoopControl; LoopCount++) {
					CurVal = SoundexCharVal((int) AText[LoopCount-1]);
					if (CurVal > 0 && CurVal != LastVal) {
						Result = Result + SysUtils.IntToStr(CurVal);
						if (((Result != null) ? Result.Length : 0) == (int) ALength) {
							break;
						}
					}
					// A -1 value leaves LastVal unchanged, so equal codes on either side of it
					// collapse into one digit, while a 0 value replaces it and lets the repeat
					// count again.
					if (CurVal != -1) {
						LastVal = CurVal;
					}
				}
				if (((Result != null) ? Result.Length : 0) < (int) ALength) {
					// Pads a short code by appending ALength zeros and keeping the first ALength
					// characters; with length 4, "A12" becomes "A120000" and then "A120".
					Result = Elrevia.Delphi.Units.System.Copy(Result + DupeString("0", (int) ALength), 1, (int) ALength);
				}
			}
			return Result;
		}
		
		/***********************************************
		**  StrUtils.SoundexSimilar (procedure)
		***********************************************/
		public static bool SoundexSimilar (
			/* IN    */  string AText,
			/* IN    */  string AOther,
			/*      */  [System.Runtime.InteropServices.DefaultParameterValue(TSoundexLength.slShort)] TSoundexLength ALength)
		{
			bool Result;
			Result = Elrevia.Delphi.Units.System.String_Compare(Soundex(AText, ALength), Soundex(AOther, ALength)) == 0;
			return Result;
		}
		
		/***********************************************
		**  StrUtils.SoundexProc (procedure)
		***********************************************/
		public static bool SoundexProc (
			/* IN    */  string AText,
			/* IN    */  string AOther)
		{
			bool Result;
			Result = SoundexSimilar(AText, AOther, TSoundexLength.slShort);
			return Result;
		}
		
		/***********************************************
		**  StrUtils.CharArrayOf (procedure)
		***********************************************/
		public static char[] CharArrayOf (
			/* IN    */  string AText)
		{
			char[] Result;
			if (Elrevia.Delphi.Units.System.String_Compare(AText, null) != 0) {
				// ToCharArray returns a new array, so edits to the result leave AText unchanged;
				// the other branch gives an empty array.
				Result = AText.ToCharArray();
			} else {
				Result = new char[0];
			}
			return Result;
		}

			public static void __CloseBody__() {
			}
		private sealed class StrUtilsTypes {
			private TSoundexLength TSoundexLength;
			private TCompareTextProc TCompareTextProc;
			private char[] TCharArray;
		}
	}
}
