/*
 * Supplies static services shared by the common controls: it starts the common controls library,
 * picks message identifiers by the system character size, moves text between native stream
 * callbacks and a converter object, and runs two thread-level message hooks while a toolbar shows
 * a drop-down menu. The static constructor fills default values, forces dependent units to
 * initialise, then builds the conversion format list, which in turn calls InitializeMessages. The
 * hook procedures and FindGroupedToolButton share MenuToolBar, MenuToolBar2, MenuButtonIndex,
 * LastMenuItem, StillModal and LastMousePos, which the Release methods reset after each menu
 * session. StreamLoad and StreamSave reach their state only through a GCHandle passed as the
 * cookie.
 */
using System;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl.Units
{
    /// <summary>
    /// Every member is static, so the class is only a container for unit-wide state and routines;
    /// its explicit static constructor runs before the first use of any of them.
    /// </summary>
    public sealed class ComCtrls
    {
        /// <summary>
        /// TConversionFormat is a struct, so the entry added to ConversionFormatList is a copy and
        /// later changes to this field do not reach the list.
        /// </summary>
        internal static TConversionFormat RTFConversionFormat;
        internal static TConversionFormat TextConversionFormat;
		/// <summary>
		/// Starts with the text entry then the RTF entry; AppendConversionFormat adds to the end
		/// and InitConversionFormatList replaces the whole list.
		/// </summary>
		internal static TList ConversionFormatList;
		/// <summary>
		/// Cached result of GetComCtlVersion, where 0 means the version has not been read yet.
		/// </summary>
		internal static int ComCtlVersion;
		internal static HandleHolder HandleWrapper;
		/// <summary>
		/// Message identifiers used by the controls; the constructor stores one set and
		/// InitializeMessages swaps in another when the system character size is 1 byte, so read
		/// them only after the static constructor has finished.
		/// </summary>
		internal static int _HDM_INSERTITEM;
		internal static int _HDM_SETITEM;
		internal static int _SB_SETTEXT;
		internal static int _TCM_GETITEM;
		internal static int _TCM_SETITEM;
		internal static int _TCM_INSERTITEM;
		internal static int _TB_SAVERESTORE;
		internal static int _TB_ADDSTRING;
		internal static int _TB_SETBUTTONINFO;
		internal static int _TB_INSERTBUTTON;
		internal static int _CBEM_GETITEM;
		internal static int _CBEM_INSERTITEM;
		internal static int _CBEM_SETITEM;
		internal static int _ACM_OPEN;
		internal static int _RB_INSERTBAND;
		internal static int _RB_SETBANDINFO;
		internal static int _RB_GETBANDINFO;
		internal static bool Painting;
        /// <summary>
        /// Each state value is a single distinct bit, 1 through 128.
        /// </summary>
        internal static readonly ushort[] ButtonStates;
        internal static readonly ushort[] ButtonStyles;
        /// <summary>
        /// Handle of the hook installed by InitToolMenuHooks, 0 when none; ToolMenuKeyMsgHook
        /// checks it to decide whether to redirect keyboard messages.
        /// </summary>
        internal static uint ToolMenuHook;
		/// <summary>
		/// Held in a static field so the delegate handed to SetWindowsHookEx stays reachable for as
		/// long as the native hook may call it; the same holds for ToolMenuKeyHookProc.
		/// </summary>
		internal static TFNMsgHookProc ToolMenuHookProc;
		/// <summary>
		/// Set on the first filtered message after the hook is installed, so the extra posted
		/// message is sent once per session; ReleaseToolMenuHooks clears it.
		/// </summary>
		internal static bool InitDone;
		/// <summary>
		/// Toolbar whose drop-down menu is active; several branches of the hook procedure call into
		/// it without a null check, so it must be assigned whenever ToolMenuHook is installed.
		/// </summary>
		internal static TToolBar MenuToolBar;
		internal static TToolBar MenuToolBar2;
		/// <summary>
		/// Index of the button whose menu is open; FindGroupedToolButton starts its circular search
		/// here, and ReleaseToolMenuHooks sets it to -1.
		/// </summary>
		internal static int MenuButtonIndex;
		/// <summary>
		/// Menu item last reported by message 287; it decides the right-to-left swap and which
		/// arrow key moves to another button.
		/// </summary>
		internal static TMenuItem LastMenuItem;
		/// <summary>
		/// Last cursor position seen by the hook; a mouse message at the same position is ignored.
		/// </summary>
		internal static TPoint LastMousePos;
		/// <summary>
		/// While true, a menu-closing message 287 does not call CancelMenu; set by key 27 and by
		/// switching buttons, cleared by the next item selection.
		/// </summary>
		internal static bool StillModal;
        /// <summary>
        /// The same two codes in opposite orders; the hook procedure performs the matching swap on
        /// wParam for right-to-left menus.
        /// </summary>
        internal static readonly ushort[] LtrArrowKeys;
        internal static readonly ushort[] RtlArrowKeys;
        /// <summary>
        /// Handle of the second hook, of type 3; 0 when none is installed.
        /// </summary>
        internal static uint ToolMenuKeyHook;
		internal static TFNMsgHookProc ToolMenuKeyHookProc;
        internal static readonly int[] ColorIndex;
        internal static readonly uint[] PSOrientationStyle;
		internal static IntPtr CoInitializeExProc;
		internal static bool CoInitExProcLoaded;

		/// <summary>
		/// Order matters here: both format fields must be assigned before InitConversionFormatList
		/// copies them, and the message fields need their defaults before InitializeMessages may
		/// overwrite them.
		/// </summary>
		static ComCtrls()
        {
			TConversionFormat TConversionFormat1;

			// A struct local must have each field assigned before it can be copied, which is why
			// both fields are set before the assignment to the static field.
			TConversionFormat1.ConversionClass = TConversion.ConversionKind.Instance;
			TConversionFormat1.Extension = "rtf";
			RTFConversionFormat = TConversionFormat1;
			TConversionFormat TConversionFormat2;

			TConversionFormat2.ConversionClass = TConversion.ConversionKind.Instance;
			TConversionFormat2.Extension = "txt";
			TextConversionFormat = TConversionFormat2;
			// Defaults kept when the system character size is not 1; InitializeMessages replaces
			// them otherwise.
			_HDM_INSERTITEM = 4618;
			_HDM_SETITEM = 4620;
			_SB_SETTEXT = 1035;
			_TCM_GETITEM = 4924;
			_TCM_SETITEM = 4925;
			_TCM_INSERTITEM = 4926;
			_TB_SAVERESTORE = 1100;
			_TB_ADDSTRING = 1101;
			_TB_SETBUTTONINFO = 1088;
			_TB_INSERTBUTTON = 1091;
			_CBEM_GETITEM = 1037;
			_CBEM_INSERTITEM = 1035;
			_CBEM_SETITEM = 1036;
			_ACM_OPEN = 1127;
			_RB_INSERTBAND = 1034;
			_RB_SETBANDINFO = 1035;
			_RB_GETBANDINFO = 1052;
			Painting = false;
            ButtonStates = new ushort[] {1, 2, 4, 8, 16, 32, 64, 128};
            ButtonStyles = new ushort[] {0, 2, 8, 1, 1};
            ToolMenuHookProc = new TFNMsgHookProc(ToolMenuGetMsgHook);
			InitDone = false;
            LtrArrowKeys = new ushort[] {37, 39};
            RtlArrowKeys = new ushort[] {39, 37};
			ToolMenuKeyHookProc = new TFNMsgHookProc(ToolMenuKeyMsgHook);
            ColorIndex = new int[] {0, 1, 2, 3, 4, 5};
            PSOrientationStyle = new uint[] {1, 0};
            // RunClassConstructor runs each listed type's static constructor if it has not run
            // yet, so their static state is ready before the conversion list is built below.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommCtrl).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RichEdit).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ActiveX).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Menus).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ToolWin).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ImgList).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ListActns).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ShlObj).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ActnList).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(WinUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(UxTheme).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Printers).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StdActns).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Themes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Consts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RTLConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ComStrs).TypeHandle);
            // Runs last because it reads the two format fields set above and calls
            // InitializeMessages.
            InitConversionFormatList();
        }
        
        /// <summary>
        /// CharSet.Auto lets the marshaler pick the ANSI or wide entry point for the platform,
        /// which matches the choice InitializeMessages makes from Marshal.SystemDefaultCharSize.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="SendMessage", CharSet=CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity()]
        internal static extern int SendMessage([HWND] uint hWnd, uint Msg, int wParam, int lParam);
        
        [DllImport("user32.dll", EntryPoint="DefWindowProc", CharSet=CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity()]
        internal static extern int DefWindowProc([HWND] uint hWnd, uint Msg, int wParam, int lParam);
        
        /// <summary>
        /// Returns whether InitCommonControlsEx accepted the class flags in CC. On failure it still
        /// calls the older InitCommonControls, but the result stays false, so CheckCommonControl
        /// still treats the classes as unavailable.
        /// </summary>
        public static bool InitCommonControl(int CC)
        {
            bool Result;
            tagINITCOMMONCONTROLSEX ICC;

            // dwSize must be the marshalled size of the structure, which the native call checks
            // before reading dwICC.
            ICC.dwSize = ((uint)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(tagINITCOMMONCONTROLSEX))));
            ICC.dwICC = ((uint)(CC));
			Result = CommCtrl.InitCommonControlsEx(ref ICC) != 0;
			if (!(Result))
				CommCtrl.InitCommonControls();
			return Result;
        }
        
        /// <summary>
        /// Throws EComponentError with the resource string whenever InitCommonControl returns
        /// false, and returns normally otherwise.
        /// </summary>
        public static void CheckCommonControl(int CC)
        {
            if (!(InitCommonControl(CC)))
                throw new EComponentError(Elrevia.Delphi.Units.System.LoadResString(typeof(ComStrs), "Elrevia.Vcl.ComStrs:sInvalidComCtl32"));
        }
        
        /// <summary>
        /// Reads the file version of comctl32.dll on the first call and caches it; because 0 marks
        /// an empty cache, a lookup that yields 0 is repeated on every call.
        /// </summary>
        public static int GetComCtlVersion()
        {
            int Result;

			if (ComCtlVersion == 0)
				ComCtlVersion = ((int)(SysUtils.GetFileVersion("comctl32.dll")));
            Result = ComCtlVersion;
            return Result;
        }
        
        /// <summary>
        /// Sets or clears the bits of Value in the window long at index -16 of Ctl and writes it
        /// back. Example: current value 6 and Value 4 give 2 when UseStyle is false and 6 when
        /// true. Without an allocated handle nothing happens, and the change is not remembered for
        /// a later handle.
        /// </summary>
        internal static void SetComCtlStyle(TWinControl Ctl, int Value, bool UseStyle)
        {
            int Ctl_Style=0;
            if (Ctl.HandleAllocated())
            {
                Ctl_Style = Windows.GetWindowLong(Ctl.Handle, -16);
                if (!(UseStyle))
                    Ctl_Style = Ctl_Style & ~Value;
                else
                    Ctl_Style = Ctl_Style | Value;
                Windows.SetWindowLong(Ctl.Handle, -16, Ctl_Style);
            }
        }
        
        /// <summary>
        /// Each of these three helpers always throws and never returns normally, so code after a
        /// call to them does not run.
        /// </summary>
        internal static void TabControlError([In()] string S)
        {
            throw new EListError(S);
        }
        
        internal static void TreeViewError([In()] System.String Msg)
        {
            throw new ETreeViewError(Msg);
        }
        
        /// <summary>
        /// CreateFmt formats Msg with the Format arguments before the exception is thrown.
        /// </summary>
        internal static void TreeViewErrorFmt([In()] System.String Msg, params object[] Format)
        {
            throw ETreeViewError.CreateFmt(ETreeViewError.TreeViewErrorClass.Instance, Msg, Format);
        }
		
        /// <summary>
        /// Copies UTF-16 code units from Source, beginning at byte Start and ending before byte
        /// index Len, into native memory at Dest, turning each lone LF and lone CR into CR LF and
        /// keeping an existing CR LF as one pair; returns the bytes written. Example: bytes 65 0 10
        /// 0 with Start 0 and Len 4 become 65 0 13 0 10 0 and return 6. Dest needs room for up to
        /// twice the bytes copied.
        /// </summary>
        internal static int AdjustLineBreaks(IntPtr Dest, byte[] Source, int Start, int Len)
        {
            int Result;
            int I=0;
			int J = Start;
			while (J < Len - 1)
			{
				// A LF pair writes CR first, then the LF two bytes further on.
				if (Source[J] == 10 && Source[J + 1] == 0)
				{
					Marshal.WriteByte(Dest, I, 13);
					Marshal.WriteByte(Dest, I + 1, 0);
					I = I + 2;
					Marshal.WriteByte(Dest, I, 10);
					Marshal.WriteByte(Dest, I + 1, 0);
				}
				else
				{
					Marshal.WriteByte(Dest, I, Source[J]);
					Marshal.WriteByte(Dest, I + 1, Source[J + 1]);
					// A CR pair already copied gets a LF appended; if the next pair is a LF it is
					// skipped so CR LF is not doubled.
					if (Source[J] == 13 && Source[J + 1] == 0)
					{
						I = I + 2;
						Marshal.WriteByte(Dest, I, 10);
						Marshal.WriteByte(Dest, I + 1, 0);
						if (Source[J + 2] == 10 && Source[J + 3] == 0)
							J = J + 2;
					}
				}
				J = J + 2;
				I = I + 2;
			}
			// An odd trailing byte is copied unchanged and adds 1 to the count.
			if (J == Len - 1)
			{
				Marshal.WriteByte(Dest, I, Source[J]);
				I = I + 1;
			}
			Result = I;
            return Result;
        }
        
        /// <summary>
        /// Passes one chunk of cb bytes from native pbBuff to the converter of the
        /// TRichEditStreamInfo behind the cookie and reports in pcb how many bytes were taken. With
        /// no converter it returns 0 with pcb 0.
        /// </summary>
        internal static int StreamSave(int dwCookie, IntPtr pbBuff, int cb, [In()] [Out()] ref int pcb)
        {
            int Result;
            byte[] TempBuffer=null;
            TRichEditStreamInfo StreamInfo;

            Result = 0; //S_OK
			// The cookie must be a GCHandle whose target is a TRichEditStreamInfo; this lookup and
			// cast sit before the try, so a wrong cookie throws out of the method instead of
			// turning into an error result.
			GCHandle GCHandle1=GCHandle.FromIntPtr((IntPtr)dwCookie);
			StreamInfo = (TRichEditStreamInfo)GCHandle1.Target;
			try
			{
				pcb = 0;
                if (StreamInfo.Converter != null)
                {
                    TempBuffer = new byte[cb < 0 ? 0 : cb];
                    Marshal.Copy(pbBuff, TempBuffer, 0, cb);
                    // Plain text arrives as UTF-16; it is re-encoded to the system default code
                    // page when no encoding is set, or to the chosen encoding unless that is
                    // already UTF-16.
                    if (StreamInfo.PlainText)
                    {
                        if (StreamInfo.Encoding == null)
                        {
                            Encoding encoding1 = Encoding.Unicode;
                            Encoding encoding2 = Encoding.Default;
                            byte[] numArray = TempBuffer;
                            TempBuffer = Encoding.Convert(encoding1, encoding2, numArray);
                        }
                        else if (!Encoding.Unicode.Equals(StreamInfo.Encoding))
                        {
                            Encoding encoding1 = Encoding.Unicode;
                            Encoding encoding2 = StreamInfo.Encoding;
                            byte[] numArray = TempBuffer;
                            TempBuffer = Encoding.Convert(encoding1, encoding2, numArray);
                        }
                    }
                    pcb = StreamInfo.Converter.ConvertWriteStream(StreamInfo.Stream, TempBuffer, (TempBuffer == null ? 0 : TempBuffer.Length));
                    // When conversion changed the byte count, a converter that wrote the whole
                    // converted buffer is reported as having taken all cb bytes. Example: cb 10
                    // for five ASCII characters becomes 5 default-page bytes; the converter
                    // returns 5, so pcb is set back to 10. A short write such as 3 is reported as
                    // 3.
                    if (pcb != cb)
                    {
                        if (pcb == (TempBuffer == null ? 0 : TempBuffer.Length))
                            pcb = cb;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is stored in CurrentException and cleared again; the method
                // returns 2 instead of rethrowing, so no managed exception leaves the callback.
                object exception = e is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException : e;
                Elrevia.Delphi.Units.System.CurrentException = exception;
                Result = 2;
                Elrevia.Delphi.Units.System.CurrentException = null;
            }
			return Result;
        }
        
        /// <summary>
        /// Fills native pbBuff through the converter behind the cookie, converting plain text to
        /// UTF-16 and normalising line breaks with AdjustLineBreaks. pcb receives the final byte
        /// count, 0 when nothing was read or there is no converter; the result is 0, or 1 after an
        /// exception.
        /// </summary>
        internal static int StreamLoad(int dwCookie, IntPtr pbBuff, int cb, [In()] [Out()] ref int pcb)
        {
            int Result;
            byte[] TempBuffer;
            TRichEditStreamInfo StreamInfo;
            int i=0;
            byte[] Preamble;

            Result = 0;
            GCHandle GCHandle1=GCHandle.FromIntPtr((IntPtr)dwCookie);
            StreamInfo = (TRichEditStreamInfo)GCHandle1.Target;
			// Sized from the full cb plus one, so the zero written just after the data at index
			// pcb always fits.
			TempBuffer = new byte[cb + 1 < 0 ? 0 : cb + 1];
			// Only a quarter of the space is requested from the converter, because single-byte text
			// doubles in size when it becomes UTF-16 and can double again when every line break
			// becomes CR LF. The count is then rounded down to even so a UTF-16 pair is never
			// split. Example: cb 4100 gives 1025, which becomes 1024.
			cb = cb / 4;
			if (cb % 2 > 0)
				cb = cb - 1;
			i = 0;
			pcb = 0;
            try
            {
                if (StreamInfo.Converter != null)
                    pcb = StreamInfo.Converter.ConvertReadStream(StreamInfo.Stream, TempBuffer, cb);

                if (pcb > 0)
                {
                    TempBuffer[pcb] = 0;
                    if (TempBuffer[pcb - 1] == 13)
                        TempBuffer[pcb - 1] = 0;
                    if (StreamInfo.PlainText)
                    {
                        // With no encoding the bytes are read as the system default code page, and
                        // the preamble check below is not made on this path.
                        if (StreamInfo.Encoding == null)
                        {
                            Encoding encoding1 = Encoding.Default;
                            Encoding encoding2 = Encoding.Unicode;
                            byte[] numArray = TempBuffer;
                            // Passing pcb limits conversion to the bytes read, leaving out the
                            // zero slot; pcb becomes the UTF-16 length, so 1024 ASCII bytes give
                            // 2048.
                            TempBuffer = Encoding.Convert(encoding1, encoding2, numArray, 0, pcb);
                            pcb = TempBuffer == null ? 0 : TempBuffer.Length;
                        }
                        else
                        {
                            if (!Encoding.Unicode.Equals(StreamInfo.Encoding))
                            {
                                Encoding encoding1 = StreamInfo.Encoding;
                                Encoding encoding2 = Encoding.Unicode;
                                byte[] numArray = TempBuffer;
                                TempBuffer = Encoding.Convert(encoding1, encoding2, numArray, 0, pcb);
                                pcb = TempBuffer == null ? 0 : TempBuffer.Length;
                            }
                            // If the UTF-16 data starts with the two-byte preamble of
                            // Encoding.Unicode, i skips it so AdjustLineBreaks does not copy it
                            // into pbBuff.
                            Preamble = Encoding.Unicode.GetPreamble();
                            if (pcb >= 2 && TempBuffer[0] == Preamble[0] && TempBuffer[1] == Preamble[1])
                                i = 2;
                        }
                    }
                    // Data that is not plain text reaches here unconverted and is still walked in
                    // two-byte pairs; pcb is passed as the end index, so copying stops at the
                    // data's end.
                    pcb = AdjustLineBreaks(pbBuff, TempBuffer, i, pcb);
                }
            }
            catch (Exception e)
            {
                object exception = e is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException : e;
                Elrevia.Delphi.Units.System.CurrentException = exception;
                Result = 1;
                Elrevia.Delphi.Units.System.CurrentException = null;
            }
            return Result;
        }
        
        /// <summary>
        /// Reports whether the stream's next bytes equal Signature without moving the stream: the
        /// position is restored in finally even if the read throws. A stream with fewer bytes left
        /// than the signature gives false. An empty or null signature asks for 0 bytes, and if the
        /// read reports 0 the loop is skipped and the result is true.
        /// </summary>
        internal static bool ContainsPreamble(TStream Stream, params byte[] Signature)
        {
            bool Result=true;
            int B=0;
            int i;
            int preambleLen;
            byte[] Preamble=null;
            int oldPos=0;
            int nRead=0;

            preambleLen = (Signature != null ? Signature.Length : 0);
            oldPos = (int)Stream.Position;
            try
            {
                Preamble = new byte[preambleLen < 0 ? 0 : preambleLen];
                nRead = Stream.Read(ref Preamble, preambleLen);
            }
            finally
            {
                Stream.Position = (int)oldPos;
            }
            // Compares with a 1-based i from 1 to preambleLen; B is raised by one so the loop
            // stops after index preambleLen. Example: a 3-byte signature gives B 4 and checks i 1,
            // 2 and 3, stopping at the first mismatch.
            if (nRead == preambleLen)
            {
                {
                    int i0 = 1;
                    B = preambleLen;
                    i = i0;
                    if (B >= i)
                    {
                        B++;
                        do
                        {
                            if (Preamble[i - 1] != Signature[i - 1])
                            {
                                Result = false;
                                break;
                            }
                            i++;
                        } while (i != B);
                    }
                }
            }
            else
            {
                Result = false;
            }
            return Result;
        }
        
        /// <summary>
        /// Adds an entry at the end of ConversionFormatList with the extension lower-cased, so RTF
        /// becomes rtf, or empty when String_Compare finds Ext equal to null. No duplicate check is
        /// made, so an appended extension already present sits after the earlier entry.
        /// </summary>
        internal static void AppendConversionFormat([In()] string Ext, [TAliasType(typeof(TConversion.ConversionKind))] TConversion.ConversionKind AClass)
        {
            TConversionFormat Format;
            string NewVar_0;
            if (Elrevia.Delphi.Units.System.String_Compare(Ext, null) != 0)
                NewVar_0 = Ext.ToLower();
            else
                NewVar_0 = "";
            Format.Extension = NewVar_0;
            Format.ConversionClass = AClass;
            ConversionFormatList.Add(Format);
        }
        
        /// <summary>
        /// Searches the toolbar in MenuToolBar circularly from the button after MenuButtonIndex, or
        /// before it when Forward is false, for the first button that is visible, enabled and
        /// grouped. Example: 4 buttons, start 3, forward tests 0, 1, 2, then 3. The start button is
        /// tested last, so it is returned only when no other button qualifies; null when there is
        /// no toolbar or no match.
        /// </summary>
        internal static TToolButton FindGroupedToolButton(bool Forward)
        {
            TToolButton Result=null;
            TToolBar ToolBar;
            int I;
            int Start;
            int Count;

            ToolBar = MenuToolBar;
            if (!((ToolBar) is null))
            {
                Start = MenuButtonIndex;
                I = Start;
                Count = ToolBar.ButtonCount;
                if (Forward)
                {
                    do
                    {
                        if (I == Count - 1)
                            I = 0;
                        else
                            I++;
                        Result = ToolBar[I];
                        if (Result.Visible && Result.Enabled && Result.Grouped)
                            return Result;
                    } while (!(I == Start));
                }
                else
                {
                    do
                    {
                        if (I == 0)
                            I = Count - 1;
                        else
                            I--;
                        Result = ToolBar[I];
                        if (Result.Visible && Result.Enabled && Result.Grouped)
                            return Result;
                    } while (!(I == Start));
                }
            }
            Result = null;
            return Result;
        }
        
        /// <summary>
        /// Hook procedure installed by InitToolMenuHooks; every message goes to CallNextHookEx and
        /// that result is returned on every path. Only when the result is 0 and Code is 2 does it
        /// act: tracking the selected menu item, cancelling or keeping the menu, and moving the
        /// open menu to another grouped button on arrow keys or mouse movement.
        /// </summary>
        internal static int ToolMenuGetMsgHook(int Code, int WParam, IntPtr lParam)
        {
            int Result;
            TControl NewMouseControl;
            tagMSG Msg;
            TToolButton NewToolButton;
            TMenu Menu;
            TPoint p;
            int ItemIndex;
            TFindItemKind ByWhat;

            Msg = (tagMSG)Marshal.PtrToStructure(lParam, typeof(tagMSG));
            // For a right-to-left menu the codes 37 and 39 in wParam are exchanged for any message
            // type and written back into the native MSG, so later hooks see the swapped value; the
            // local copy is updated too for the switch below.
            if (!(LastMenuItem is null))
            {
                Menu = LastMenuItem.GetParentMenu();
                if (Menu != null && Menu.IsRightToLeft())
                {
                    if (Msg.wParam == 37)
                    {
                        Msg.wParam = 39;
                        Marshal.WriteInt32(lParam, (int)Marshal.OffsetOf(typeof(tagMSG), "wParam"), Msg.wParam);
                    }
                    else if (Msg.wParam == 39)
                    {
                        Msg.wParam = 37;
                        Marshal.WriteInt32(lParam, (int)Marshal.OffsetOf(typeof(tagMSG), "wParam"), Msg.wParam);
                    }
                }
            }
			Result = Windows.CallNextHookEx(ToolMenuHook, Code, WParam, lParam);
			if (Result == 0 && Code == 2)
			{
				NewMouseControl = null;
				// Once per hook session, after the first filtered message, a message 256 with
				// wParam 40 is posted to that message's window.
				if (!InitDone)
				{
					InitDone = true;
    				Windows.PostMessage(Msg.hwnd, 256, 40, 0);
				}
				switch (Msg.message)
				{
                    case 287:
                        uint SelectParam = ((uint)Msg.wParam);
                        // A high word of 65535 with lParam 0 in message 287 ends the menu: the
                        // toolbar menu is cancelled unless StillModal is set.
                        if (((ushort)(SelectParam >> 16)) == 65535 && Msg.lParam == 0)
                        {
							if (StillModal)
								return Result;
							MenuToolBar.CancelMenu();
							return Result;
						}
						StillModal = false;
						ByWhat = TFindItemKind.fkCommand;
                        // Flag 16 in the high word selects a lookup by submenu handle, taken from
                        // GetSubMenu with the low word as position; otherwise the low word is the
                        // command id. Example: high word 16 and low word 2 look up the submenu at
                        // position 2 of the menu in lParam.
                        uint FlagsParam = ((uint)Msg.wParam);
                        ushort MenuFlags = (ushort)(FlagsParam >> 16);
                        if ((MenuFlags & 16) != 0)
                            ByWhat = TFindItemKind.fkHandle;
                        if (ByWhat == TFindItemKind.fkHandle)
                            ItemIndex = (int)Windows.GetSubMenu((uint)Msg.lParam, (ushort)(Msg.wParam));
                        else
                            ItemIndex = (ushort)(Msg.wParam);
						LastMenuItem = MenuToolBar.FTempMenu.FindItem(ItemIndex, ByWhat);
						break;
					case 260:
						// Message 260 with wParam 18 cancels the menu at once.
						if (Msg.wParam == 18)
						{
							MenuToolBar.CancelMenu();
							return Result;
						}
						break;
					case 256:
						// For message 256: 13 marks the menu result, 27 sets StillModal, and with
						// a known item 39 on an item with no children moves forward while 37 on an
						// item whose parent component is a TPopupMenu moves back.
						if (Msg.wParam == 13)
						{
							MenuToolBar.FMenuResult = true;
						}
						else if (Msg.wParam == 27)
						{
							StillModal = true;
						}
						else if (!(LastMenuItem is null))
						{
							if (Msg.wParam == 39 && LastMenuItem.Count == 0)
								NewMouseControl = FindGroupedToolButton(true);
							else if (Msg.wParam == 37 && (LastMenuItem.GetParentComponent()) is TPopupMenu)
								NewMouseControl = FindGroupedToolButton(false);
							else
								NewMouseControl = null;
							if (!(NewMouseControl is null))
								p = NewMouseControl.ClientToScreen(Types.Point(0, 0));
						}
						break;
					case 512:
						p = Msg.pt;
						// Only a changed position looks for a control under the cursor, so the
						// first mouse message at the position seeded by InitToolMenuHooks does
						// nothing.
						if (p.X != LastMousePos.X || p.Y != LastMousePos.Y)
						{
							NewMouseControl = Controls.FindDragTarget(p, false);
							LastMousePos = p;
						}
						break;
				}
				// Switching applies only to a different grouped TToolButton whose parent has a
				// handle; StillModal is set so a following menu-closing message 287 does not call
				// CancelMenu, then the button is clicked twice.
				if (!(NewMouseControl is null) && (NewMouseControl) is TToolButton)
				{
					NewToolButton = (NewMouseControl) as TToolButton;
					if (NewToolButton.Index != MenuButtonIndex && NewToolButton.Grouped && !((NewToolButton.Parent) is null) && NewToolButton.Parent.HandleAllocated())
					{
						StillModal = true;
						MenuToolBar.FCaptureChangeCancels = false;
						MenuToolBar.ClickButton((NewMouseControl) as TToolButton);
						MenuToolBar.ClickButton((NewMouseControl) as TToolButton);
					}
				}
			}
			return Result;
		}
        
        /// <summary>
        /// Resets StillModal and seeds LastMousePos with the current cursor, then installs the hook
        /// of type -1 for the current thread only if none is installed, so repeated calls never
        /// stack hooks.
        /// </summary>
        internal static void InitToolMenuHooks()
        {
            StillModal = false;
            Windows.GetCursorPos(out LastMousePos);
            if (ToolMenuHook == 0)
                ToolMenuHook = Windows.SetWindowsHookEx(-1, ToolMenuHookProc, 0, Windows.GetCurrentThreadId());
        }
        
        /// <summary>
        /// Removes the hook if present and resets the shared menu state, including InitDone so the
        /// next session posts its extra message again; with no hook installed it only resets the
        /// state.
        /// </summary>
        internal static void ReleaseToolMenuHooks()
        {
            if (ToolMenuHook != 0u)
                Windows.UnhookWindowsHookEx(ToolMenuHook);
			ToolMenuHook = 0u;
			LastMenuItem = null;
			MenuToolBar = null;
			MenuButtonIndex = -1;
			InitDone = false;
        }
        
        /// <summary>
        /// Second hook procedure, for MenuToolBar2. With Code 0, message 45057 cancels that
        /// toolbar's menu, message 273 removes this hook, and any other message is written back
        /// into the native MSG, with messages 256, 257, 258, 260 and 261 redirected to
        /// MenuToolBar2's window while the first hook is not installed. Every message still goes on
        /// to CallNextHookEx.
        /// </summary>
        internal static int ToolMenuKeyMsgHook(int Code, int WParam, IntPtr lParam)
        {
            int Result;
            tagMSG Msg;

            Msg = (tagMSG)Marshal.PtrToStructure(lParam, typeof(tagMSG));
            if (Code == 0)
            {
                if (Msg.message == 45057)
                {
                    MenuToolBar2.CancelMenu();
                }
                else if (Msg.message == 273)
                {
                    ReleaseToolMenuKeyHooks();
                }
                else
                {
                    if (ToolMenuHook == 0u)
                    {
                        if (Msg.message == 258 || Msg.message == 256 || Msg.message == 257 || Msg.message == 260 || Msg.message == 261)
                            Msg.hwnd = MenuToolBar2.Handle;
                    }
                    Marshal.StructureToPtr(Msg, lParam, false);
                }
            }
            Result = Windows.CallNextHookEx(ToolMenuKeyHook, Code, WParam, lParam);
            return Result;
        }
        
        /// <summary>
        /// Installs the hook of type 3 for the current thread only once; ReleaseToolMenuKeyHooks,
        /// or message 273 seen by the hook itself, removes it.
        /// </summary>
        internal static void InitToolMenuKeyHooks()
        {
            if (ToolMenuKeyHook == 0u)
                ToolMenuKeyHook = Windows.SetWindowsHookEx(3, ToolMenuKeyHookProc, 0, Windows.GetCurrentThreadId());
        }
        
        internal static void ReleaseToolMenuKeyHooks()
        {
            if (ToolMenuKeyHook != 0u)
                Windows.UnhookWindowsHookEx(ToolMenuKeyHook);
            ToolMenuKeyHook = 0u;
            MenuToolBar2 = null;
        }
        
        /// <summary>
        /// Switches every message identifier field to its alternate value when the system default
        /// character size is 1, and leaves the constructor's values otherwise; it never switches
        /// back.
        /// </summary>
        internal static void InitializeMessages()
        {
            if (Marshal.SystemDefaultCharSize == 1)
            {
                _HDM_INSERTITEM = 4609;
                _HDM_SETITEM = 4612;
                _SB_SETTEXT = 1025;
                _TCM_GETITEM = 4869;
                _TCM_SETITEM = 4870;
                _TCM_INSERTITEM = 4871;
                _TB_SAVERESTORE = 1050;
                _TB_ADDSTRING = 1052;
                _TB_SETBUTTONINFO = 1090;
                _TB_INSERTBUTTON = 1045;
                _CBEM_GETITEM = 1028;
                _CBEM_INSERTITEM = 1025;
                _CBEM_SETITEM = 1029;
                _ACM_OPEN = 1124;
                _RB_INSERTBAND = 1025;
                _RB_SETBANDINFO = 1030;
                _RB_GETBANDINFO = 1053;
            }
        }
        
        /// <summary>
        /// Rebuilds ConversionFormatList with the text entry first and the RTF entry second,
        /// dropping anything appended earlier, then selects the message identifiers; a later call
        /// resets both.
        /// </summary>
        public static void InitConversionFormatList()
        {
            ConversionFormatList = new TList();
            ConversionFormatList.Add(TextConversionFormat);
            ConversionFormatList.Add(RTFConversionFormat);
            InitializeMessages();
        }

        /// <summary>
        /// Declares one private field for each of the listed tab, status bar, tree view, rich edit,
        /// list view, toolbar and extended combo box types, and has no other members.
        /// </summary>
        private sealed class ControlTypeCache
        {
            private THitTest THitTest;
            private THitTests THitTests;
            private TTabChangingEvent TTabChangingEvent;
            private TTabPosition TTabPosition;
            private TTabStyle TTabStyle;
            private TDrawTabEvent TDrawTabEvent;
            private TTabGetImageEvent TTabGetImageEvent;
            private TCustomTabControl TCustomTabControl;
            private TTabSheet TTabSheet;
            private TPageControl TPageControl;
            private TStatusPanelStyle TStatusPanelStyle;
            private TStatusPanelBevel TStatusPanelBevel;
            private TStatusPanel TStatusPanel;
            private TStatusPanels TStatusPanels;
            private TCustomDrawPanelEvent TCustomDrawPanelEvent;
            private TSBCreatePanelClassEvent TSBCreatePanelClassEvent;
            private TCustomStatusBar TCustomStatusBar;
            private TDrawPanelEvent TDrawPanelEvent;
            private TStatusBar TStatusBar;
            private TCustomDrawTarget TCustomDrawTarget;
            private TCustomDrawStage TCustomDrawStage;
            private TCustomDrawState TCustomDrawState;
            private TNodeState TNodeState;
            private TNodeAttachMode TNodeAttachMode;
            private TAddMode TAddMode;
            private TNodeInfo TNodeInfo;
            private TTVCompareProc TTVCompareProc;
            private TTreeNode TTreeNode;
            private TTreeNodesEnumerator TTreeNodesEnumerator;
            private TNodeCache TNodeCache;
            private TTreeNodes TTreeNodes;
            private TSortType TSortType;
            private TMultiSelectStyles TMultiSelectStyles;
            private TMultiSelectStyle TMultiSelectStyle;
            private ETreeViewError ETreeViewError;
            private TTVChangingEvent TTVChangingEvent;
            private TTVChangedEvent TTVChangedEvent;
            private TTVEditingEvent TTVEditingEvent;
            private TTVEditedEvent TTVEditedEvent;
            private TTVExpandingEvent TTVExpandingEvent;
            private TTVCollapsingEvent TTVCollapsingEvent;
            private TTVExpandedEvent TTVExpandedEvent;
            private TTVCompareEvent TTVCompareEvent;
            private TTVCustomDrawEvent TTVCustomDrawEvent;
            private TTVCustomDrawItemEvent TTVCustomDrawItemEvent;
            private TTVAdvancedCustomDrawEvent TTVAdvancedCustomDrawEvent;
            private TTVAdvancedCustomDrawItemEvent TTVAdvancedCustomDrawItemEvent;
            private TTVCreateNodeClassEvent TTVCreateNodeClassEvent;
            private TTVEditInstance TTVEditInstance;
            private TCustomTreeView TCustomTreeView;
            private TTreeView TTreeView;
            private TAttributeType TAttributeType;
            private TConsistentAttribute TConsistentAttribute;
            private TConsistentAttributes TConsistentAttributes;
            private TTextAttributes TTextAttributes;
            private TNumberingStyle TNumberingStyle;
            private TParaAttributes TParaAttributes;
            private TRichEditResizeEvent TRichEditResizeEvent;
            private TRichEditProtectChange TRichEditProtectChange;
            private TRichEditSaveClipboard TRichEditSaveClipboard;
            private TSearchType TSearchType;
            private TSearchTypes TSearchTypes;
            private TConversion TConversion;
            private TConversionFormat TConversionFormat;
            private TRichEditStreamInfo TRichEditStreamInfo;
            private TCustomRichEdit TCustomRichEdit;
            private TRichEdit TRichEdit;
            private TWidth TWidth;
            private TListColumn TListColumn;
            private TListColumns TListColumns;
            private TDisplayCode TDisplayCode;
            private TListItem TListItem;
            private TListItemsEnumerator TListItemsEnumerator;
            private TListItems TListItems;
            private TWorkArea TWorkArea;
            private TWorkAreas TWorkAreas;
            private TIconArrangement TIconArrangement;
            private TIconOptions TIconOptions;
            private TOwnerDrawState TOwnerDrawState;
            private TListArrangement TListArrangement;
            private TViewStyle TViewStyle;
            private TItemState TItemState;
            private TItemStates TItemStates;
            private TItemChange TItemChange;
            private TItemFind TItemFind;
            private TSearchDirection TSearchDirection;
            private TListHotTrackStyle TListHotTrackStyle;
            private TListHotTrackStyles TListHotTrackStyles;
            private TItemRequests TItemRequests;
            private TItemRequest TItemRequest;
            private TLVDeletedEvent TLVDeletedEvent;
            private TLVEditingEvent TLVEditingEvent;
            private TLVEditedEvent TLVEditedEvent;
            private TLVChangeEvent TLVChangeEvent;
            private TLVChangingEvent TLVChangingEvent;
            private TLVColumnClickEvent TLVColumnClickEvent;
            private TLVColumnRClickEvent TLVColumnRClickEvent;
            private TLVCompareEvent TLVCompareEvent;
            private TLVNotifyEvent TLVNotifyEvent;
            private TLVSelectItemEvent TLVSelectItemEvent;
            private TLVDrawItemEvent TLVDrawItemEvent;
            private TLVCustomDrawEvent TLVCustomDrawEvent;
            private TLVCustomDrawItemEvent TLVCustomDrawItemEvent;
            private TLVCustomDrawSubItemEvent TLVCustomDrawSubItemEvent;
            private TLVAdvancedCustomDrawEvent TLVAdvancedCustomDrawEvent;
            private TLVAdvancedCustomDrawItemEvent TLVAdvancedCustomDrawItemEvent;
            private TLVAdvancedCustomDrawSubItemEvent TLVAdvancedCustomDrawSubItemEvent;
            private TLVOwnerDataEvent TLVOwnerDataEvent;
            private TLVOwnerDataFindEvent TLVOwnerDataFindEvent;
            private TLVOwnerDataHintEvent TLVOwnerDataHintEvent;
            private TLVOwnerDataStateChangeEvent TLVOwnerDataStateChangeEvent;
            private TLVSubItemImageEvent TLVSubItemImageEvent;
            private TLVInfoTipEvent TLVInfoTipEvent;
            private TLVCreateItemClassEvent TLVCreateItemClassEvent;
            private TLVCompareProc TLVCompareProc;
            private TLVInstances TLVInstances;
            private TCustomListView TCustomListView;
            private TListView TListView;
            private TListViewActionLink TListViewActionLink;
            private TToolButtonStyle TToolButtonStyle;
            private TToolButtonActionLink TToolButtonActionLink;
            private TToolButton TToolButton;
            private TTBCustomDrawFlags TTBCustomDrawFlags;
            private TTBCustomDrawEvent TTBCustomDrawEvent;
            private TTBCustomDrawBtnEvent TTBCustomDrawBtnEvent;
            private TTBAdvancedCustomDrawEvent TTBAdvancedCustomDrawEvent;
            private TTBAdvancedCustomDrawBtnEvent TTBAdvancedCustomDrawBtnEvent;
            private TTBCustomizeQueryEvent TTBCustomizeQueryEvent;
            private TTBNewButtonEvent TTBNewButtonEvent;
            private TTBButtonEvent TTBButtonEvent;
            private TToolBarEnumerator TToolBarEnumerator;
            private TToolBar TToolBar;
            private TComboExItem TComboExItem;
            private TComboExItems TComboExItems;
            private TComboBoxExStrings TComboBoxExStrings;
            private TComboBoxExStyle TComboBoxExStyle;
            private TComboBoxExStyleEx TComboBoxExStyleEx;
            private TComboBoxExStyles TComboBoxExStyles;
            private TAutoCompleteOption TAutoCompleteOption;
            private TAutoCompleteOptions TAutoCompleteOptions;
            private TComboExInstance TComboExInstance;
            private TCustomComboBoxEx TCustomComboBoxEx;
            private TComboBoxExActionLink TComboBoxExActionLink;
        }
    }
}
