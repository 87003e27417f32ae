/*
 * Implements a rich text edit control over TCustomMemo, using a RICHEDIT20 window class subclassed
 * in CreateParams. Text is held by a separate line list bound to this control, and the Lines
 * property here hides the memo's own list. Selection, caret and print operations send messages to
 * the live Handle and pack character ranges into structs. When the window is destroyed, its text
 * is saved into a memory stream behind a plain-text flag byte, and CreateWnd reads that stream
 * back into the new window. Handlers for protect, clipboard save, selection and resize are single
 * delegates reached through synchronized accessors.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.ComCtrls")]
	public class TCustomRichEdit : TCustomMemo
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class RichEditFactory : TCustomMemo.MemoFactory
		{
			public static RichEditFactory Instance16;

			public RichEditFactory()
			{
				FInstanceTypeHandle = typeof(TCustomRichEdit).TypeHandle;
				FClassParent = TCustomMemo.MemoFactory.Instance;
			}

			static RichEditFactory()
			{
				Instance16 = new RichEditFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomRichEdit).TypeHandle);
			}

			public override object CreateInstance(Component AOwner)
			{
				object result = new TCustomRichEdit(AOwner);
				return result;
			}
		}

		static TCustomRichEdit()
		{
			// Runs ComCtrls' class constructor so that unit's static setup has run before this
			// class is used.
			RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
		}

		protected internal bool HideSelection
		{
			get
			{
				bool fHideSelection = FHideSelection;
				return fHideSelection;
			}
			set
			{
				SetHideSelection(value);
			}
		}

		protected internal bool HideScrollBars
		{
			get
			{
				bool fHideScrollBars = FHideScrollBars;
				return fHideScrollBars;
			}
			set
			{
				SetHideScrollBars(value);
			}
		}

		/// <summary>
		/// Hides TCustomMemo.Lines, so inside this class Lines means the rich edit list, not
		/// FLines.
		/// </summary>
		protected internal TStrings Lines
		{
			get
			{
				TStrings fRichEditStrings = FRichEditStrings;
				return fRichEditStrings;
			}
			set
			{
				SetRichEditStrings(value);
			}
		}

		protected internal bool PlainText
		{
			get
			{
				bool plainText = GetPlainText();
				return plainText;
			}
			set
			{
				SetPlainText(value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal TRichEditSaveClipboard get_OnSaveClipboard()
		{
			TRichEditSaveClipboard fOnSaveClipboard = FOnSaveClipboard;
			return fOnSaveClipboard;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal void set_OnSaveClipboard(TRichEditSaveClipboard Value)
		{
			FOnSaveClipboard = Value;
		}

		/// <summary>
		/// Each handler slot holds one delegate. Add replaces whatever is there, and remove clears
		/// the slot only when given the current delegate. The synchronized accessors lock on this
		/// instance.
		/// </summary>
		[Browsable(false)]
		protected internal event TRichEditSaveClipboard OnSaveClipboard
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnSaveClipboard(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnSaveClipboard() == (object)value)
				{
					set_OnSaveClipboard(null);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal TNotifyEvent get_OnSelectionChange()
		{
			TNotifyEvent fOnSelChange = FOnSelChange;
			return fOnSelChange;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal void set_OnSelectionChange(TNotifyEvent Value)
		{
			FOnSelChange = Value;
		}

		[Browsable(false)]
		protected internal event TNotifyEvent OnSelectionChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnSelectionChange(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnSelectionChange() == (object)value)
				{
					set_OnSelectionChange(null);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal TRichEditProtectChange get_OnProtectChange()
		{
			TRichEditProtectChange fOnProtectChange = FOnProtectChange;
			return fOnProtectChange;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal void set_OnProtectChange(TRichEditProtectChange Value)
		{
			FOnProtectChange = Value;
		}

		[Browsable(false)]
		protected internal event TRichEditProtectChange OnProtectChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnProtectChange(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnProtectChange() == (object)value)
				{
					set_OnProtectChange(null);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal TRichEditResizeEvent get_OnResizeRequest()
		{
			TRichEditResizeEvent fOnResizeRequest = FOnResizeRequest;
			return fOnResizeRequest;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal void set_OnResizeRequest(TRichEditResizeEvent Value)
		{
			FOnResizeRequest = Value;
		}

		[Browsable(false)]
		protected internal event TRichEditResizeEvent OnResizeRequest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnResizeRequest(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if ((object)get_OnResizeRequest() == (object)value)
				{
					set_OnResizeRequest(null);
				}
			}
		}

		internal bool FHideScrollBars;

		internal TTextAttributes FSelAttributes;

		internal TTextAttributes FDefAttributes;

		internal TParaAttributes FParagraph;

		internal TAlignment FOldParaAlignment;

		/// <summary>
		/// Screen value for the same device-caps index that Print uses for its vertical pixels per
		/// inch.
		/// </summary>
		internal int FScreenLogPixels;

		internal TStrings FRichEditStrings;

		/// <summary>
		/// Text snapshot made by DestroyWnd, then read and freed by CreateWnd.
		/// </summary>
		internal TMemoryStream FMemStream;

		internal TNotifyEvent FOnSelChange;

		internal bool FHideSelection;

		/// <summary>
		/// Modified as it was when DestroyWnd ran.
		/// </summary>
		internal bool FModified;

		internal TConversion.ConversionKind FDefaultConverter;

		internal TRichEditResizeEvent FOnResizeRequest;

		internal TRichEditProtectChange FOnProtectChange;

		internal TRichEditSaveClipboard FOnSaveClipboard;

		internal TRect FPageRect;

		/// <summary>
		/// The handle is created first so paragraph attributes are read from a live window. Only
		/// the alignment member is rewritten, as the Alignment ordinal plus one, so ordinal 0
		/// becomes 1.
		/// </summary>
		[MessageMethod(45116)]
		public virtual void CMBiDiModeChanged(ref TMessage Message)
		{
			PARAFORMAT2 pARAFORMAT = default(PARAFORMAT2);
			pARAFORMAT.__Initialize__();
			HandleNeeded();
			base.CMBiDiModeChanged(ref Message);
			Paragraph.GetAttributes(ref pARAFORMAT);
			pARAFORMAT.dwMask = 8u;
			pARAFORMAT.wAlignment = (ushort)(Alignment + 1);
			Paragraph.SetAttributes(ref pARAFORMAT);
		}

		[MessageMethod(45069)]
		public virtual void CMColorChanged(ref TMessage Message)
		{
			base.CMColorChanged(ref Message);
			// Passes the new color, converted to an RGB value, to the control.
			ComCtrls.SendMessage(Handle, 1091u, 0, Graphics.ColorToRGB(Color));
		}

		[MessageMethod(45070)]
		public virtual void CMFontChanged(ref TMessage Message)
		{
			// Copies the control font into the default text attributes; WMSetFont does the same.
			FDefAttributes.Assign(Font);
		}

		/// <summary>
		/// Plain-text mode belongs to the line list, and this method and SetPlainText only forward
		/// to it.
		/// </summary>
		internal bool GetPlainText()
		{
			bool plainText = (Lines as RichEditLines).PlainText;
			return plainText;
		}

		/// <summary>
		/// With no handler, Allow stays false, so a change to protected text is refused.
		/// SaveClipboard below defaults the other way, to true.
		/// </summary>
		internal bool ProtectChange(int StartPos, int EndPos)
		{
			bool Allow = false;
			if (get_OnProtectChange() != null)
			{
				get_OnProtectChange().Invoke(this, StartPos, EndPos, ref Allow);
			}
			return Allow;
		}

		internal bool SaveClipboard(int NumObj, int NumChars)
		{
			bool DoSave = true;
			if (get_OnSaveClipboard() != null)
			{
				get_OnSaveClipboard().Invoke(this, NumObj, NumChars, ref DoSave);
			}
			return DoSave;
		}

		/// <summary>
		/// Scroll bar hiding is a creation style, so a change recreates the window.
		/// SetHideSelection instead updates the live control by message.
		/// </summary>
		internal void SetHideScrollBars(bool Value)
		{
			if (HideScrollBars != Value)
			{
				FHideScrollBars = Value;
				RecreateWnd();
			}
		}

		internal void SetHideSelection(bool Value)
		{
			if (HideSelection != Value)
			{
				FHideSelection = Value;
				ComCtrls.SendMessage(Handle, 1087u, (HideSelection ? 1 : 0), 1);
			}
		}

		internal void SetPlainText(bool Value)
		{
			(Lines as RichEditLines).PlainText = Value;
		}

		internal void SetRichEditStrings(TStrings Value)
		{
			FRichEditStrings.Assign(Value);
		}

		internal void SetDefAttributes(TTextAttributes Value)
		{
			DefAttributes.Assign(Value);
		}

		internal void SetSelAttributes(TTextAttributes Value)
		{
			SelAttributes.Assign(Value);
		}

		[MessageMethod(130)]
		public virtual void WMNCDestroy(ref TWMNoParams Message)
		{
			base.WMNCDestroy(ref Message);
		}

		/// <summary>
		/// If the base handler left the cursor unset, the cursor position is truncated to 16-bit
		/// parts, packed into lParam, and message 132 is performed. Reply 1 picks screen cursor -4,
		/// and replies 6 or 7 pick -2. For example, the point (300, 70000) packs as 300 | 4464
		/// &lt;&lt; 16.
		/// </summary>
		[MessageMethod(32)]
		public virtual void WMSetCursor(ref TWMSetCursor Message)
		{
			base.WMSetCursor(ref Message);
			if (Message.Result == 0)
			{
				Message.Result = 1;
				TPoint cursorPos = default(TPoint);
				Windows.GetCursorPos(out cursorPos);
				TSmallPoint smallPoint = default(TSmallPoint);
				smallPoint.X = (short)cursorPos.X;
				smallPoint.Y = (short)cursorPos.Y;
				ushort x = (ushort)smallPoint.X;
				ushort y = (ushort)smallPoint.Y;
				int lParam = (int)x | (int)y << 16;
				int hitTest = Perform(132u, 0, lParam);
				if (hitTest == 1)
				{
					Windows.SetCursor(Forms.Screen.get_Cursors(-4));
				}
				else if (hitTest == 6 || hitTest == 7)
				{
					Windows.SetCursor(Forms.Screen.get_Cursors(-2));
				}
			}
		}

		[MessageMethod(15)]
		public virtual void WMPaint(ref TWMPaint Message)
		{
			TRect IntersectRect = default(TRect);
			// If the pending update region touches the rightmost 3-pixel strip of the client area,
			// the whole strip is invalidated so it repaints in full.
			if ((int)Windows.GetUpdateRect(Handle, out IntersectRect, (LongBool)(-1)) != 0)
			{
				TRect R = default(TRect);
				R = Types.Rect(ClientRect.Right - 3, ClientRect.Top, ClientRect.Right, ClientRect.Bottom);
				if (Types.IntersectRect(out IntersectRect, IntersectRect, R))
				{
					Windows.InvalidateRect(Handle, ref R, (LongBool)(-1));
				}
			}
			// Painting is a flag shared by all instances. A paint that arrives while another is in
			// progress only invalidates for later, and the finally block clears the flag even if
			// painting throws.
			if (ComCtrls.Painting)
			{
				Invalidate();
				return;
			}
			ComCtrls.Painting = true;
			try
			{
				base.WMPaint(ref Message);
			}
			finally
			{
				ComCtrls.Painting = false;
			}
		}

		[MessageMethod(48)]
		public virtual void WMSetFont(ref TWMSetFont Message)
		{
			FDefAttributes.Assign(Font);
		}

		[MessageMethod(517)]
		public virtual void WMRButtonUp(ref TWMMouse Message)
		{
			// The extra message is sent only when the major OS version is below 5.
			if (SysUtils.Win32MajorVersion < 5)
			{
				TSmallPoint smallPoint = default(TSmallPoint);
				ushort x = (ushort)smallPoint.X;
				ushort y = (ushort)smallPoint.Y;
				uint lParam = (uint)((int)x | (int)y << 16);
				Perform(123u, (int)Handle, (int)lParam);
			}
			base.WMRButtonUp(ref Message);
		}

		protected internal override void CreateParams(ref TCreateParams Params)
		{
			// The shared HandleWrapper is created on first use and initializes the RichEd20
			// library before the base parameters are built.
			if (ComCtrls.HandleWrapper == null)
			{
				ComCtrls.HandleWrapper = new HandleHolder();
			}
			ComCtrls.HandleWrapper.InitializeRichEd20();
			base.CreateParams(ref Params);
			// One-byte system characters select the ANSI class; any other size selects the wide
			// class.
			string classname = ((Marshal.SystemDefaultCharSize != 1) ? "RICHEDIT20W" : "RICHEDIT20A");
			CreateSubClass(ref Params, classname);
			Params.Style |= WindowStyleFlags.HideScrollBars[FHideScrollBars ? 1 : 0] | WindowStyleFlags.HideSelections[HideSelection ? 1 : 0];
			Params.WindowClass.style &= 4294967292u;
		}

		protected internal override void CreateWnd()
		{
			// Base window creation and the reload below would change Modified, so its value is
			// saved here and restored at the end.
			bool Temp = Modified;
			base.CreateWnd();
			if (SysUtils.SysLocale.FarEast && (SysUtils.SysLocale.PriLangID != 17))
				Font.Charset = Elrevia.Vcl.Units.Graphics.GetDefFontCharSet();
			ComCtrls.SendMessage(Handle, 1093u, 0, 2883585);
			ComCtrls.SendMessage(Handle, 1091u, 0, Graphics.ColorToRGB(Color));
			if (FMemStream != null)
			{
				bool OldPlain = PlainText;
				byte Temp2 = 0;
				// The first byte written by DestroyWnd is a flag. If it is nonzero, or plain text
				// was already on, the text loads as plain text, and the old mode is restored
				// afterwards.
				FMemStream.ReadBuffer(ref Temp2, 1);
				PlainText = ((Temp2 != 0) || OldPlain);
				try
				{
					Lines.LoadFromStream(FMemStream, System.Text.Encoding.Unicode);
					FMemStream.Free();
					FMemStream = null;
				}
				finally
				{
					PlainText = OldPlain;
				}
			}
			Modified = Temp;
		}

		protected internal override void DestroyWnd()
		{
			// The text is read from the window, so the snapshot must be taken before
			// base.DestroyWnd. At design time the flag byte is 1 and the text is saved as plain
			// text; otherwise the byte is 0 and the current mode is used. The stream is rewound so
			// CreateWnd starts reading at the flag byte.
			FModified = Modified;
			FMemStream = new TMemoryStream();
			bool OldPlain = PlainText;
			bool Temp = (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0;
			PlainText = Temp || OldPlain;
			FMemStream.WriteBuffer((uint)(Temp ? 1 : 0), 1);
			try
			{
				Lines.SaveToStream(FMemStream, System.Text.Encoding.Unicode);
				FMemStream.Position = 0L;
			}
			finally
			{
				PlainText = OldPlain;
			}
			base.DestroyWnd();
		}

		protected internal virtual void RequestSize([In] TRect Rect)
		{
			if (get_OnResizeRequest() != null)
				get_OnResizeRequest().Invoke(this, Rect);
		}

		protected internal virtual void SelectionChange()
		{
			if (get_OnSelectionChange() != null)
				get_OnSelectionChange().Invoke(this);
		}

		protected internal override void DoSetMaxLength(int Value)
		{
			ComCtrls.SendMessage(Handle, 1077u, 0, Value);
		}

		protected internal override TPoint GetCaretPos()
		{
			TPoint result = default(TPoint);
			_charrange lParam = default(_charrange);
			object boxedRange = lParam;
			// The range struct is boxed so the helper can fill it through a ref object, then
			// unboxed. X takes cpMax and Y comes from message 1078 given X. X then loses the reply
			// to message 187 sent with -1, which matches the scheme SetCaretPos reverses.
			Elrevia.Vcl.Units.Messages.SendGetStructMessage(Handle, 1076u, 0, ref boxedRange, false);
			lParam = (_charrange)boxedRange;
			result.X = lParam.cpMax;
			result.Y = ComCtrls.SendMessage(Handle, 1078u, 0, result.X);
			result.X -= ComCtrls.SendMessage(Handle, 187u, -1, 0);
			return result;
		}

		protected internal override void SetCaretPos([In] TPoint Value)
		{
			_charrange lParam = default(_charrange);
			// Both ends of the range get the same offset, so the caret lands there with nothing
			// selected.
			lParam.cpMin = ComCtrls.SendMessage(Handle, 187u, Value.Y, 0) + Value.X;
			lParam.cpMax = lParam.cpMin;
			Elrevia.Vcl.Units.Messages.SendStructMessage(Handle, 1079u, 0, lParam);
		}

		protected internal override int GetSelLength()
		{
			_charrange lParam = default(_charrange);
			object boxedRange = lParam;
			Elrevia.Vcl.Units.Messages.SendGetStructMessage(Handle, 1076u, 0, ref boxedRange, false);
			lParam = (_charrange)boxedRange;
			int result = lParam.cpMax - lParam.cpMin;
			return result;
		}

		protected internal override int GetSelStart()
		{
			_charrange lParam = default(_charrange);
			object boxedRange = lParam;
			Elrevia.Vcl.Units.Messages.SendGetStructMessage(Handle, 1076u, 0, ref boxedRange, false);
			lParam = (_charrange)boxedRange;
			int result = lParam.cpMin;
			return result;
		}

		protected internal override string GetSelText()
		{
			string Result = default(string);
			// The buffer size is the selection length plus one, leaving room for a terminating
			// character.
			Elrevia.Vcl.Units.Messages.SendGetTextMessage(Handle, 1086u, 0, ref Result, GetSelLength() + 1, true);
			return Result;
		}

		protected internal override void SetSelLength(int Value)
		{
			_charrange lParam = default(_charrange);
			object boxedRange = lParam;
			Elrevia.Vcl.Units.Messages.SendGetStructMessage(Handle, 1076u, 0, ref boxedRange, false);
			lParam = (_charrange)boxedRange;
			// Keeps the current start and moves the end, so start 10 with Value 5 becomes 10..15.
			// Message 1073 is sent after the new range is set.
			lParam.cpMax = lParam.cpMin + Value;
			Elrevia.Vcl.Units.Messages.SendStructMessage(Handle, 1079u, 0, lParam);
			ComCtrls.SendMessage(Handle, 1073u, 0, 0);
		}

		protected internal override void SetSelStart(int Value)
		{
			_charrange lParam = default(_charrange);
			lParam.cpMin = Value;
			lParam.cpMax = Value;
			Elrevia.Vcl.Units.Messages.SendStructMessage(Handle, 1079u, 0, lParam);
		}

		public TCustomRichEdit(Component AOwner)
			: base(AOwner)
		{
			// Creates the selected-text, default-text and paragraph attribute objects and the line
			// list bound to this control. HideSelection is stored directly, while HideScrollBars
			// goes through its setter. The screen DC is released right after its device caps are
			// read.
			ControlStyle |= TControlStyle.csNeedsBorderPaint;
			FSelAttributes = new TTextAttributes(this, TAttributeType.atSelected);
			FDefAttributes = new TTextAttributes(this, TAttributeType.atDefaultText);
			FParagraph = new TParaAttributes(this);
			FRichEditStrings = new RichEditLines();
			(FRichEditStrings as RichEditLines).RichEdit = this;
			TabStop = true;
			Width = 185;
			Height = 89;
			AutoSize = false;
			DoubleBuffered = false;
			FHideSelection = true;
			HideScrollBars = true;
			uint dC = Windows.GetDC(0u);
			FScreenLogPixels = Windows.GetDeviceCaps(dC, 90);
			DefaultConverter = TConversion.ConversionKind.Instance;
			Windows.ReleaseDC(0u, dC);
			FOldParaAlignment = Alignment;
			Perform(45117u, 0, 0);
		}

		public override void Dispose()
		{
			// Frees every owned helper, including any pending text snapshot, before the base
			// teardown. The Disposed_ check makes repeat calls do nothing.
			if (!base.Disposed_)
			{
				FSelAttributes.Free();
				FDefAttributes.Free();
				FParagraph.Free();
				FRichEditStrings.Free();
				FMemStream.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public override void Clear()
		{
			base.Clear();
			// Modified is reset after clearing so that an emptied control reads as unmodified.
			Modified = false;
		}

		/// <summary>
		/// Returns the selection length, capped at BufSize - 1, and Buffer gets that many
		/// characters from the start (Copy is 1-based). With "abcdef" and BufSize 4, the result is
		/// 3 and Buffer is "abc"; a null selection gives 0.
		/// </summary>
		public int GetSelTextBuf(ref string Buffer, int BufSize)
		{
			int Result = 0;
			string SelText = GetSelText();
			Result = (SelText?.Length ?? 0);
			if (BufSize <= (SelText?.Length ?? 0))
			{
				Result = BufSize - 1;
			}
			Buffer = Elrevia.Delphi.Units.System.Copy(SelText, 1, Result);
			return Result;
		}

		/// <summary>
		/// Prints the whole text page by page, with sizes given in twips (1440 per inch).
		/// </summary>
		public virtual void Print([In] string Caption)
		{
			int Done = default(int);
			TPrinter printer = Printers.Printer();
			printer.Title = Caption;
			printer.BeginDoc();
			_formatrange _formatrange = default(_formatrange);
			_formatrange.hdc = printer.Handle;
			_formatrange.hdcTarget = _formatrange.hdc;
			int pixelsPerInchX = Windows.GetDeviceCaps(printer.Handle, 88);
			int pixelsPerInchY = Windows.GetDeviceCaps(printer.Handle, 90);
			// An empty PageRect means the full printer page from the origin; otherwise the
			// rectangle is scaled from device pixels. For example, 4960 pixels at 600 per inch
			// give 4960 * 1440 / 600 = 11904.
			if (Types.IsRectEmpty(PageRect))
			{
				_formatrange.rc.Right = printer.PageWidth * 1440 / pixelsPerInchX;
				_formatrange.rc.Bottom = printer.PageHeight * 1440 / pixelsPerInchY;
			}
			else
			{
				_formatrange.rc.Left = PageRect.Left * 1440 / pixelsPerInchX;
				_formatrange.rc.Top = PageRect.Top * 1440 / pixelsPerInchY;
				_formatrange.rc.Right = PageRect.Right * 1440 / pixelsPerInchX;
				_formatrange.rc.Bottom = PageRect.Bottom * 1440 / pixelsPerInchY;
			}
			_formatrange.rcPage = _formatrange.rc;
			TRect printRect = _formatrange.rc;
			int nextChar = 0;
			GETTEXTLENGTHEX gETTEXTLENGTHEX = default(GETTEXTLENGTHEX);
			gETTEXTLENGTHEX.flags = 8u;
			if (Marshal.SystemDefaultCharSize == 1)
			{
				gETTEXTLENGTHEX.codepage = 0u;
			}
			else
			{
				gETTEXTLENGTHEX.codepage = 1200u;
			}
			// The query struct is copied into unmanaged memory for the message, and that memory is
			// freed even if sending fails. The reply, Done, is the count the page loop stops at.
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GETTEXTLENGTHEX)));
			try
			{
				Marshal.StructureToPtr(gETTEXTLENGTHEX, intPtr, false);
				Done = Elrevia.Vcl.Units.ComCtrls.SendMessage(Handle, 1119u, intPtr.ToInt32(), 0);
			}
			finally
			{
				Marshal.FreeHGlobal(intPtr);
			}
			// cpMax -1 lets each page run to the end of the text. The mapping mode is switched,
			// and the old one is kept for the finally block.
			_formatrange.chrg.cpMax = -1;
			int mapMode = Windows.SetMapMode(_formatrange.hdc, 1);
			Elrevia.Vcl.Units.ComCtrls.SendMessage(Handle, 1081u, 0, 0);
			try
			{
				// Each pass resets rc to the page rectangle, starts at the next unprinted
				// character, and takes the reply as the next start. A new page opens only while
				// the reply is below Done and not -1, so with Done 5000 and replies 2100, 4300 and
				// 5000, three pages print.
				do
				{
					_formatrange.rc = printRect;
					_formatrange.chrg.cpMin = nextChar;
					nextChar = Elrevia.Vcl.Units.Messages.SendStructMessage(Handle, 1081u, 1, _formatrange);
					if (nextChar < Done && nextChar != -1)
					{
						printer.NewPage();
					}
				}
				while (nextChar < Done && nextChar != -1);
				printer.EndDoc();
			}
			finally
			{
				// The same message with zero arguments is sent before the loop and again here,
				// even when printing fails.
				Elrevia.Vcl.Units.ComCtrls.SendMessage(Handle, 1081u, 0, 0);
				Windows.SetMapMode(_formatrange.hdc, mapMode);
			}
		}

		/// <summary>
		/// Forwards the extension and conversion class to ComCtrls.AppendConversionFormat.
		/// </summary>
		[TMethodAttribute(4u)]
		public static void RegisterConversionFormat(RichEditFactory Self, [In] string AExtension, [TAliasType(typeof(TConversion.ConversionKind))] TConversion.ConversionKind AConversionClass)
		{
			Elrevia.Vcl.Units.ComCtrls.AppendConversionFormat(AExtension, AConversionClass);
		}

		[Browsable(false)]
		[TAliasType(typeof(TConversion.ConversionKind))]
		public TConversion.ConversionKind DefaultConverter
		{
			[return: TAliasType(typeof(TConversion.ConversionKind))]
			get
			{
				TConversion.ConversionKind fDefaultConverter = FDefaultConverter;
				return fDefaultConverter;
			}
			[param: TAliasType(typeof(TConversion.ConversionKind))]
			set
			{
				FDefaultConverter = value;
			}
		}

		[Browsable(false)]
		public TTextAttributes DefAttributes
		{
			get
			{
				TTextAttributes fDefAttributes = FDefAttributes;
				return fDefAttributes;
			}
			set
			{
				SetDefAttributes(value);
			}
		}

		[Browsable(false)]
		public TTextAttributes SelAttributes
		{
			get
			{
				TTextAttributes fSelAttributes = FSelAttributes;
				return fSelAttributes;
			}
			set
			{
				SetSelAttributes(value);
			}
		}

		/// <summary>
		/// An empty rectangle makes Print use the whole printer page.
		/// </summary>
		[Browsable(false)]
		public TRect PageRect
		{
			get
			{
				TRect fPageRect = FPageRect;
				return fPageRect;
			}
			set
			{
				FPageRect = value;
			}
		}

		[Browsable(false)]
		public TParaAttributes Paragraph
		{
			get
			{
				TParaAttributes fParagraph = FParagraph;
				return fParagraph;
			}
		}
	}
}
