// Stand-in for the missing VCL.NET Messages unit (Elrevia.Vcl.Messages): the message record
// classes (TMessage and the TWM*/TCM* views over it), the WM_*/CM_*/CN_* constants the code and
// the stand-in controls use, the Send*Message helpers, and Elrevia.Delphi.MessageRecords.Convert.
//
// As in VCL.NET the records are classes: TMessage holds Msg, WParam, LParam and Result (plus Data,
// the structure or text that a Win32 message would point at through LParam); every TWM*/TCM* view
// derives from TWMNoParams and wraps one TMessage (OriginalMessage), so a handler that changes a
// view's Result changes the message it was made from.
using System;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;

namespace Elrevia.Delphi
{
    /// <summary>Converts between message records: every record is a TMessage or a view over
    /// one, so converting means taking the TMessage and, for a view type, wrapping it.</summary>
    public static class MessageRecords
    {
        public static object Convert(object record, Type target)
        {
            Elrevia.Vcl.TMessage m = Elrevia.Vcl.TMessage.Of(record);
            if (target.IsAssignableFrom(typeof(Elrevia.Vcl.TMessage))) return m;
            return Activator.CreateInstance(target, m);
        }
    }
}

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.Messages")]
    public partial class TMessage
    {
        public int Msg;
        public int WParam;
        public int LParam;
        public int Result;
        /// <summary>What LParam would point at: a structure or a text.</summary>
        public object Data;

        public TMessage() { }
        public TMessage(uint Msg, int WParam, int LParam) { this.Msg = (int)Msg; this.WParam = WParam; this.LParam = LParam; }
        public TMessage(int Msg, int WParam, int LParam) { this.Msg = Msg; this.WParam = WParam; this.LParam = LParam; }
        public TMessage(uint Msg, uint WParam, int LParam) : this(Msg, (int)WParam, LParam) { }

        public int WParamLo { get { return (short)WParam; } }
        public int WParamHi { get { return (short)(WParam >> 16); } }
        public int LParamLo { get { return (short)LParam; } }
        public int LParamHi { get { return (short)(LParam >> 16); } }

        /// <summary>The TMessage a record is or wraps.</summary>
        public static TMessage Of(object record)
        {
            TMessage m = record as TMessage;
            if (m != null) return m;
            TWMNoParams v = record as TWMNoParams;
            if (v != null) return v.OriginalMessage;
            throw new InvalidCastException("not a message record: " + (record == null ? "nil" : record.GetType().Name));
        }
    }

    /// <summary>Base of every message view: forwards to the TMessage it wraps.</summary>
    [TUnitName("Elrevia.Vcl.Messages")]
    public partial class TWMNoParams
    {
        public TMessage OriginalMessage;

        public TWMNoParams() { OriginalMessage = new TMessage(); }
        public TWMNoParams(TMessage Message) { OriginalMessage = Message ?? new TMessage(); }

        public uint Msg { get { return (uint)OriginalMessage.Msg; } set { OriginalMessage.Msg = (int)value; } }
        public int Result { get { return OriginalMessage.Result; } set { OriginalMessage.Result = value; } }
        public int LParam { get { return OriginalMessage.LParam; } set { OriginalMessage.LParam = value; } }
        public int WParam { get { return OriginalMessage.WParam; } set { OriginalMessage.WParam = value; } }
        protected internal int GetWParam() { return OriginalMessage.WParam; }
        protected internal void SetWParam(int Value) { OriginalMessage.WParam = Value; }
        protected internal int GetLParam() { return OriginalMessage.LParam; }
        protected internal void SetLParam(int Value) { OriginalMessage.LParam = Value; }

        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        public class Meta : ClassReference
        {
            public static TWMNoParams.Meta Instance;
            static Meta() { Instance = new Meta(); }
            public Meta() { FInstanceTypeHandle = typeof(TWMNoParams).TypeHandle; }
            public virtual object CreateInstance() { return new TWMNoParams(); }
            public virtual object CreateInstance(TMessage Message) { return new TWMNoParams(Message); }
        }
    }

    /// <summary>Mouse messages: keys in WParam, X in the low and Y in the high word of LParam.</summary>
    public partial class TWMMouse : TWMNoParams
    {
        public TWMMouse() { }
        public TWMMouse(TMessage Message) : base(Message) { }
        public int Keys { get { return WParam; } set { WParam = value; } }
        public short XPos { get { return (short)LParam; } set { LParam = (LParam & ~0xFFFF) | (ushort)value; } }
        public short YPos { get { return (short)(LParam >> 16); } set { LParam = (LParam & 0xFFFF) | ((ushort)value << 16); } }
        public TSmallPoint Pos { get { return new TSmallPoint { X = XPos, Y = YPos }; } set { XPos = value.X; YPos = value.Y; } }
        /// <summary>The control that a CM_* mouse message is about (WParam/LParam carry it in
        /// Win32; here the message's Data).</summary>
        public TControl Sender { get { return OriginalMessage.Data as TControl; } set { OriginalMessage.Data = value; } }
    }

    public partial class TWMContextMenu : TWMNoParams
    {
        public TWMContextMenu() { }
        public TWMContextMenu(TMessage Message) : base(Message) { }
        public uint hWnd { get { return (uint)WParam; } set { WParam = (int)value; } }
        public short XPos { get { return (short)LParam; } set { LParam = (LParam & ~0xFFFF) | (ushort)value; } }
        public short YPos { get { return (short)(LParam >> 16); } set { LParam = (LParam & 0xFFFF) | ((ushort)value << 16); } }
        public TSmallPoint Pos { get { return new TSmallPoint { X = XPos, Y = YPos }; } set { XPos = value.X; YPos = value.Y; } }
    }

    public partial class TWMMouseActivate : TWMNoParams
    {
        public TWMMouseActivate() { }
        public TWMMouseActivate(TMessage Message) : base(Message) { }
        public uint TopLevel { get { return (uint)WParam; } set { WParam = (int)value; } }
        public short HitTestCode { get { return (short)LParam; } set { LParam = (LParam & ~0xFFFF) | (ushort)value; } }
        public short MouseMsg { get { return (short)(LParam >> 16); } set { LParam = (LParam & 0xFFFF) | ((ushort)value << 16); } }
    }

    /// <summary>Key messages: the virtual key in WParam, the key data in LParam.</summary>
    public partial class TWMKey : TWMNoParams
    {
        public TWMKey() { }
        public TWMKey(TMessage Message) : base(Message) { }
        public ushort CharCode { get { return (ushort)WParam; } set { WParam = value; } }
        public int KeyData { get { return LParam; } set { LParam = value; } }
    }

    /// <summary>WM_PAINT: the device context to paint on in WParam (0: the control makes one).</summary>
    public partial class TWMPaint : TWMNoParams
    {
        public TWMPaint() { }
        public TWMPaint(TMessage Message) : base(Message) { }
        public uint DC { get { return (uint)WParam; } set { WParam = (int)value; } }
    }

    public partial class TWMEraseBkgnd : TWMNoParams
    {
        public TWMEraseBkgnd() { }
        public TWMEraseBkgnd(TMessage Message) : base(Message) { }
        public uint DC { get { return (uint)WParam; } set { WParam = (int)value; } }
    }

    public partial class TWMPrint : TWMNoParams
    {
        public TWMPrint() { }
        public TWMPrint(TMessage Message) : base(Message) { }
        public uint DC { get { return (uint)WParam; } set { WParam = (int)value; } }
        public int Flags { get { return LParam; } set { LParam = value; } }
    }

    public partial class TWMSetText : TWMNoParams
    {
        public TWMSetText() { }
        public TWMSetText(TMessage Message) : base(Message) { }
        public string Text { get { return OriginalMessage.Data as string; } set { OriginalMessage.Data = value; } }
    }

    public partial class TWMSetFont : TWMNoParams
    {
        public TWMSetFont() { }
        public TWMSetFont(TMessage Message) : base(Message) { }
        public uint Font { get { return (uint)WParam; } set { WParam = (int)value; } }
        public bool Redraw { get { return LParam != 0; } set { LParam = value ? 1 : 0; } }
    }

    public partial class TWMSetCursor : TWMNoParams
    {
        public TWMSetCursor() { }
        public TWMSetCursor(TMessage Message) : base(Message) { }
        public uint CursorWnd { get { return (uint)WParam; } set { WParam = (int)value; } }
        public short HitTest { get { return (short)LParam; } set { LParam = (LParam & ~0xFFFF) | (ushort)value; } }
        public short MouseMsg { get { return (short)(LParam >> 16); } set { LParam = (LParam & 0xFFFF) | ((ushort)value << 16); } }
    }

    public partial class TWMWinIniChange : TWMNoParams
    {
        public TWMWinIniChange() { }
        public TWMWinIniChange(TMessage Message) : base(Message) { }
        public string Section { get { return OriginalMessage.Data as string; } set { OriginalMessage.Data = value; } }
    }

    public partial class TWMNotify : TWMNoParams
    {
        public TWMNotify() { }
        public TWMNotify(TMessage Message) : base(Message) { }
        public int IDCtrl { get { return WParam; } set { WParam = value; } }
        public tagNMHDR NMHdr
        {
            get { return OriginalMessage.Data is tagNMHDR ? (tagNMHDR)OriginalMessage.Data : default(tagNMHDR); }
            set { OriginalMessage.Data = value; }
        }
    }

    public partial class TWMDrawItem : TWMNoParams
    {
        public TWMDrawItem() { }
        public TWMDrawItem(TMessage Message) : base(Message) { }
        public int Ctl { get { return WParam; } set { WParam = value; } }
        public tagDRAWITEMSTRUCT DrawItemStruct
        {
            get { return OriginalMessage.Data is tagDRAWITEMSTRUCT ? (tagDRAWITEMSTRUCT)OriginalMessage.Data : default(tagDRAWITEMSTRUCT); }
            set { OriginalMessage.Data = value; }
        }
    }

    public partial class TWMMeasureItem : TWMNoParams
    {
        public TWMMeasureItem() { }
        public TWMMeasureItem(TMessage Message) : base(Message) { }
        public int IDCtl { get { return WParam; } set { WParam = value; } }
        public tagMEASUREITEMSTRUCT MeasureItemStruct
        {
            get { return OriginalMessage.Data is tagMEASUREITEMSTRUCT ? (tagMEASUREITEMSTRUCT)OriginalMessage.Data : default(tagMEASUREITEMSTRUCT); }
            set { OriginalMessage.Data = value; }
        }
    }

    /// <summary>CM_HINTSHOW: the hint record travels in the message's Data.</summary>
    public partial class TCMHintInfo : TWMNoParams
    {
        public TCMHintInfo() { }
        public TCMHintInfo(TMessage Message) : base(Message) { }
        public short XPos { get { return (short)WParam; } }
        public short YPos { get { return (short)(WParam >> 16); } }
        public THintInfo HintInfo
        {
            get { return OriginalMessage.Data is THintInfo ? (THintInfo)OriginalMessage.Data : default(THintInfo); }
            set { OriginalMessage.Data = value; }
        }
    }

    /// <summary>The item messages of the action bars: the item's object travels in LParam (as a
    /// GCHandle) and, for the stand-in's own senders, in Data.</summary>
    public partial class TCMItemMsg : TWMNoParams
    {
        public TCMItemMsg() { }
        public TCMItemMsg(TMessage Message) : base(Message) { }
        public object Sender { get { return OriginalMessage.Data; } set { OriginalMessage.Data = value; } }
    }

    /// <summary>What a hint window is told about the hint it shows.</summary>
    public partial struct THintInfo
    {
        public TControl HintControl;
        public TWinControl HintWindowClass;
        public TPoint HintPos;
        public int HintMaxWidth;
        public TColor HintColor;
        public TRect CursorRect;
        public TPoint CursorPos;
        public int ReshowTimeout;
        public int HideTimeout;
        public string HintStr;
        public object HintData;
    }
}

namespace Elrevia.Vcl.Units
{
    [TUnitName("Elrevia.Vcl.Messages")]
    public partial class Messages
    {
        public const uint WM_NULL = 0x0000, WM_CREATE = 0x0001, WM_DESTROY = 0x0002, WM_MOVE = 0x0003,
            WM_SIZE = 0x0005, WM_ACTIVATE = 0x0006, WM_SETFOCUS = 0x0007, WM_KILLFOCUS = 0x0008,
            WM_ENABLE = 0x000A, WM_SETREDRAW = 0x000B, WM_SETTEXT = 0x000C, WM_GETTEXT = 0x000D,
            WM_GETTEXTLENGTH = 0x000E, WM_PAINT = 0x000F, WM_CLOSE = 0x0010, WM_ERASEBKGND = 0x0014,
            WM_SHOWWINDOW = 0x0018, WM_SETCURSOR = 0x0020, WM_MOUSEACTIVATE = 0x0021,
            WM_DRAWITEM = 0x002B, WM_MEASUREITEM = 0x002C, WM_SETFONT = 0x0030, WM_GETFONT = 0x0031,
            WM_NOTIFY = 0x004E, WM_CONTEXTMENU = 0x007B, WM_NCDESTROY = 0x0082, WM_GETDLGCODE = 0x0087,
            WM_KEYFIRST = 0x0100, WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_CHAR = 0x0102,
            WM_SYSKEYDOWN = 0x0104, WM_SYSKEYUP = 0x0105, WM_SYSCHAR = 0x0106, WM_KEYLAST = 0x0108,
            WM_COMMAND = 0x0111, WM_TIMER = 0x0113, WM_HSCROLL = 0x0114, WM_VSCROLL = 0x0115,
            WM_MOUSEFIRST = 0x0200, WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202,
            WM_LBUTTONDBLCLK = 0x0203, WM_RBUTTONDOWN = 0x0204, WM_RBUTTONUP = 0x0205,
            WM_RBUTTONDBLCLK = 0x0206, WM_MBUTTONDOWN = 0x0207, WM_MBUTTONUP = 0x0208,
            WM_MBUTTONDBLCLK = 0x0209, WM_MOUSEWHEEL = 0x020A, WM_MOUSELAST = 0x020A,
            WM_CANCELMODE = 0x001F, WM_PRINTCLIENT = 0x0318, WM_USER = 0x0400;

        // CM_* ids as the first-commit handlers carry them (CM_BASE = 0xB000).
        public const uint CM_BASE = 0xB000, CM_ACTIVATE = CM_BASE + 0, CM_DEACTIVATE = CM_BASE + 1,
            CM_DIALOGKEY = CM_BASE + 5, CM_DIALOGCHAR = CM_BASE + 6, CM_PARENTFONTCHANGED = CM_BASE + 8,
            CM_PARENTCOLORCHANGED = CM_BASE + 9, CM_VISIBLECHANGED = CM_BASE + 11,
            CM_ENABLEDCHANGED = CM_BASE + 12, CM_COLORCHANGED = CM_BASE + 13, CM_FONTCHANGED = CM_BASE + 14,
            CM_CURSORCHANGED = CM_BASE + 15, CM_TEXTCHANGED = CM_BASE + 18, CM_MOUSEENTER = CM_BASE + 19,
            CM_MOUSELEAVE = CM_BASE + 20, CM_SHOWINGCHANGED = CM_BASE + 25, CM_ENTER = CM_BASE + 26,
            CM_EXIT = CM_BASE + 27, CM_SHOWHINTCHANGED = CM_BASE + 34, CM_DRAG = CM_BASE + 47,
            CM_BIDIMODECHANGED = CM_BASE + 60, CM_HINTSHOW = 0xB130;

        public const uint CN_BASE = 0xBC00, CN_COMMAND = CN_BASE + WM_COMMAND, CN_NOTIFY = CN_BASE + WM_NOTIFY,
            CN_DRAWITEM = CN_BASE + WM_DRAWITEM, CN_MEASUREITEM = CN_BASE + WM_MEASUREITEM,
            CN_KEYDOWN = CN_BASE + WM_KEYDOWN, CN_CHAR = CN_BASE + WM_CHAR;

        static Messages() { }

        /// <summary>Sends a message whose LParam would point at a structure: the structure goes in
        /// the message's Data. Returns the message's result.</summary>
        public static int SendStructMessage(uint Handle, uint Msg, int WParam, object Data)
        {
            TMessage m = new TMessage(Msg, WParam, 0) { Data = Data };
            return Controls.SendTo(Handle, m);
        }

        /// <summary>Sends a message that fills a structure; the filled structure comes back in
        /// Data (Unused is the flag that it is only read).</summary>
        public static int SendGetStructMessage<T>(uint Handle, uint Msg, int WParam, ref T Data, bool Unused)
        {
            TMessage m = new TMessage(Msg, WParam, 0) { Data = Data };
            int r = Controls.SendTo(Handle, m);
            if (m.Data is T) Data = (T)m.Data;
            return r;
        }

        public static int SendTextMessage(uint Handle, uint Msg, int WParam, string Text)
        {
            TMessage m = new TMessage(Msg, WParam, 0) { Data = Text };
            return Controls.SendTo(Handle, m);
        }

        /// <summary>Sends a message that returns a text (at most BufLen characters) in Data.</summary>
        public static int SendGetTextMessage(uint Handle, uint Msg, int WParam, ref string Text, int BufLen, bool Unused)
        {
            TMessage m = new TMessage(Msg, WParam, 0) { Data = Text };
            int r = Controls.SendTo(Handle, m);
            string s = m.Data as string;
            if (s != null) Text = BufLen >= 0 && s.Length > BufLen ? s.Substring(0, BufLen) : s;
            return r;
        }
    }
}
