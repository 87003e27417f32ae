// Stand-in for the missing part of the framework's Windows unit (Elrevia.Vcl.Windows): the Win32
// members the code calls but no first-commit file declares (the first-commit class in
// 002_CAD/src/Elrevia/Vcl/Units/Windows.cs holds the DllImports). Drawing calls act on the
// stand-in's device contexts (GdiHandles); window calls act on the Windows Forms window whose
// handle they are given; messages go to that window's WndProc. Written from the code's callers.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Sd = System.Drawing;
using Wf = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>Win32 MSG.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagMSG
    {
        public uint hwnd;
        public uint message;
        public int wParam;
        public int lParam;
        public uint time;
        public TPoint pt;
    }
}

namespace Elrevia.Vcl.Units
{
    sealed partial class Windows
    {
        internal const uint SRCCOPY = 0x00CC0020;
        internal const int BS_OWNERDRAW = 0xB;
        internal const int DT_LEFT = 0, DT_WORDBREAK = 0x10, DT_SINGLELINE = 0x20, DT_EXPANDTABS = 0x40, DT_CALCRECT = 0x400;
        internal const int DFCS_BUTTONPUSH = 0x10, DFCS_INACTIVE = 0x100, DFCS_PUSHED = 0x200, DFCS_ADJUSTRECT = 0x2000;
        internal const int SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2, SWP_NOZORDER = 0x4, SWP_NOACTIVATE = 0x10;
        internal const int SW_SHOW = 5;

        // ---------------------------------------------------------------- device contexts

        static GdiDC DCOf(uint dc) { return GdiHandles.Get<GdiDC>(dc); }

        internal static LongBool SetRect(out TRect lprc, int xLeft, int yTop, int xRight, int yBottom)
        {
            lprc = new TRect(xLeft, yTop, xRight, yBottom);
            return true;
        }

        /// <summary>The desktop is window 0; its DC reads the screen (see StretchBlt).</summary>
        [return: HWND]
        internal static uint GetDesktopWindow() { return 0; }

        /// <summary>A DC on a window (the screen for 0); release it with ReleaseDC.</summary>
        [return: HDC]
        internal static uint GetDC([HWND] uint hWnd)
        {
            if (hWnd == 0)
            {
                Sd.Bitmap scratch = new Sd.Bitmap(1, 1);
                return GdiHandles.Add(new GdiDC(Sd.Graphics.FromImage(scratch), null) { OwnsGraphics = true, Screen = true });
            }
            Wf.Control c = Wf.Control.FromHandle(new IntPtr(hWnd));
            if (c == null) return 0;
            return GdiHandles.Add(new GdiDC(c.CreateGraphics(), null) { OwnsGraphics = true });
        }

        internal static int ReleaseDC([HWND] uint hWnd, [HDC] uint hDC)
        {
            if (DCOf(hDC) == null) return 0;
            GdiHandles.DeleteDC(hDC);
            return 1;
        }

        internal static int SetMapMode([HDC] uint DC, int p2)
        {
            GdiDC d = DCOf(DC);
            if (d == null) return 0;
            int old = d.MapMode;
            d.MapMode = p2;
            return old;
        }

        internal static int IntersectClipRect([HDC] uint DC, int X1, int Y1, int X2, int Y2)
        {
            GdiDC d = DCOf(DC);
            if (d == null) return 0;
            d.G.IntersectClip(Sd.Rectangle.FromLTRB(X1, Y1, X2, Y2));
            return 3;
        }

        internal static int ExcludeClipRect([HDC] uint DC, int LeftRect, int TopRect, int RightRect, int BottomRect)
        {
            GdiDC d = DCOf(DC);
            if (d == null) return 0;
            d.G.ExcludeClip(Sd.Rectangle.FromLTRB(LeftRect, TopRect, RightRect, BottomRect));
            return 3;
        }

        /// <summary>PatBlt: PATCOPY paints the brush, PATINVERT xors it in, DSTINVERT inverts,
        /// BLACKNESS and WHITENESS paint black and white.</summary>
        internal static LongBool PatBlt([HDC] uint DC, int X, int Y, int Width, int Height, uint Rop)
        {
            GdiDC d = DCOf(DC);
            if (d == null) return false;
            int rop2;
            switch (Rop)
            {
                case 0x00F00021: rop2 = GdiDC.R2_COPYPEN; break;
                case 0x005A0049: rop2 = GdiDC.R2_XORPEN; break;
                case 0x00550009: rop2 = GdiDC.R2_NOT; break;
                case 0x00000042:
                    using (Sd.SolidBrush b = new Sd.SolidBrush(Sd.Color.Black)) d.G.FillRectangle(b, X, Y, Width, Height);
                    return true;
                case 0x00FF0062:
                    using (Sd.SolidBrush b = new Sd.SolidBrush(Sd.Color.White)) d.G.FillRectangle(b, X, Y, Width, Height);
                    return true;
                default: return false;
            }
            int saved = d.Rop2;
            d.Rop2 = rop2;
            try
            {
                using (GraphicsPath p = new GraphicsPath())
                {
                    p.AddRectangle(new Sd.Rectangle(X, Y, Width, Height));
                    d.Paint(p, true, false);
                }
            }
            finally { d.Rop2 = saved; }
            return true;
        }

        /// <summary>StretchBlt with SRCCOPY, from a bitmap's DC or from the screen's.</summary>
        internal static LongBool StretchBlt([HDC] uint DestDC, int X, int Y, int Width, int Height, [HDC] uint SrcDC,
            int XSrc, int YSrc, int SrcWidth, int SrcHeight, uint Rop)
        {
            GdiDC d = DCOf(DestDC), s = DCOf(SrcDC);
            if (d == null || s == null || Rop != SRCCOPY || SrcWidth <= 0 || SrcHeight <= 0) return false;
            Sd.Rectangle dest = new Sd.Rectangle(X, Y, Width, Height);
            if (s.Screen)
            {
                using (Sd.Bitmap shot = new Sd.Bitmap(SrcWidth, SrcHeight))
                {
                    using (Sd.Graphics g = Sd.Graphics.FromImage(shot)) g.CopyFromScreen(XSrc, YSrc, 0, 0, shot.Size);
                    d.DrawImage(shot, dest, new Sd.Rectangle(0, 0, SrcWidth, SrcHeight), null);
                }
                return true;
            }
            if (s.Target == null) return false;
            d.DrawImage(s.Target, dest, new Sd.Rectangle(XSrc, YSrc, SrcWidth, SrcHeight), null);
            return true;
        }

        internal static LongBool GetTextExtentPoint([HDC] uint DC, string Str, int Count, out TSize Size)
        {
            Size = default(TSize);
            GdiDC d = DCOf(DC);
            if (d == null) return false;
            string s = Str ?? "";
            Sd.Size e = d.TextExtent(s.Substring(0, System.Math.Max(0, System.Math.Min(Count, s.Length))));
            Size.cx = e.Width;
            Size.cy = e.Height;
            return true;
        }

        /// <summary>DrawText: the text laid out in the rectangle (left, centred or right; top,
        /// middle or bottom for one line; word-wrapped with DT_WORDBREAK), '&amp;' marking the hot
        /// key unless DT_NOPREFIX. With DT_CALCRECT only the rectangle is sized. Returns the
        /// text's height.</summary>
        internal static int DrawText([HDC] uint DC, string Str, int Count, ref TRect Rect, uint Format)
        {
            GdiDC d = DCOf(DC);
            if (d == null) return 0;
            string s = Str ?? "";
            if (Count >= 0 && Count < s.Length) s = s.Substring(0, Count);
            int nul = s.IndexOf('\0');
            if (nul >= 0) s = s.Substring(0, nul);
            if ((Format & DT_EXPANDTABS) != 0) s = s.Replace("\t", "        ");
            if ((Format & 0x800) == 0) s = s.Replace("&&", "\u0001").Replace("&", "").Replace('\u0001', '&');
            bool single = (Format & DT_SINGLELINE) != 0, wrap = (Format & DT_WORDBREAK) != 0 && !single;
            if (single) s = s.Replace("\r", "").Replace("\n", " ");
            Sd.Font f = d.CurrentFont.Font;
            int width = Rect.Right - Rect.Left;
            using (Sd.StringFormat sf = (Sd.StringFormat)GdiDC.TextFormat.Clone())
            {
                if (wrap) sf.FormatFlags &= ~Sd.StringFormatFlags.NoWrap;
                Sd.SizeF size = wrap ? d.G.MeasureString(s, f, System.Math.Max(width, 1), sf) : d.G.MeasureString(s, f, Sd.PointF.Empty, sf);
                int w = (int)System.Math.Ceiling(size.Width), h = System.Math.Max((int)System.Math.Ceiling(size.Height), d.CurrentFont.CellHeight);
                if ((Format & DT_CALCRECT) != 0)
                {
                    if (!wrap || s.Length == 0) Rect.Right = Rect.Left + w;
                    Rect.Bottom = Rect.Top + h;
                    return h;
                }
                float x = Rect.Left, y = Rect.Top;
                if ((Format & 1) != 0) x = Rect.Left + (width - w) / 2f;
                else if ((Format & 2) != 0) x = Rect.Right - w;
                if (single && (Format & 4) != 0) y = Rect.Top + (Rect.Bottom - Rect.Top - h) / 2f;
                else if (single && (Format & 8) != 0) y = Rect.Bottom - h;
                Sd.RectangleF layout = new Sd.RectangleF(x, y, wrap ? width : w + 1, h);
                Sd.Region saved = d.G.Clip;
                try
                {
                    if ((Format & 0x100) == 0) d.G.IntersectClip(Sd.RectangleF.FromLTRB(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom));
                    if (d.BkMode == GdiDC.OPAQUE)
                        using (Sd.SolidBrush bk = new Sd.SolidBrush(d.BkColor)) d.G.FillRectangle(bk, layout);
                    using (Sd.SolidBrush fg = new Sd.SolidBrush(d.TextColor)) d.G.DrawString(s, f, fg, layout, sf);
                }
                finally { d.G.Clip = saved; }
                return h;
            }
        }

        /// <summary>DrawEdge: raised or sunken 3D border lines on the chosen sides (BF_LEFT 1,
        /// BF_TOP 2, BF_RIGHT 4, BF_BOTTOM 8); BF_ADJUST (0x2000) shrinks the rectangle past them.</summary>
        internal static LongBool DrawEdge([HDC] uint hdc, ref TRect qrc, uint edge, uint grfFlags)
        {
            GdiDC d = DCOf(hdc);
            if (d == null) return false;
            Sd.Rectangle r = Sd.Rectangle.FromLTRB(qrc.Left, qrc.Top, qrc.Right, qrc.Bottom);
            // Outer ring (bits 0-1) then inner ring (bits 2-3): raised is light at the top left and
            // dark at the bottom right, sunken the other way round.
            for (int ring = 0; ring < 2; ring++)
            {
                uint bits = (edge >> (ring * 2)) & 3;
                if (bits == 0) continue;
                bool raised = bits == 1;
                Sd.Color tl = SysColor(raised ? (ring == 0 ? TColor.cl3DLight : TColor.clBtnHighlight) : (ring == 0 ? TColor.clBtnShadow : TColor.cl3DDkShadow));
                Sd.Color br = SysColor(raised ? (ring == 0 ? TColor.cl3DDkShadow : TColor.clBtnShadow) : (ring == 0 ? TColor.clBtnHighlight : TColor.cl3DLight));
                using (Sd.Pen a = new Sd.Pen(tl), b = new Sd.Pen(br))
                {
                    if ((grfFlags & 1) != 0) d.G.DrawLine(a, r.Left, r.Top, r.Left, r.Bottom - 1);
                    if ((grfFlags & 2) != 0) d.G.DrawLine(a, r.Left, r.Top, r.Right - 1, r.Top);
                    if ((grfFlags & 4) != 0) d.G.DrawLine(b, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                    if ((grfFlags & 8) != 0) d.G.DrawLine(b, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                }
                r = Sd.Rectangle.FromLTRB(r.Left + ((grfFlags & 1) != 0 ? 1 : 0), r.Top + ((grfFlags & 2) != 0 ? 1 : 0),
                    r.Right - ((grfFlags & 4) != 0 ? 1 : 0), r.Bottom - ((grfFlags & 8) != 0 ? 1 : 0));
            }
            if ((grfFlags & 0x2000) != 0) qrc = new TRect(r.Left, r.Top, r.Right, r.Bottom);
            return true;
        }

        static Sd.Color SysColor(TColor c) { return GdiHandles.ToColor((int)c); }

        /// <summary>DrawFocusRect: a dotted rectangle xored in, so drawing it again removes it.</summary>
        internal static LongBool DrawFocusRect([HDC] uint hDC, ref TRect lprc)
        {
            GdiDC d = DCOf(hDC);
            if (d == null) return false;
            if (lprc.Right - lprc.Left < 1 || lprc.Bottom - lprc.Top < 1) return true;
            uint pen = d.Pen, brush = d.Brush;
            int rop = d.Rop2;
            uint dotted = GdiHandles.Add(new GdiPen { Style = 2, Width = 1, Color = Sd.Color.White });
            try
            {
                d.Pen = dotted;
                d.Rop2 = GdiDC.R2_XORPEN;
                using (GraphicsPath p = new GraphicsPath())
                {
                    p.AddRectangle(new Sd.Rectangle(lprc.Left, lprc.Top, lprc.Right - lprc.Left - 1, lprc.Bottom - lprc.Top - 1));
                    d.Paint(p, false, true);
                }
            }
            finally
            {
                d.Pen = pen; d.Brush = brush; d.Rop2 = rop;
                GdiHandles.Remove(dotted);
            }
            return true;
        }

        /// <summary>DrawFrameControl for push buttons (DFC_BUTTON with DFCS_BUTTONPUSH): the
        /// button face, pushed or raised; DFCS_ADJUSTRECT leaves the rectangle inside the border.</summary>
        internal static LongBool DrawFrameControl([HDC] uint DC, ref TRect Rect, uint uType, uint uState)
        {
            GdiDC d = DCOf(DC);
            if (d == null || uType != 4) return false;
            Sd.Rectangle r = Sd.Rectangle.FromLTRB(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom);
            Wf.ButtonState st = Wf.ButtonState.Normal;
            if ((uState & DFCS_PUSHED) != 0) st |= Wf.ButtonState.Pushed;
            if ((uState & DFCS_INACTIVE) != 0) st |= Wf.ButtonState.Inactive;
            if (r.Width > 0 && r.Height > 0) Wf.ControlPaint.DrawButton(d.G, r, st);
            if ((uState & DFCS_ADJUSTRECT) != 0) { Rect.Left += 2; Rect.Top += 2; Rect.Right -= 2; Rect.Bottom -= 2; }
            return true;
        }

        /// <summary>DrawState for bitmaps (DST_BITMAP): the bitmap as it is, in one colour
        /// (DSS_MONO: its dark pixels painted with the brush's colour) or greyed (DSS_DISABLED).
        /// cx, cy of 0 mean the bitmap's own size.</summary>
        internal static LongBool DrawState([HDC] uint DC, [HBRUSH] uint Brush, TFNDrawStateProc OutputFunc, int Data, int WData,
            int X, int Y, int CX, int CY, uint Flags)
        {
            GdiDC d = DCOf(DC);
            GdiBitmap bmp = GdiHandles.Get<GdiBitmap>((uint)Data);
            if (d == null || (Flags & 0xF) != 4 || bmp == null || bmp.Bitmap == null) return false;
            Sd.Bitmap image = bmp.Bitmap;
            Sd.Rectangle r = new Sd.Rectangle(X, Y, CX == 0 ? image.Width : CX, CY == 0 ? image.Height : CY);
            if ((Flags & 0x80) != 0)
            {
                GdiBrush gb = GdiHandles.Get<GdiBrush>(Brush) ?? d.CurrentBrush;
                using (Sd.Bitmap mono = new Sd.Bitmap(image.Width, image.Height))
                {
                    for (int y = 0; y < image.Height; y++)
                        for (int x = 0; x < image.Width; x++)
                            mono.SetPixel(x, y, image.GetPixel(x, y).GetBrightness() < 0.5f ? gb.Color : Sd.Color.Transparent);
                    d.DrawImage(mono, r, new Sd.Rectangle(0, 0, r.Width, r.Height), null);
                }
            }
            else if ((Flags & 0x20) != 0)
                Wf.ControlPaint.DrawImageDisabled(d.G, image, r.X, r.Y, Sd.Color.Transparent);
            else
                d.DrawImage(image, r, new Sd.Rectangle(0, 0, r.Width, r.Height), null);
            return true;
        }

        static readonly Dictionary<int, uint> StockIcons = new Dictionary<int, uint>();

        /// <summary>The system icons (IDI_APPLICATION 32512, IDI_HAND, IDI_QUESTION,
        /// IDI_EXCLAMATION, IDI_ASTERISK, IDI_WINLOGO).</summary>
        [return: HICON]
        internal static uint LoadIcon(int hInstance, int lpIconName)
        {
            lock (StockIcons)
            {
                uint h;
                if (StockIcons.TryGetValue(lpIconName, out h)) return h;
                Sd.Icon icon;
                switch (lpIconName)
                {
                    case 32513: icon = Sd.SystemIcons.Hand; break;
                    case 32514: icon = Sd.SystemIcons.Question; break;
                    case 32515: icon = Sd.SystemIcons.Exclamation; break;
                    case 32516: icon = Sd.SystemIcons.Asterisk; break;
                    case 32517: icon = Sd.SystemIcons.WinLogo; break;
                    case 32512: icon = Sd.SystemIcons.Application; break;
                    default: return 0;
                }
                h = GdiHandles.Add(new GdiIcon { Icon = icon });
                StockIcons[lpIconName] = h;
                return h;
            }
        }

        // ---------------------------------------------------------------- windows

        static Wf.Control Window(uint hWnd) { return Controls.ControlOfWindow(hWnd); }

        static uint HandleOf(Wf.Control c) { return c == null ? 0 : (uint)c.Handle.ToInt64(); }

        static readonly MethodInfo NativeWndProc = typeof(Wf.NativeWindow).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Hands the message to the window procedure of the window with that handle: a
        /// framework control's WndProc (through Perform), or a native window's. Returns its result.</summary>
        internal static int SendMessage([HWND] uint hWnd, uint Msg, int wParam, int lParam)
        {
            TWinControl owner = Controls.FindControl(hWnd);
            if (owner != null) return owner.Perform(Msg, wParam, lParam);
            Wf.NativeWindow w = hWnd == 0 ? null : Wf.NativeWindow.FromHandle(new IntPtr(hWnd));
            if (w == null) return 0;
            object[] args = { Wf.Message.Create(new IntPtr(hWnd), (int)Msg, new IntPtr(wParam), new IntPtr(lParam)) };
            NativeWndProc.Invoke(w, args);
            return ((Wf.Message)args[0]).Result.ToInt32();
        }

        /// <summary>The thread's posted messages not yet taken: a PeekMessage loop takes them in
        /// order; otherwise the Windows Forms loop sends each on.</summary>
        [ThreadStatic] static LinkedList<tagMSG> Posted;
        /// <summary>Above 0 while a loop of the program's own lets the Windows Forms loop run
        /// (PeekMessage, WaitMessage): messages posted then, and input, wait for that loop.</summary>
        [ThreadStatic] static int Peeking;

        /// <summary>Queues the message: a loop peeking messages takes it, else it is sent when
        /// the message loop next runs.</summary>
        internal static LongBool PostMessage([HWND] uint hWnd, uint Msg, int wParam, int lParam)
        {
            Wf.Control c = Window(hWnd);
            System.Threading.SynchronizationContext ctx = System.Threading.SynchronizationContext.Current;
            bool window = c != null && c.IsHandleCreated;
            if (!window && (hWnd == 0 || ctx == null || (Wf.NativeWindow.FromHandle(new IntPtr(hWnd)) == null && Controls.FindControl(hWnd) == null))) return false;
            if (Posted == null) Posted = new LinkedList<tagMSG>();
            LinkedList<tagMSG> queue = Posted;
            LinkedListNode<tagMSG> node = queue.AddLast(new tagMSG { hwnd = hWnd, message = Msg, wParam = wParam, lParam = lParam, time = (uint)Environment.TickCount });
            Action send = null;
            send = () =>
            {
                if (node.List == null) return;
                if (Peeking > 0) { Later(send); return; }
                queue.Remove(node);
                // As the window procedure does, the handler's exception goes to the application.
                try { SendMessage(hWnd, Msg, wParam, lParam); }
                catch (Exception e) { Wf.Application.OnThreadException(e); }
            };
            if (window) c.BeginInvoke(send);
            else ctx.Post(s => send(), null);
            return true;
        }

        /// <summary>Runs Action once the loop has run a little (a posted message waiting for a
        /// peeking loop that may end without it).</summary>
        static void Later(Action Action)
        {
            Wf.Timer t = new Wf.Timer { Interval = 10 };
            t.Tick += (s, e) => { t.Dispose(); Action(); };
            t.Start();
        }

        /// <summary>Input that arrives while a loop peeks messages waits in the queue for that
        /// loop (as Windows queues it); true when it was queued.</summary>
        internal static bool QueueInput([HWND] uint hWnd, uint Msg, int wParam, int lParam)
        {
            return Peeking > 0 && PostMessage(hWnd, Msg, wParam, lParam);
        }

        static bool TakePosted(out tagMSG lpMsg, int wRemoveMsg)
        {
            lpMsg = default(tagMSG);
            if (Posted == null || Posted.First == null) return false;
            lpMsg = Posted.First.Value;
            lpMsg.pt = Controls.Mouse.CursorPos;
            if ((wRemoveMsg & 1) != 0) Posted.RemoveFirst();   // PM_REMOVE
            return true;
        }

        /// <summary>The default processing of a message by the window's own class.</summary>
        internal static int DefWindowProc([HWND] uint hWnd, uint Msg, int wParam, int lParam)
        {
            Wf.NativeWindow w = hWnd == 0 ? null : Wf.NativeWindow.FromHandle(new IntPtr(hWnd));
            if (w == null) return 0;
            Wf.Message m = Wf.Message.Create(new IntPtr(hWnd), (int)Msg, new IntPtr(wParam), new IntPtr(lParam));
            w.DefWndProc(ref m);
            return m.Result.ToInt32();
        }

        internal static int CallWindowProc(IntPtr lpPrevWndFunc, [HWND] uint hWnd, uint Msg, int wParam, int lParam)
        {
            return SendMessage(hWnd, Msg, wParam, lParam);
        }

        /// <summary>Input reaches Windows Forms windows through its own loop; peeking takes a
        /// posted message, else runs that loop once and takes one posted meanwhile.</summary>
        internal static LongBool PeekMessage(out tagMSG lpMsg, [HWND] int hWnd, int wMsgFilterMin, int wMsgFilterMax, int wRemoveMsg)
        {
            if (TakePosted(out lpMsg, wRemoveMsg)) return true;
            Pump();
            return TakePosted(out lpMsg, wRemoveMsg);
        }

        /// <summary>Runs the Windows Forms loop once for a loop of the program's own: what it
        /// posts and the input meanwhile stay queued for that loop.</summary>
        static void Pump()
        {
            Peeking++;
            try { Wf.Application.DoEvents(); }
            finally { Peeking--; }
        }

        /// <summary>Lets the message loop run, pausing briefly so that polling loops do not spin.</summary>
        internal static LongBool WaitMessage()
        {
            System.Threading.Thread.Sleep(10);
            Pump();
            return true;
        }

        /// <summary>Windows Forms makes the character messages itself; nothing to add.</summary>
        internal static LongBool TranslateMessage(ref tagMSG lpMsg) { return false; }

        internal static int DispatchMessage(ref tagMSG lpMsg)
        {
            return SendMessage(lpMsg.hwnd, lpMsg.message, lpMsg.wParam, lpMsg.lParam);
        }

        static readonly Dictionary<ulong, Wf.Timer> Timers = new Dictionary<ulong, Wf.Timer>();

        /// <summary>A timer on the window: every Elapse ms the window gets WM_TIMER (or the
        /// callback is called); runs while the message loop runs.</summary>
        internal static uint SetTimer([HWND] uint hWnd, uint nIDEvent, uint uElapse, TFNTimerProc lpTimerFunc)
        {
            KillTimer(hWnd, nIDEvent);
            Wf.Timer t = new Wf.Timer { Interval = (int)System.Math.Max(1u, uElapse) };
            t.Tick += (s, e) =>
            {
                if (lpTimerFunc != null) lpTimerFunc(hWnd, 0x113, nIDEvent, (uint)Environment.TickCount);
                else SendMessage(hWnd, 0x113, (int)nIDEvent, 0);
            };
            lock (Timers) Timers[((ulong)hWnd << 32) | nIDEvent] = t;
            t.Start();
            return nIDEvent == 0 ? 1 : nIDEvent;
        }

        internal static LongBool KillTimer([HWND] uint hWnd, uint uIDEvent)
        {
            Wf.Timer t;
            ulong key = ((ulong)hWnd << 32) | uIDEvent;
            lock (Timers)
            {
                if (!Timers.TryGetValue(key, out t)) return false;
                Timers.Remove(key);
            }
            t.Stop();
            t.Dispose();
            return true;
        }

        static TRect ToRect(Sd.Rectangle r) { return new TRect(r.Left, r.Top, r.Right, r.Bottom); }

        internal static LongBool GetClientRect([HWND] uint hWnd, out TRect lpRect)
        {
            Wf.Control c = Window(hWnd);
            lpRect = c == null ? default(TRect) : ToRect(c.ClientRectangle);
            return c != null;
        }

        /// <summary>The window's bounds in screen coordinates.</summary>
        internal static LongBool GetWindowRect([HWND] uint hWnd, out TRect lpRect)
        {
            Wf.Control c = Window(hWnd);
            if (c == null) { lpRect = default(TRect); return false; }
            lpRect = ToRect(c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds));
            return true;
        }

        static Sd.Point Map(uint from, uint to, Sd.Point p)
        {
            Wf.Control f = Window(from), t = Window(to);
            if (f != null) p = f.PointToScreen(p);
            if (t != null) p = t.PointToClient(p);
            return p;
        }

        /// <summary>Converts points from one window's client coordinates to another's (0 is the
        /// screen); returns the offset, x in the low word and y in the high word.</summary>
        internal static int MapWindowPoints([HWND] uint hWndFrom, [HWND] uint hWndTo, TPoint[] lpPoints, uint cPoints)
        {
            Sd.Point o = Map(hWndFrom, hWndTo, Sd.Point.Empty);
            for (int i = 0; i < cPoints && i < lpPoints.Length; i++)
            {
                lpPoints[i].X += o.X;
                lpPoints[i].Y += o.Y;
            }
            return (o.X & 0xFFFF) | (o.Y << 16);
        }

        internal static int MapWindowPoints([HWND] uint hWndFrom, [HWND] uint hWndTo, ref TRect lpRect, uint cPoints)
        {
            TPoint[] p = { lpRect.TopLeft, lpRect.BottomRight };
            int r = MapWindowPoints(hWndFrom, hWndTo, p, System.Math.Min(cPoints, 2u));
            lpRect.TopLeft = p[0];
            lpRect.BottomRight = p[1];
            return r;
        }

        internal static LongBool SetWindowPos([HWND] uint hWnd, [HWND] uint hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
        {
            Wf.Control c = Window(hWnd);
            if (c == null) return false;
            if ((uFlags & SWP_NOMOVE) == 0) c.Location = new Sd.Point(X, Y);
            if ((uFlags & SWP_NOSIZE) == 0) c.Size = new Sd.Size(cx, cy);
            if ((uFlags & SWP_NOZORDER) == 0 && hWndInsertAfter == 0) c.BringToFront();
            if ((uFlags & 0x40) != 0) c.Visible = true;
            if ((uFlags & 0x80) != 0) c.Visible = false;
            return true;
        }

        /// <summary>AW_HIDE (0x10000) hides the window, anything else shows it.</summary>
        internal static LongBool AnimateWindow([HWND] uint hWnd, uint dwTime, uint dwFlags)
        {
            Wf.Control c = Window(hWnd);
            if (c == null) return false;
            c.Visible = (dwFlags & 0x10000) == 0;
            return true;
        }

        internal static LongBool InvalidateRect([HWND] uint hWnd, ref TRect lpRect, LongBool bErase)
        {
            Wf.Control c = Window(hWnd);
            if (c == null) return false;
            c.Invalidate(Sd.Rectangle.FromLTRB(lpRect.Left, lpRect.Top, lpRect.Right, lpRect.Bottom));
            return true;
        }

        /// <summary>Windows Forms keeps the invalid region to itself, so none is reported.</summary>
        internal static LongBool GetUpdateRect([HWND] uint hWnd, out TRect lpRect, LongBool bErase)
        {
            lpRect = default(TRect);
            return false;
        }

        internal static LongBool IsWindowVisible([HWND] uint hWnd)
        {
            Wf.Control c = Window(hWnd);
            return c != null && c.Visible;
        }

        internal static LongBool IsWindowEnabled([HWND] uint hWnd)
        {
            Wf.Control c = Window(hWnd);
            return c != null && c.Enabled;
        }

        [return: HWND]
        internal static uint GetParent([HWND] uint hWnd)
        {
            Wf.Control c = Window(hWnd);
            return c == null ? 0 : HandleOf(c.Parent);
        }

        /// <summary>GW_HWNDNEXT (2), GW_HWNDPREV (3), GW_OWNER (4), GW_CHILD (5).</summary>
        [return: HWND]
        internal static uint GetWindow([HWND] uint hWnd, int uCmd)
        {
            Wf.Control c = Window(hWnd);
            if (c == null) return 0;
            switch (uCmd)
            {
                case 5: return c.Controls.Count > 0 ? HandleOf(c.Controls[0]) : 0;
                case 4: return c is Wf.Form ? HandleOf(((Wf.Form)c).Owner) : 0;
                case 2:
                case 3:
                    if (c.Parent == null) return 0;
                    int i = c.Parent.Controls.IndexOf(c) + (uCmd == 2 ? 1 : -1);
                    return i >= 0 && i < c.Parent.Controls.Count ? HandleOf(c.Parent.Controls[i]) : 0;
                default: return 0;
            }
        }

        /// <summary>Windows Forms dialogs expose no control ids, so there is no item to find.</summary>
        [return: HWND]
        internal static uint GetDlgItem([HWND] uint hDlg, int nIDDlgItem) { return 0; }

        static readonly Dictionary<ulong, int> WindowLongs = new Dictionary<ulong, int>();

        /// <summary>The style (GWL_STYLE, from the window's visibility, enabled state and parent)
        /// or a value stored with SetWindowLong.</summary>
        internal static int GetWindowLong([HWND] uint hWnd, int nIndex)
        {
            lock (WindowLongs)
            {
                int v;
                if (WindowLongs.TryGetValue(((ulong)hWnd << 32) | (uint)nIndex, out v)) return v;
            }
            Wf.Control c = Window(hWnd);
            if (c == null || nIndex != -16) return 0;
            return (c.Visible ? 0x10000000 : 0) | (c.Enabled ? 0 : 0x08000000) | (c.Parent != null ? 0x40000000 : 0);
        }

        internal static int SetWindowLong([HWND] uint hWnd, int nIndex, int dwNewLong)
        {
            int old = GetWindowLong(hWnd, nIndex);
            lock (WindowLongs) WindowLongs[((ulong)hWnd << 32) | (uint)nIndex] = dwNewLong;
            Wf.Control c = Window(hWnd);
            if (c != null && nIndex == -16)
            {
                c.Visible = (dwNewLong & 0x10000000) != 0;
                c.Enabled = (dwNewLong & 0x08000000) == 0;
            }
            return old;
        }

        internal static int SetWindowLong([HWND] uint hWnd, int nIndex, IntPtr dwNewLong)
        {
            return SetWindowLong(hWnd, nIndex, dwNewLong.ToInt32());
        }

        /// <summary>Subclassing a window (GWL_WNDPROC) with a framework procedure: Windows Forms
        /// delivers the window's messages to its own procedure, so the new one is not put in;
        /// returns the window's previous value as Win32 does.</summary>
        internal static int SetWindowLong([HWND] uint hWnd, int nIndex, TFNWndProc dwNewLong)
        {
            return GetWindowLong(hWnd, nIndex);
        }

        internal static LongBool SetScrollRange([HWND] uint hWnd, int nBar, int nMinPos, int nMaxPos, LongBool bRedraw)
        {
            Wf.ScrollableControl c = Window(hWnd) as Wf.ScrollableControl;
            if (c == null) return false;
            Wf.ScrollProperties p = nBar == 1 ? (Wf.ScrollProperties)c.VerticalScroll : c.HorizontalScroll;
            p.Minimum = nMinPos;
            p.Maximum = nMaxPos;
            p.Visible = nMaxPos > nMinPos;
            return true;
        }

        static Wf.Control FindControl(Func<Wf.Control, bool> test)
        {
            Stack<Wf.Control> todo = new Stack<Wf.Control>();
            foreach (Wf.Form f in Wf.Application.OpenForms) todo.Push(f);
            while (todo.Count > 0)
            {
                Wf.Control c = todo.Pop();
                if (test(c)) return c;
                foreach (Wf.Control k in c.Controls) todo.Push(k);
            }
            return null;
        }

        [return: HWND]
        internal static uint GetCapture() { return HandleOf(FindControl(c => c.Capture)); }

        [return: HWND]
        internal static uint GetFocus() { return HandleOf(FindControl(c => c.Focused)); }

        [return: HWND]
        internal static uint GetForegroundWindow() { return HandleOf(Wf.Form.ActiveForm); }

        [return: HWND]
        internal static uint SetFocus([HWND] uint hWnd)
        {
            uint old = GetFocus();
            Wf.Control c = Window(hWnd);
            if (c != null) c.Focus();
            return old;
        }

        /// <summary>The innermost visible window under a screen point (a topmost window, such as a
        /// drop-down menu, over the others).</summary>
        [return: HWND]
        internal static uint WindowFromPoint(TPoint Point)
        {
            Sd.Point p = new Sd.Point(Point.X, Point.Y);
            Wf.Control hit = null;
            foreach (Wf.Form f in Wf.Application.OpenForms)
                if (f.Visible && f.Bounds.Contains(p) && (hit == null || f == Wf.Form.ActiveForm || f.TopMost)) hit = f;
            while (hit != null)
            {
                Wf.Control child = hit.GetChildAtPoint(hit.PointToClient(p), Wf.GetChildAtPointSkip.Invisible);
                if (child == null) break;
                hit = child;
            }
            return HandleOf(hit);
        }

        static uint CurrentCursor;

        /// <summary>Records the cursor handle and returns the one before; the cursor shown on a
        /// Windows Forms window is its Cursor property, which the controls set.</summary>
        internal static uint SetCursor(uint hCursor)
        {
            uint old = CurrentCursor;
            CurrentCursor = hCursor;
            return old;
        }

        /// <summary>The caret belongs to the Windows Forms edit controls, which show it themselves.</summary>
        internal static LongBool HideCaret([HWND] int hWnd) { return true; }
        internal static LongBool ShowCaret([HWND] int hWnd) { return true; }

        /// <summary>System metrics from Windows Forms' SystemInformation.</summary>
        internal static int GetSystemMetrics(int nIndex)
        {
            switch (nIndex)
            {
                case 0: return Wf.Screen.PrimaryScreen.Bounds.Width;
                case 1: return Wf.Screen.PrimaryScreen.Bounds.Height;
                case 2: return Wf.SystemInformation.VerticalScrollBarWidth;
                case 3: return Wf.SystemInformation.HorizontalScrollBarHeight;
                case 4: return Wf.SystemInformation.CaptionHeight;
                case 5: return Wf.SystemInformation.BorderSize.Width;
                case 6: return Wf.SystemInformation.BorderSize.Height;
                case 15: return Wf.SystemInformation.MenuHeight;
                case 20: return Wf.SystemInformation.VerticalScrollBarArrowHeight;
                case 21: return Wf.SystemInformation.HorizontalScrollBarArrowWidth;
                default: return 0;
            }
        }

        /// <summary>The settings the menus ask for: SPI_GETMENUDROPALIGNMENT (0x1B),
        /// SPI_GETMENUSHOWDELAY (0x6A), SPI_GETMENUANIMATION (0x1002), SPI_GETSELECTIONFADE
        /// (0x1014), SPI_GETDROPSHADOW (0x1024), from Windows Forms' SystemInformation.</summary>
        internal static LongBool SystemParametersInfo(uint uiAction, int uiParam, ref LongBool pvParam, int fWinIni)
        {
            switch (uiAction)
            {
                case 0x1B: pvParam = Wf.SystemInformation.RightAlignedMenus; return true;
                case 0x1002: pvParam = Wf.SystemInformation.IsMenuAnimationEnabled; return true;
                case 0x1014: pvParam = Wf.SystemInformation.IsSelectionFadeEnabled; return true;
                case 0x1024: pvParam = Wf.SystemInformation.IsDropShadowEnabled; return true;
                default: return false;
            }
        }

        internal static LongBool SystemParametersInfo(uint uiAction, int uiParam, ref int pvParam, int fWinIni)
        {
            if (uiAction != 0x6A) return false;
            pvParam = Wf.SystemInformation.MenuShowDelay;
            return true;
        }

        /// <summary>No other module is loaded into this process by name.</summary>
        internal static int GetModuleHandle(string lpModuleName) { return 0; }
        internal static IntPtr GetProcAddress(int hModule, string lpProcName) { return IntPtr.Zero; }

        /// <summary>A window made for a framework control: handed on to the Controls unit, which
        /// makes the control's Windows Forms window.</summary>
        [return: HWND]
        internal static uint CreateWindowEx(uint dwExStyle, string lpClassName, string lpWindowName, uint dwStyle,
            int X, int Y, int nWidth, int nHeight, [HWND] uint hWndParent, uint hMenu, int hInstance, IntPtr lpParam)
        {
            return Controls.CreateWindow(dwExStyle, lpClassName, lpWindowName, dwStyle, X, Y, nWidth, nHeight, hWndParent);
        }

        /// <summary>Menus are Windows Forms menus, which have no menu handles to look into.</summary>
        internal static uint GetSubMenu(uint hMenu, int nPos) { return 0; }

        /// <summary>A message hook (WH_MSGFILTER -1, WH_GETMESSAGE 3): the procedure sees each
        /// message of the program's loop (as a MSG it may change; message 0 drops it).</summary>
        sealed class MessageHook : Wf.IMessageFilter
        {
            internal TFNMsgHookProc Proc;

            public bool PreFilterMessage(ref Wf.Message m)
            {
                tagMSG msg = new tagMSG { hwnd = (uint)m.HWnd.ToInt64(), message = (uint)m.Msg, wParam = m.WParam.ToInt32(), lParam = m.LParam.ToInt32() };
                IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(tagMSG)));
                try
                {
                    Marshal.StructureToPtr(msg, p, false);
                    Proc(0, 1, p);
                    msg = (tagMSG)Marshal.PtrToStructure(p, typeof(tagMSG));
                }
                finally { Marshal.FreeHGlobal(p); }
                return msg.message == 0;
            }
        }

        static readonly Dictionary<uint, MessageHook> Hooks = new Dictionary<uint, MessageHook>();
        static uint NextHook = 1;

        internal static uint SetWindowsHookEx(int idHook, TFNMsgHookProc lpfn, int hmod, uint dwThreadId)
        {
            if (lpfn == null) return 0;
            MessageHook hook = new MessageHook { Proc = lpfn };
            Wf.Application.AddMessageFilter(hook);
            lock (Hooks) { Hooks[NextHook] = hook; return NextHook++; }
        }

        internal static LongBool UnhookWindowsHookEx(uint hhk)
        {
            MessageHook hook;
            lock (Hooks)
            {
                if (!Hooks.TryGetValue(hhk, out hook)) return false;
                Hooks.Remove(hhk);
            }
            Wf.Application.RemoveMessageFilter(hook);
            return true;
        }

        /// <summary>The hooks are independent filters: there is no chain to pass on to.</summary>
        internal static int CallNextHookEx(uint hhk, int nCode, int wParam, IntPtr lParam) { return 0; }

        internal static uint GetCurrentThreadId() { return (uint)System.Threading.Thread.CurrentThread.ManagedThreadId; }
    }
}
