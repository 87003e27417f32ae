// Stand-in for the missing VCL.NET Dialogs / ExtDlgs / CommDlg pieces that no first-commit file
// holds: TCommonDialog (the base of the first-commit TOpenDialog), TSaveDialog,
// TPrinterSetupDialog, the common-dialog records (tagOFN, _OFNOTIFY, _OFNOTIFYEX) and the Win32
// GetOpenFileName / GetSaveFileName calls, which hand on to WinForms' OpenFileDialog /
// SaveFileDialog: the OPENFILENAME record is read, the WinForms dialog is shown modally, and the
// chosen file names are written back into the record's file buffer.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>Marks a string that holds a file name.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public partial class TFileNameAttribute : Attribute { }

    /// <summary>Marks a parameter that carries an OFNOTIFYEX record.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public partial class TOFNotifyExAttribute : Attribute { }

    /// <summary>The Win32 OPENFILENAME record; strings are native pointers in the system
    /// character width.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagOFN
    {
        public uint lStructSize;
        public uint hwndOwner;
        public uint hInstance;
        public IntPtr lpstrFilter;
        public IntPtr lpstrCustomFilter;
        public uint nMaxCustFilter;
        public uint nFilterIndex;
        public IntPtr lpstrFile;
        public uint nMaxFile;
        public IntPtr lpstrFileTitle;
        public uint nMaxFileTitle;
        public IntPtr lpstrInitialDir;
        public IntPtr lpstrTitle;
        public uint Flags;
        public ushort nFileOffset;
        public ushort nFileExtension;
        public IntPtr lpstrDefExt;
        public int lCustData;
        public IntPtr lpfnHook;
        public IntPtr lpTemplateName;
        public IntPtr pvReserved;
        public uint dwReserved;
        public uint FlagsEx;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct _OFNOTIFY
    {
        public tagNMHDR hdr;
        public IntPtr lpOFN;
        public IntPtr pszFile;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct _OFNOTIFYEX
    {
        public tagNMHDR hdr;
        public IntPtr lpOFN;
        public IntPtr psf;
        public IntPtr pidl;
    }

    /// <summary>
    /// Base of the modal system dialogs. Execute shows the dialog and returns true when the user
    /// accepts it. For the file dialogs (TOpenDialog and below) it fills an OPENFILENAME record
    /// from the dialog's properties, hands it to LaunchDialog and reads the chosen names back.
    /// </summary>
    [TUnitName("Elrevia.Vcl.Dialogs")]
    public partial class TCommonDialog : TActionsComponent
    {
        /// <summary>The dialog window while it is open (0 otherwise).</summary>
        protected internal uint FHandle;
        protected internal int FDefWndProc;
        protected internal IntPtr FObjectInstance;
        internal string FTemplate = "";

        public TCommonDialog(Component AOwner) : base(AOwner) { }

        public uint Handle { get { return FHandle; } }

        /// <summary>Name of the dialog template resource that extends the system dialog.</summary>
        public string Template { get { return FTemplate; } set { FTemplate = value ?? ""; } }

        public virtual bool Execute()
        {
            return Execute(Elrevia.Vcl.Units.Forms.Application.Handle);
        }

        public virtual bool Execute([HWND] uint ParentWnd)
        {
            TOpenDialog FileDialog = this as TOpenDialog;
            return FileDialog != null && ExecuteFileDialog(FileDialog, ParentWnd);
        }

        /// <summary>Runs the system dialog on the record at DialogData; true when accepted.</summary>
        protected internal virtual LongBool LaunchDialog(IntPtr DialogData)
        {
            return false;
        }

        /// <summary>Told when the dialog window is up (the system dialog's init notification).</summary>
        protected internal virtual void DoShow() { }

        /// <summary>Told when the dialog has closed.</summary>
        protected internal virtual void DoClose() { }

        protected internal virtual void WndProc(ref TMessage Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>Runs the dialog modally over the record; the dialog's close is told after.</summary>
        protected internal bool TaskModalDialog(IntPtr DialogData)
        {
            try
            {
                return LaunchDialog(DialogData);
            }
            finally
            {
                DoClose();
            }
        }

        // TOpenOptions bit n stands for this OFN_* flag (0 = no flag).
        static readonly uint[] OpenFlags = {
            0x1, 0x2, 0x4, 0x8, 0x10, 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x4000,
            0x8000, 0x10000, 0x20000, 0x40000, 0, 0x100000, 0x400000, 0x800000, 0x2000000, 0x10000000 };
        const uint OFN_EXPLORER = 0x80000;

        static bool ExecuteFileDialog(TOpenDialog D, uint ParentWnd)
        {
            int CharSize = Marshal.SystemDefaultCharSize;
            tagOFN Ofn = new tagOFN();
            Ofn.lStructSize = (uint)Marshal.SizeOf(typeof(tagOFN));
            Ofn.hwndOwner = ParentWnd;
            // The filter "Text|*.txt|All|*.*" becomes "Text\0*.txt\0All\0*.*\0\0".
            string Filter = string.IsNullOrEmpty(D.FFilter) ? "" : D.FFilter.Replace('|', '\0') + "\0\0";
            Ofn.lpstrFilter = AllocText(Filter);
            Ofn.nFilterIndex = (uint)D.FFilterIndex;
            D.FCurrentFilterIndex = D.FFilterIndex;
            bool Multi = (D.FOptions & TOpenOptions.ofAllowMultiSelect) != 0;
            Ofn.nMaxFile = Multi ? 65535u - 16 : 260u;
            Ofn.lpstrFile = Marshal.AllocHGlobal((int)(Ofn.nMaxFile + 2) * CharSize);
            for (int i = 0; i < (Ofn.nMaxFile + 2) * CharSize; i++) Marshal.WriteByte(Ofn.lpstrFile, i, 0);
            WriteText(Ofn.lpstrFile, D.FFileName ?? "", (int)Ofn.nMaxFile);
            string InitialDir = string.IsNullOrEmpty(D.FInitialDir) && Elrevia.Vcl.Units.Dialogs.ForceCurrentDirectory ? "." : D.FInitialDir;
            Ofn.lpstrInitialDir = AllocText(InitialDir);
            Ofn.lpstrTitle = AllocText(D.FTitle);
            Ofn.lpstrDefExt = AllocText(D.FDefaultExt);
            for (int Bit = 0; Bit < OpenFlags.Length; Bit++)
                if (((uint)D.FOptions & (1u << Bit)) != 0) Ofn.Flags |= OpenFlags[Bit];
            if ((D.FOptions & TOpenOptions.ofOldStyleDialog) == 0) Ofn.Flags |= OFN_EXPLORER;
            Ofn.FlagsEx = (uint)D.FOptionsEx;
            IntPtr Data = Marshal.AllocHGlobal((int)Ofn.lStructSize);
            try
            {
                Marshal.StructureToPtr(Ofn, Data, false);
                D.FFiles.Clear();
                bool Result = D.TaskModalDialog(Data);
                if (Result)
                {
                    Ofn = (tagOFN)Marshal.PtrToStructure(Data, typeof(tagOFN));
                    D.GetFileNames(ref Ofn);
                    D.FFilterIndex = (int)Ofn.nFilterIndex;
                }
                return Result;
            }
            finally
            {
                Marshal.FreeHGlobal(Data);
                Marshal.FreeHGlobal(Ofn.lpstrFile);
                foreach (IntPtr p in new[] { Ofn.lpstrFilter, Ofn.lpstrInitialDir, Ofn.lpstrTitle, Ofn.lpstrDefExt })
                    if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>Text in the system character width (bytes of the default encoding when
        /// characters are one byte, else UTF-16 units), nulls inside it kept.</summary>
        internal static byte[] NativeText(string Text)
        {
            return Marshal.SystemDefaultCharSize == 1 ? Encoding.Default.GetBytes(Text) : Encoding.Unicode.GetBytes(Text);
        }

        /// <summary>A native copy of Text and a closing null (null pointer for no text).</summary>
        internal static IntPtr AllocText(string Text)
        {
            if (string.IsNullOrEmpty(Text)) return IntPtr.Zero;
            IntPtr Result = Marshal.AllocHGlobal(NativeText(Text).Length + Marshal.SystemDefaultCharSize);
            WriteText(Result, Text, int.MaxValue);
            return Result;
        }

        /// <summary>Writes Text (cut to MaxUnits characters of the system width) and a null into
        /// a native buffer.</summary>
        internal static void WriteText(IntPtr Buffer, string Text, int MaxUnits)
        {
            int Size = Marshal.SystemDefaultCharSize;
            byte[] b = NativeText(Text);
            int n = (int)Math.Min(b.Length, (long)MaxUnits * Size);
            Marshal.Copy(b, 0, Buffer, n);
            for (int i = 0; i < Size; i++) Marshal.WriteByte(Buffer, n + i, 0);
        }

        /// <summary>Metaclass of the common dialogs.</summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class CommonDialogFactory : ClassReference
        {
            public static CommonDialogFactory Instance;

            static CommonDialogFactory() { Instance = new CommonDialogFactory(); }

            public CommonDialogFactory() { FInstanceTypeHandle = typeof(TCommonDialog).TypeHandle; }

            public virtual object CreateInstance(Component AOwner) { return new TCommonDialog(AOwner); }
        }
    }

    /// <summary>The file-save dialog: an open dialog whose system call is GetSaveFileName.</summary>
    [TUnitName("Elrevia.Vcl.Dialogs")]
    public partial class TSaveDialog : TOpenDialog
    {
        public TSaveDialog(Component AOwner) : base(AOwner) { }

        protected internal override LongBool LaunchDialog(IntPtr DialogData)
        {
            return Elrevia.Vcl.Units.CommDlg.GetSaveFileName(DialogData);
        }
    }

    /// <summary>The printer setup dialog: WinForms' print dialog over the default printer
    /// settings.</summary>
    [TUnitName("Elrevia.Vcl.Dialogs")]
    public partial class TPrinterSetupDialog : TCommonDialog
    {
        public TPrinterSetupDialog(Component AOwner) : base(AOwner) { }

        public override bool Execute([HWND] uint ParentWnd)
        {
            using (WinForms.PrintDialog Dialog = new WinForms.PrintDialog())
            {
                Dialog.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
                try
                {
                    return Dialog.ShowDialog(Elrevia.Vcl.Units.CommDlg.OwnerOf(ParentWnd)) == WinForms.DialogResult.OK;
                }
                finally
                {
                    DoClose();
                }
            }
        }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The ExtDlgs unit (its static setup is run by TOpenPictureDialog).</summary>
    public sealed partial class ExtDlgs { }

    /// <summary>
    /// The Win32 common file dialogs, handed on to WinForms: the OPENFILENAME record's filter,
    /// index, folder, title, default extension, start name and flags set up the WinForms dialog;
    /// on OK the names go back into the record's file buffer (one full path, or for a multiple
    /// choice the folder and then each name, null-separated, ending with two nulls), with the
    /// filter index and the name and extension offsets.
    /// </summary>
    public static partial class CommDlg
    {
        const uint OFN_OVERWRITEPROMPT = 0x2, OFN_NOCHANGEDIR = 0x8, OFN_ALLOWMULTISELECT = 0x200,
            OFN_PATHMUSTEXIST = 0x800, OFN_FILEMUSTEXIST = 0x1000, OFN_CREATEPROMPT = 0x2000;

        public static LongBool GetOpenFileName(IntPtr lpofn)
        {
            using (WinForms.OpenFileDialog Dialog = new WinForms.OpenFileDialog())
                return Run(Dialog, lpofn);
        }

        public static LongBool GetSaveFileName(IntPtr lpofn)
        {
            using (WinForms.SaveFileDialog Dialog = new WinForms.SaveFileDialog())
                return Run(Dialog, lpofn);
        }

        /// <summary>The WinForms window behind a window handle, else the active form.</summary>
        internal static WinForms.IWin32Window OwnerOf(uint Wnd)
        {
            WinForms.Control c = Wnd == 0 ? null : WinForms.Control.FromHandle((IntPtr)Wnd);
            return c != null ? c.FindForm() ?? c : WinForms.Form.ActiveForm;
        }

        static string TextAt(IntPtr p)
        {
            return p == IntPtr.Zero ? "" : Marshal.PtrToStringAuto(p) ?? "";
        }

        /// <summary>Reads a double-null-terminated list ("A\0B\0\0") as "A|B".</summary>
        static string FilterAt(IntPtr p)
        {
            StringBuilder Result = new StringBuilder();
            int Offset = 0;
            while (p != IntPtr.Zero)
            {
                string Part = Marshal.PtrToStringAuto(new IntPtr(p.ToInt64() + Offset));
                if (string.IsNullOrEmpty(Part)) break;
                if (Result.Length > 0) Result.Append('|');
                Result.Append(Part);
                Offset += TCommonDialog.NativeText(Part).Length + Marshal.SystemDefaultCharSize;
            }
            return Result.ToString();
        }

        static LongBool Run(WinForms.FileDialog Dialog, IntPtr lpofn)
        {
            tagOFN Ofn = (tagOFN)Marshal.PtrToStructure(lpofn, typeof(tagOFN));
            Dialog.Filter = FilterAt(Ofn.lpstrFilter);
            if (Dialog.Filter.Length > 0) Dialog.FilterIndex = Ofn.nFilterIndex == 0 ? 1 : (int)Ofn.nFilterIndex;
            Dialog.InitialDirectory = TextAt(Ofn.lpstrInitialDir);
            Dialog.Title = TextAt(Ofn.lpstrTitle);
            Dialog.DefaultExt = TextAt(Ofn.lpstrDefExt);
            Dialog.AddExtension = Dialog.DefaultExt.Length > 0;
            Dialog.FileName = TextAt(Ofn.lpstrFile);
            Dialog.CheckPathExists = (Ofn.Flags & OFN_PATHMUSTEXIST) != 0;
            Dialog.CheckFileExists = (Ofn.Flags & OFN_FILEMUSTEXIST) != 0;
            Dialog.RestoreDirectory = (Ofn.Flags & OFN_NOCHANGEDIR) != 0;
            bool Multi = (Ofn.Flags & OFN_ALLOWMULTISELECT) != 0;
            WinForms.OpenFileDialog Open = Dialog as WinForms.OpenFileDialog;
            if (Open != null) Open.Multiselect = Multi;
            WinForms.SaveFileDialog Save = Dialog as WinForms.SaveFileDialog;
            if (Save != null)
            {
                Save.OverwritePrompt = (Ofn.Flags & OFN_OVERWRITEPROMPT) != 0;
                Save.CreatePrompt = (Ofn.Flags & OFN_CREATEPROMPT) != 0;
            }
            if (Dialog.ShowDialog(OwnerOf(Ofn.hwndOwner)) != WinForms.DialogResult.OK)
                return false;

            string[] Names = Dialog.FileNames;
            string Text;
            if (Multi && Names.Length > 1)
            {
                Text = System.IO.Path.GetDirectoryName(Names[0]);
                foreach (string n in Names) Text += "\0" + System.IO.Path.GetFileName(n);
                Text += "\0";
            }
            else
                Text = Dialog.FileName;
            // A buffer too small for the names fails the call, as the system dialog does.
            if (TCommonDialog.NativeText(Text).Length / Marshal.SystemDefaultCharSize + 1 > Ofn.nMaxFile) return false;
            TCommonDialog.WriteText(Ofn.lpstrFile, Text, (int)Ofn.nMaxFile);

            string First = Names.Length > 0 ? Names[0] : Dialog.FileName;
            Ofn.nFileOffset = (ushort)(First.Length - System.IO.Path.GetFileName(First).Length);
            string Ext = System.IO.Path.GetExtension(First);
            Ofn.nFileExtension = (ushort)(Ext.Length > 0 ? First.Length - Ext.Length + 1 : 0);
            Ofn.nFilterIndex = (uint)Dialog.FilterIndex;
            Marshal.StructureToPtr(Ofn, lpofn, false);
            return true;
        }
    }
}
