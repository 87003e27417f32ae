// Stand-in for unit classes of the missing VCL.NET framework that the first-commit unit files
// (004 Units/ComCtrls.cs, 005 Units/Mask.cs) and TCustomComboBoxEx name: units whose static setup
// they run (they hold nothing the project uses), and the ActiveX unit's COM initialization calls.
using System;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl.Units
{
    public sealed partial class ShlObj { }
    public sealed partial class UxTheme { }
    public sealed partial class ComStrs { }
    public sealed partial class MaskUtils { }

    /// <summary>The ActiveX unit: COM initialization of the calling thread, counted per thread
    /// (S_OK the first time, S_FALSE when already initialized).</summary>
    public sealed partial class ActiveX
    {
        [ThreadStatic] static int InitCount;

        public static int CoInitializeEx(IntPtr pvReserved, int coInit) { return InitCount++ == 0 ? 0 : 1; }
        public static int CoInitialize(IntPtr pvReserved) { return CoInitializeEx(pvReserved, 0); }
        public static void CoUninitialize() { if (InitCount > 0) InitCount--; }
    }
}
