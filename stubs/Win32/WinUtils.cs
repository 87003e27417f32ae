// Stand-in for the missing VCL.NET WinUtils unit: utility windows that hand their messages to a
// method (AllocateHWnd, for the timer), window procedures made from a method, the module handle,
// and arrays copied to and from native buffers for messages that carry them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Wf = System.Windows.Forms;

namespace Elrevia.Vcl.Units
{
    public sealed partial class WinUtils
    {
        /// <summary>A hidden window whose messages go to a TWndMethod as TMessage: WM_TIMER and
        /// the program's own (WM_USER and up); the window's upkeep stays with Windows Forms. It is
        /// a control's window, as Windows Forms on Mono destroys only those.</summary>
        sealed class UtilityWindow : Wf.Control
        {
            readonly TWndMethod Method;
            public UtilityWindow(TWndMethod method)
            {
                Method = method;
                CreateHandle();
            }
            protected override void WndProc(ref Wf.Message m)
            {
                if (m.Msg != 0x0113 && m.Msg < 0x0400) { base.WndProc(ref m); return; }
                TMessage msg = new TMessage(m.Msg, m.WParam.ToInt32(), m.LParam.ToInt32());
                Method(ref msg);
                m.Result = new IntPtr(msg.Result);
            }
        }

        static readonly Dictionary<uint, UtilityWindow> Utility = new Dictionary<uint, UtilityWindow>();

        public static uint AllocateHWnd(TWndMethod Method)
        {
            UtilityWindow w = new UtilityWindow(Method);
            uint h = (uint)w.Handle.ToInt64();
            Utility[h] = w;
            return h;
        }

        public static void DeallocateHWnd(uint Wnd)
        {
            UtilityWindow w;
            if (Utility.TryGetValue(Wnd, out w)) { Utility.Remove(Wnd); w.Dispose(); }
        }

        public static int HInstance() { return (int)Marshal.GetHINSTANCE(typeof(WinUtils).Module).ToInt64(); }

        /// <summary>A window procedure that hands each message to Method as a TMessage.</summary>
        public static TFNWndProc MakeObjectInstance(TWndMethod Method)
        {
            return (hWnd, msg, wParam, lParam) =>
            {
                TMessage m = new TMessage(msg, wParam, lParam);
                Method(ref m);
                return m.Result;
            };
        }

        public static void FreeObjectInstance(TFNWndProc ObjectInstance) { }

        /// <summary>Copies the array's elements into a new native buffer (freed by the caller).</summary>
        public static IntPtr ArrayToNativeBuf(Array Arr, IntPtr Buf)
        {
            Type t = Arr.GetType().GetElementType();
            int size = Marshal.SizeOf(t);
            if (Buf == IntPtr.Zero) Buf = Marshal.AllocHGlobal(Math.Max(1, Arr.Length * size));
            for (int i = 0; i < Arr.Length; i++)
                Marshal.StructureToPtr(Arr.GetValue(i), new IntPtr(Buf.ToInt64() + i * size), false);
            return Buf;
        }

        /// <summary>Reads the buffer back into the array's elements and returns the array.</summary>
        public static Array NativeBufToArray(IntPtr Buf, Array Arr)
        {
            Type t = Arr.GetType().GetElementType();
            int size = Marshal.SizeOf(t);
            for (int i = 0; i < Arr.Length; i++)
                Arr.SetValue(Marshal.PtrToStructure(new IntPtr(Buf.ToInt64() + i * size), t), i);
            return Arr;
        }
    }
}
