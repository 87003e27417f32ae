/*
 * Wraps the system open-file dialog as a component whose settings live in fields until
 * LaunchDialog passes the dialog data it receives to GetOpenFileName. While the dialog runs,
 * ExplorerHook records the dialog window in FHandle on message 272, and WndProc turns
 * notifications carried by message 78 into the DoCanClose, DoTypeChange, DoIncludeItem, DoShow,
 * DoSelectionChange and DoFolderChange calls. On a confirm notification, CanClose fills FFiles
 * from the returned buffer through GetFileNames, asks DoCanClose, then clears the list again.
 * While FHandle is nonzero, FileName and FilterIndex report live dialog values instead of the
 * stored fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ss = Elrevia.Vcl.Units.SysUtils;
using w = Elrevia.Vcl.Units.Windows;
using m = Elrevia.Vcl.Units.Messages;
using c = Elrevia.Vcl.Units.CommDlg;

namespace Elrevia.Vcl
{
	[Elrevia.Delphi.TUnitName("Elrevia.Vcl.Dialogs")]
	public class TOpenDialog : TCommonDialog
	{
		internal TStrings FHistoryList;
		internal TOpenOptions FOptions;
		internal string FFilter;
		internal int FFilterIndex;
		/// <summary>
		/// Filter index last reported by the open dialog with notification -607. GetFilterIndex
		/// prefers it over FFilterIndex while FHandle is nonzero.
		/// </summary>
		internal int FCurrentFilterIndex;
		internal string FInitialDir;
		internal string FTitle;
		internal string FDefaultExt;
		internal string FFileName;
		/// <summary>
		/// Holds the selected paths only while CanClose runs: GetFileNames fills it, and CanClose
		/// clears it once DoCanClose returns.
		/// </summary>
		internal TStrings FFiles;
		internal TFileEditStyle FFileEditStyle;
		internal TNotifyEvent FOnSelectionChange;
		internal TNotifyEvent FOnFolderChange;
		internal TNotifyEvent FOnTypeChange;
		internal TCloseQueryEvent FOnCanClose;
		internal TIncludeItemEvent FOnIncludeItem;
		internal TOpenOptionsEx FOptionsEx;
		internal TFNCommDlgHook FExplorerHookDelegate;

		[TFileName]
		[Browsable(true)]
		public string FileName
		{
			[return: TFileName]
			get
			{
				return GetFileName();
			}
			[param:TFileName]
			set
			{
				SetFileName(value);
			}
		}

		[Browsable(true)]
		public string InitialDir
		{
			get
			{
				return GetInitialDir();
			}
			[param:In]
			set
			{
				SetInitialDir(value);
			}
		}

		[Browsable(true)]
		public string Filter
		{
			get
			{
				return FFilter;
			}
			set
			{
				FFilter = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(1)]
		public int FilterIndex
		{
			get
			{
				// Reads through GetFilterIndex, so while the dialog window exists this returns the
				// live index. The setter only changes FFilterIndex, the starting value.
				return GetFilterIndex();
			}
			set
			{
				FFilterIndex = value;
			}
		}

		[DefaultValue((int)(TOpenOptions.ofHideReadOnly | TOpenOptions.ofEnableSizing))]
		[Browsable(true)]
		public TOpenOptions Options
		{
			get
			{
				return FOptions;
			}
			set
			{
				FOptions = value;
			}
		}

		[Browsable(true)]
		public string Title
		{
			get
			{
				return FTitle;
			}
			set
			{
				FTitle = value;
			}
		}

		[Browsable(true)]
		public string DefaultExt
		{
			get
			{
				return FDefaultExt;
			}
			set
			{
				FDefaultExt = value;
			}
		}

		[Browsable(false)]
		public TFileEditStyle FileEditStyle
		{
			get
			{
				return FFileEditStyle;
			}
			set
			{
				FFileEditStyle = value;
			}
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public TOpenOptionsEx OptionsEx
		{
			get
			{
				return FOptionsEx;
			}
			set
			{
				FOptionsEx = value;
			}
		}

		/// <summary>
		/// Each of these events holds a single handler: adding replaces whatever was stored, and
		/// removing clears the field only when the very same delegate instance is stored.
		/// </summary>
		public event TCloseQueryEvent OnCanClose
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnCanClose(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if(ReferenceEquals(get_OnCanClose(), value))
					set_OnCanClose(null);
			}
		}

		public event TNotifyEvent OnFolderChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnFolderChange(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if(ReferenceEquals(get_OnFolderChange(), value))
					set_OnFolderChange(null);
			}
		}

		public event TNotifyEvent OnSelectionChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnSelectionChange(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if(ReferenceEquals(get_OnSelectionChange(), value))
					set_OnSelectionChange(null);
			}
		}

		public event TNotifyEvent OnTypeChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnTypeChange(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if(ReferenceEquals(get_OnTypeChange(), value))
					set_OnTypeChange(null);
			}
		}

		public event TIncludeItemEvent OnIncludeItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnIncludeItem(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if(ReferenceEquals(get_OnIncludeItem(), value))
					set_OnIncludeItem(null);
			}
		}

		[return: TFileName]
		internal string GetFileName()
		{
			string fn = "";
			// With new-style controls and an open window, the name is requested from the parent of
			// FHandle with message 1125 into a 260-character buffer and cut at the first NUL, so
			// "a.txt\0\0…" yields "a.txt". Otherwise the stored FFileName is returned.
			if(Elrevia.Vcl.Units.Controls.NewStyleControls && FHandle != 0) {
				m.SendGetTextMessage(w.GetParent(FHandle), 1125, 260, ref fn, 260, false);
				int p = fn.IndexOf('\0');
				if(p >= 0)
					return fn.Substring(0, p);
				return fn;
			}
			return FFileName;
		}

		internal TStrings GetFiles()
		{
			TStrings Result = FFiles;
			return Result;
		}

		internal int GetFilterIndex()
		{
			int Result;
			if(FHandle != 0)
				Result = FCurrentFilterIndex;
			else
				Result = FFilterIndex;
			return Result;
		}

		internal string GetInitialDir()
		{
			string Result = FInitialDir;
			return Result;
		}

		internal void ReadFileEditStyle(TReader Reader)
		{
			Reader.ReadIdent();
		}

		internal void SetFileName([TFileName] string Value)
		{
			// Null and empty compare equal here, so assigning null over an empty name, or the
			// reverse, leaves the field as it was.
			if((Value ?? "") != (FFileName ?? ""))
				FFileName = Value;
		}

		internal void SetHistoryList(TStrings Value)
		{
			FHistoryList.Assign(Value);
		}

		internal void SetInitialDir([In] string Value)
		{
			// At most one trailing path delimiter is removed, and only when the text is longer
			// than one character and the delimiter does not follow a colon. For example,
			// "C:\Temp\" becomes "C:\Temp", while "C:\" and "\" stay unchanged, and null gives "".
			int i = Value != null ? Value.Length : 0;
			if((i > 1) && ss.IsPathDelimiter(Value, i) && !ss.IsDelimiter(":", Value, i - 1))
				--i;
			FInitialDir = i > 0 ? Value.Substring(0, i) : "";
		}

		private static string SliceText([In] string S)
		{
			int p;
			string Result = "";
			// Converts a '|'-separated filter into a NUL-separated list ending in two NULs. For
			// example, "Text|*.txt" becomes "Text\0*.txt\0\0", and null or empty input gives a
			// lone "\0".
			if(!String.IsNullOrEmpty(S)) {
				Result = S + '\0';
				p = Result.IndexOf('|');
				if(0 <= p) {
					do {
						Result = Result.Substring(0, p) + '\0' + Result.Substring(p + 1);
						++p;
						p = Result.IndexOf('|', p);
					} while(0 <= p);
				}
			}
			Result += '\0';
			return Result;
		}

		protected internal bool CanClose(ref tagOFN OpenFileName)
		{
			// GetFileNames also sets FFileName, so a handler of OnCanClose can read both FileName
			// and Files. A false result makes WndProc refuse the close.
			GetFileNames(ref OpenFileName);
			bool Result = DoCanClose();
			FFiles.Clear();
			return Result;
		}

		protected internal virtual bool DoCanClose()
		{
			// Starts as true, so with no handler the dialog may close; the handler vetoes by
			// setting the ref flag to false.
			bool Result = true;
			if(FOnCanClose != null)
				FOnCanClose(this, ref Result);
			return Result;
		}

		protected internal override Elrevia.Delphi.LongBool LaunchDialog(IntPtr DialogData)
		{
			return c.GetOpenFileName(DialogData);
		}

		protected internal virtual void DoSelectionChange()
		{
			if(FOnSelectionChange != null)
				FOnSelectionChange(this);
		}

		protected internal virtual void DoFolderChange()
		{
			if(FOnFolderChange != null)
				FOnFolderChange(this);
		}

		protected internal virtual void DoTypeChange()
		{
			if(FOnTypeChange != null)
				FOnTypeChange(this);
		}

		protected internal virtual void DoIncludeItem([In, TOFNotifyEx] _OFNOTIFYEX OFN, ref bool Include)
		{
			if(FOnIncludeItem != null)
				FOnIncludeItem(OFN, ref Include);
		}

		protected internal override void DefineProperties(TFiler Filer)
		{
			base.DefineProperties(Filer);
			// Only a reader is registered: ReadFileEditStyle consumes the identifier and discards
			// it, so streams containing FileEditStyle still load, but FFileEditStyle is never set
			// from them or written out.
			Filer.DefineProperty("FileEditStyle", new TReaderProc(ReadFileEditStyle), null, false);
		}

		protected internal void GetFileNames(ref tagOFN OpenFileName)
		{
			SeparatorHolder Separator = new SeparatorHolder();
			Separator.Separator = '\0';
			// With multi-select, entries are split on a space for old-style dialogs or when
			// new-style controls are off, and on NUL otherwise.
			if((FOptions & TOpenOptions.ofAllowMultiSelect) != 0)
				if((FOptions & TOpenOptions.ofOldStyleDialog) != 0 || !Elrevia.Vcl.Units.Controls.NewStyleControls)
					Separator.Separator = ' ';
			if((FOptions & TOpenOptions.ofAllowMultiSelect) != 0) {
				// The length passed is in bytes, because ExtractFileName advances by byte offsets.
				// For example, 260 characters at 2 bytes each gives 520. FFileName then takes the
				// first collected path.
				GetFileNames(this, ref Separator, OpenFileName.lpstrFile, (int)OpenFileName.nMaxFile * Marshal.SystemDefaultCharSize);
				FFileName = FFiles[0];
			}
			else {
				// Without multi-select the buffer holds one NUL-terminated path, which becomes
				// both FFileName and the only entry of FFiles.
				FFileName = Marshal.PtrToStringAuto(OpenFileName.lpstrFile);
				FFiles.Add(FFileName);
			}
		}

		protected internal virtual TRect GetStaticRect()
		{
			TRect Result;
			if(FHandle != 0) {
				// Explorer-style dialogs use dialog item 1119, whose screen rectangle
				// MapWindowPoints (source window 0) converts into FHandle's client coordinates as
				// two points. Old-style dialogs use the whole client area, and with no window the
				// result is an empty rectangle.
				if((Options & TOpenOptions.ofOldStyleDialog) == 0) {
					w.GetWindowRect(w.GetDlgItem(FHandle, 1119), out Result);
					w.MapWindowPoints(0, FHandle, ref Result, 2);
				}
				else
					w.GetClientRect(FHandle, out Result);
			}
			else
				Result = Elrevia.Vcl.Units.Types.EmptyRect;
			return Result;
		}

		public TOpenDialog(System.ComponentModel.Component AOwner) : base(AOwner)
		{
			FHistoryList = new TStringList();
			// These defaults match the DefaultValue attributes on Options and FilterIndex, so
			// untouched values are not streamed.
			FOptions = TOpenOptions.ofHideReadOnly | TOpenOptions.ofEnableSizing;
			FOptionsEx = 0;
			FFiles = new TStringList();
			FFilterIndex = 1;
			FFileEditStyle = TFileEditStyle.fsEdit;
			FExplorerHookDelegate = new TFNCommDlgHook(ExplorerHook);
		}

		public override void Dispose()
		{
			// Disposed_ turns repeated calls into no-ops; both string lists are freed before the
			// base dispose runs.
			if(!Disposed_) {
				FFiles.Free();
				FHistoryList.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		protected internal override void WndProc(ref TMessage Message)
		{
			// Starts at 0, so message 272 on a new-style dialog, which is not passed on at all,
			// returns 0.
			Message.Result = 0;
			if((Message.Msg != 272) || (Options & TOpenOptions.ofOldStyleDialog) != 0) {
				if(Message.Msg == 78) {
					tagOFN OpenFileName;
					_OFNOTIFY notify = (_OFNOTIFY)Marshal.PtrToStructure((IntPtr)Message.LParam, typeof(_OFNOTIFY));
					switch(notify.hdr.code) {
						case -606:
							OpenFileName = (tagOFN)Marshal.PtrToStructure(notify.lpOFN, typeof(tagOFN));
							// A refused close stores 1 as the result and in window value 0, then
							// returns early so base.WndProc cannot overwrite it.
							if(!CanClose(ref OpenFileName)) {
								Message.Result = 1;
								w.SetWindowLong(Handle, 0, Message.Result);
								return;
							}
							break;
						case -607:
							OpenFileName = (tagOFN)Marshal.PtrToStructure(notify.lpOFN, typeof(tagOFN));
							int i = (int)OpenFileName.nFilterIndex;
							// OnTypeChange fires only when the index differs from the one last
							// seen, so repeated reports of the same filter stay silent.
							if(i != FCurrentFilterIndex) {
								FCurrentFilterIndex = i;
								DoTypeChange();
							}
							break;
						case -608:
							if(Message.LParam != 0) {
								_OFNOTIFYEX OFNEx = (_OFNOTIFYEX)Marshal.PtrToStructure((IntPtr)Message.LParam, typeof(_OFNOTIFYEX));
								// An item is included unless the handler clears the flag; the
								// flag's value becomes the message result.
								bool Include = true;
								DoIncludeItem(OFNEx, ref Include);
								Message.Result = Include ? 1 : 0;
							}
							break;
						case -601:
							DoShow();
							break;
						case -602:
							DoSelectionChange();
							break;
						case -603:
							DoFolderChange();
							break;
					}
				}
				base.WndProc(ref Message);
			}
		}

		public uint ExplorerHook([HWND] uint Wnd, uint Msg, int WParam, int LParam)
		{
			uint Result = 0;
			// Result is never changed, so this always returns 0. On message 272 it stores Wnd in
			// FHandle, puts FObjectInstance in window slot -4 while keeping the old value in
			// FDefWndProc, and forwards the same message through CallWindowProc.
			if(Msg == 272) {
				FHandle = Wnd;
				FDefWndProc = w.SetWindowLong(Wnd, -4, FObjectInstance);
				w.CallWindowProc(FObjectInstance, Wnd, Msg, WParam, LParam);
			}
			else if(Msg == 78) {
				tagNMHDR nMHDR = (tagNMHDR)Marshal.PtrToStructure((IntPtr)LParam, typeof(tagNMHDR));
				// On notification -601, the window whose handle is read from slot -8 of Wnd is
				// centered.
				if(nMHDR.code == -601)
					Elrevia.Vcl.Units.Dialogs.CenterWindow((uint)w.GetWindowLong(Wnd, -8));
			}
			return Result;
		}

		[Browsable(false)]
		public TStrings Files
		{
			get
			{
				return GetFiles();
			}
		}

		[Browsable(false)]
		public TStrings HistoryList
		{
			get
			{
				return FHistoryList;
			}
			set
			{
				SetHistoryList(value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TIncludeItemEvent get_OnIncludeItem()
		{
			return FOnIncludeItem;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnIncludeItem(TIncludeItemEvent Value)
		{
			FOnIncludeItem = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnFolderChange()
		{
			return FOnFolderChange;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnFolderChange(TNotifyEvent Value)
		{
			FOnFolderChange = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCloseQueryEvent get_OnCanClose()
		{
			return FOnCanClose;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnCanClose(TCloseQueryEvent Value)
		{
			FOnCanClose = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnTypeChange()
		{
			return FOnTypeChange;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnTypeChange(TNotifyEvent Value)
		{
			FOnTypeChange = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnSelectionChange()
		{
			return FOnSelectionChange;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnSelectionChange(TNotifyEvent Value)
		{
			FOnSelectionChange = Value;
		}

		static TOpenDialog()
		{
			// Forces the class constructor of the Dialogs unit to run before this type is first
			// used.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Dialogs).TypeHandle);
		}

		private static int ExtractFileName([In] ref SeparatorHolder a, IntPtr Str, int Idx, int MaxPos, [TFileName] ref string Name)
		{
			char C;
			// Reads characters at byte offset Idx, one or two bytes each according to
			// SystemDefaultCharSize, until a separator, a NUL or MaxPos. A terminator found at the
			// very start returns MaxPos with an empty Name, which ends the caller's loop. For
			// example, "ab\0" read from 0 with 2-byte characters gives "ab" and returns 6, the
			// offset just past the NUL.
			Name = "";
			int Result = Idx;
			if(Result < MaxPos) {
				do{
					if(Marshal.SystemDefaultCharSize == 1)
						C = (char)Marshal.ReadByte(Str, Result);
					else
						C = (char)Marshal.ReadInt16(Str, Result);
					if(C == a.Separator || C == '\0') {
						if(Result == Idx) {
							Result = MaxPos;
							break;
						}
						Result += Marshal.SystemDefaultCharSize;
						break;
					}
					Name += C.ToString();
					Result += Marshal.SystemDefaultCharSize;
				} while(Result < MaxPos);
			}
			return Result;
		}

		private static void GetFileNames([In] TOpenDialog Self, [In] ref SeparatorHolder a, IntPtr buffer, int maxLen)
		{
			int i = 0;
			string S = null;
			string D = null;
			// The first entry is a directory, or the only full path when nothing follows. For
			// example, "C:\dir\0a.txt\0b.txt\0\0" gives "C:\dir\a.txt" and "C:\dir\b.txt".
			i = ExtractFileName(ref a, buffer, i, maxLen, ref D);
			i = ExtractFileName(ref a, buffer, i, maxLen, ref S);
			if(String.IsNullOrEmpty(S))
				Self.FFiles.Add(D);
			else {
				if(D[D.Length - 1] != '\\')
					D += ('\\');
				do {
					// A name is kept as is when it starts with a backslash, or when it is longer
					// than three characters and starts like "X:\". Any other name gets the
					// directory prefixed.
					if(S[0] != '\\')
						if(S.Length <= 3 || S[1] != ':' || S[2] != '\\')
							S = D + S;
					Self.FFiles.Add(S);
					i = ExtractFileName(ref a, buffer, i, maxLen, ref S);
				} while(!String.IsNullOrEmpty(S));
			}
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public class OpenDialogFactory : TCommonDialog.CommonDialogFactory
		{
			/// <summary>
			/// Created once by the static constructor. Its FClassParent links to the common-dialog
			/// factory, and CreateInstance builds a TOpenDialog for the given owner.
			/// </summary>
			public static TOpenDialog.OpenDialogFactory Instance;

			public OpenDialogFactory()
			{
				FInstanceTypeHandle = typeof(TOpenDialog).TypeHandle;
				FClassParent = TCommonDialog.CommonDialogFactory.Instance;
			}

			static OpenDialogFactory()
			{
				Instance = new TOpenDialog.OpenDialogFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TOpenDialog).TypeHandle);
			}

			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				return new TOpenDialog(AOwner);
			}
		}
	}
}
