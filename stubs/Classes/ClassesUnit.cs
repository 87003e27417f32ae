// Stand-in for the missing Delphi Classes unit class (Elrevia.Vcl.Units.Classes): the file-mode
// words, the component palette that RegisterComponents fills (read back by a designer through
// PalettePages / ComponentsOnPage), the application exception hook, DelegatesEqual and
// CheckSynchronize. Also the unit class RTLConsts that Contnrs initialises, and the
// TComponentEnumerator name (what TComponentHelper.GetEnumerator returns). Written from the callers.
global using TComponentEnumerator = System.Collections.Generic.IEnumerator<System.ComponentModel.Component>;

using System;
using System.Collections.Generic;
using Elrevia.Delphi;

namespace Elrevia.Vcl.Units
{
    public static partial class Classes
    {
        // File-mode words for TFileStream.
        public const ushort fmCreate = 0xFFFF;
        public const ushort fmOpenRead = 0x0000;
        public const ushort fmShareDenyWrite = 0x0020;

        static readonly List<string> Pages = new List<string>();
        static readonly Dictionary<string, List<ClassReference>> Palette = new Dictionary<string, List<ClassReference>>();

        /// <summary>Puts the component classes on the named palette page (in order, once each).</summary>
        public static void RegisterComponents(string Page, ClassReference[] ComponentClasses)
        {
            lock (Palette)
            {
                List<ClassReference> list;
                if (!Palette.TryGetValue(Page, out list))
                {
                    list = new List<ClassReference>();
                    Palette[Page] = list;
                    Pages.Add(Page);
                }
                foreach (ClassReference c in ComponentClasses)
                    if (c != null && !list.Contains(c)) list.Add(c);
            }
        }

        /// <summary>The palette pages registered so far, in registration order.</summary>
        public static string[] PalettePages() { lock (Palette) return Pages.ToArray(); }

        /// <summary>The component classes registered on a palette page (empty for an unknown page).</summary>
        public static ClassReference[] ComponentsOnPage(string Page)
        {
            lock (Palette)
            {
                List<ClassReference> list;
                return Palette.TryGetValue(Page, out list) ? list.ToArray() : new ClassReference[0];
            }
        }

        /// <summary>Set by the Forms unit to the application's exception handler; null until then.</summary>
        public static Action<object> ApplicationHandleException;

        /// <summary>Whether two event handlers are the same method on the same object.</summary>
        public static bool DelegatesEqual(Delegate A, Delegate B)
        {
            if (A == null || B == null) return A == null && B == null;
            return A.Method == B.Method && ReferenceEquals(A.Target, B.Target);
        }

        /// <summary>Runs the calls other threads queued for the main thread; nothing in the program
        /// queues any (no TThread.Synchronize), so there is never one to run.</summary>
        public static bool CheckSynchronize(int Timeout) { return false; }
    }

    /// <summary>The RTLConsts unit (its resource keys are not called by the code).</summary>
    public static partial class RTLConsts { }
}
