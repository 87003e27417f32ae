/*
 * Implements a multi-line edit control on top of TCustomEdit. CreateParams bakes alignment, scroll
 * bars and word wrap into the window style, so their setters recreate the window when a value
 * changes. The tab and return flags are read on each message instead and need no recreation. The
 * nested factory creates instances, and the class constructors make the StdCtrls unit's static
 * setup run first.
 */
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.StdCtrls")]
	public class TCustomMemo : TCustomEdit
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MemoFactory : TCustomEdit.EditFactory
		{
			/// <summary>
			/// Singleton set by the static constructor. FClassParent links it to the edit factory,
			/// mirroring the class hierarchy.
			/// </summary>
			public static MemoFactory Instance;

			public MemoFactory()
			{
				FInstanceTypeHandle = typeof(TCustomMemo).TypeHandle;
				FClassParent = TCustomEdit.EditFactory.Instance;
			}

			static MemoFactory()
			{
				Instance = new MemoFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomMemo).TypeHandle);
			}

			public override object CreateInstance(Component AOwner)
			{
				object result = new TCustomMemo(AOwner);
				return result;
			}
		}

		static TCustomMemo()
		{
			RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
		}

		internal TStrings FLines;

		internal TAlignment FAlignment;

		internal TScrollStyle FScrollBars;

		internal bool FWordWrap;

		internal bool FWantReturns;

		internal bool FWantTabs;

		/// <summary>
		/// After the default reply, bit 2 is set or cleared to match FWantTabs, and bit 4 is
		/// cleared when FWantReturns is false.
		/// </summary>
		[MessageMethod(135)]
		public virtual void WMGetDlgCode(ref TWMNoParams Message)
		{
			TCustomMemo tCustomMemo = this;
			object tMessage = Message;
			tCustomMemo.DefaultHandler(ref tMessage);
			Message = tMessage as TWMNoParams;
			if (FWantTabs)
			{
				Message.Result |= 2;
			}
			else
			{
				Message.Result &= -3;
			}
			if (!FWantReturns)
			{
				Message.Result &= -5;
			}
		}

		[MessageMethod(130)]
		public virtual void WMNCDestroy(ref TWMNoParams Message)
		{
			base.WMNCDestroy(ref Message);
		}

		/// <summary>
		/// X starts as the high 16 bits of the first reply, and Y comes from message 201 given that
		/// X. X then loses the reply to message 187 sent with -1, so a high word of 57 and a reply
		/// of 50 give X = 7. SetCaretPos adds that reply back.
		/// </summary>
		protected internal virtual TPoint GetCaretPos()
		{
			TPoint result = default(TPoint);
			result.X = (StdCtrls.SendMessage(Handle, 176u, 0, 0) >> 16) & 65535;
			result.Y = StdCtrls.SendMessage(Handle, 201u, result.X, 0);
			result.X -= StdCtrls.SendMessage(Handle, 187u, -1, 0);
			return result;
		}

		/// <summary>
		/// Sends Value.Y through message 187, adds Value.X, and passes that offset as both ends of
		/// message 177, leaving an empty selection there.
		/// </summary>
		protected internal virtual void SetCaretPos([In] TPoint Value)
		{
			int text = StdCtrls.SendMessage(Handle, 187u, Value.Y, 0) + Value.X;
			StdCtrls.SendMessage(Handle, 177u, text, text);
		}

		protected internal override void CreateParams(ref TCreateParams Params)
		{
			base.CreateParams(ref Params);
			// The word-wrap entry for FWordWrap is masked out, then bit 4 and the alignment and
			// scroll bar entries are added. These bits are fixed when the window is created, which
			// is why the setters call RecreateWnd.
			Params.Style = (Params.Style & ~MemoStyles.MemoWordWraps[FWordWrap ? 1 : 0]) | 4 | MemoStyles.MemoAlignments[UseRightToLeftAlignment() ? 1 : 0, (int)FAlignment] | MemoStyles.ScrollBar[(int)FScrollBars];
		}

		protected internal override void CreateWindowHandle([In] TCreateParams Params)
		{
			// Under a Far East locale on a platform other than 2, style bit 2048 is left off at
			// creation. Message 207 is sent instead, but only for a nonzero handle.
			if (SysUtils.SysLocale.FarEast && SysUtils.Win32Platform != 2 && ((int)Params.Style & 2048) != 0)
			{
				base.WindowHandle = Windows.CreateWindowEx(Params.ExStyle, Params.WinClassName, "", Params.Style & 0xFFFFF7FF, Params.X, Params.Y, Params.Width, Params.Height, Params.WndParent, 0u, WinUtils.HInstance(), Params.Param);
				if (base.WindowHandle != 0)
				{
					StdCtrls.SendMessage(base.WindowHandle, 207u, 1, 0);
				}
			}
			else
			{
				base.WindowHandle = Windows.CreateWindowEx(Params.ExStyle, Params.WinClassName, "", Params.Style, Params.X, Params.Y, Params.Width, Params.Height, Params.WndParent, 0u, WinUtils.HInstance(), Params.Param);
			}
			Messages.SendTextMessage(base.WindowHandle, 12u, 0, Params.Caption);
		}

		protected internal override void KeyPress(ref char Key)
		{
			base.KeyPress(ref Key);
			// Turning the carriage return into #0 keeps it from being inserted when returns are
			// not wanted.
			if (Key == '\r' && !FWantReturns)
			{
				Key = '\0';
			}
		}

		protected internal override void Loaded()
		{
			base.Loaded();
			// Loading marks the text as changed, so the flag is reset here.
			Modified = false;
		}

		protected internal void SetAlignment(TAlignment Value)
		{
			if ((int)FAlignment != (int)Value)
			{
				FAlignment = Value;
				RecreateWnd();
			}
		}

		protected internal void SetLines(TStrings Value)
		{
			// Copies into the existing list, which keeps that list's link to this memo.
			FLines.Assign(Value);
		}

		protected internal void SetScrollBars(TScrollStyle Value)
		{
			if ((int)FScrollBars != (int)Value)
			{
				FScrollBars = Value;
				RecreateWnd();
			}
		}

		protected internal void SetWordWrap(bool Value)
		{
			if (Value != FWordWrap)
			{
				FWordWrap = Value;
				RecreateWnd();
			}
		}

		protected internal TAlignment Alignment
		{
			get
			{
				TAlignment fAlignment = FAlignment;
				return fAlignment;
			}
			set
			{
				SetAlignment(value);
			}
		}

		protected internal TScrollStyle ScrollBars
		{
			get
			{
				TScrollStyle fScrollBars = FScrollBars;
				return fScrollBars;
			}
			set
			{
				SetScrollBars(value);
			}
		}

		protected internal bool WantReturns
		{
			get
			{
				bool fWantReturns = FWantReturns;
				return fWantReturns;
			}
			set
			{
				FWantReturns = value;
			}
		}

		protected internal bool WantTabs
		{
			get
			{
				bool fWantTabs = FWantTabs;
				return fWantTabs;
			}
			set
			{
				FWantTabs = value;
			}
		}

		protected internal bool WordWrap
		{
			get
			{
				bool fWordWrap = FWordWrap;
				return fWordWrap;
			}
			set
			{
				SetWordWrap(value);
			}
		}

		public TCustomMemo(Component AOwner)
			: base(AOwner)
		{
			Width = 185;
			Height = 89;
			AutoSize = false;
			FWordWrap = true;
			FWantReturns = true;
			FLines = new MemoLines();
			(FLines as MemoLines).Memo = this;
			ParentBackground = false;
		}

		public override void Dispose()
		{
			if (!base.Disposed_)
			{
				FLines.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public override TAlignment GetControlsAlignment()
		{
			TAlignment fAlignment = FAlignment;
			return fAlignment;
		}

		[Browsable(false)]
		public TPoint CaretPos
		{
			get
			{
				TPoint caretPos = GetCaretPos();
				return caretPos;
			}
			[param: In]
			set
			{
				SetCaretPos(value);
			}
		}

		[Browsable(false)]
		public TStrings Lines
		{
			get
			{
				TStrings fLines = FLines;
				return fLines;
			}
			set
			{
				SetLines(value);
			}
		}
	}
}
