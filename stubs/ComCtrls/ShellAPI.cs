// Stand-in for the missing Win32 ShellAPI unit: ShellExecute, the desktop's opener. The document
// (a file or an address) is handed to `xdg-open` when the machine has it; otherwise the call
// fails with SE_ERR_NOASSOC, as Windows does when nothing is associated with the document.
using System;
using System.Diagnostics;
using System.IO;

namespace Elrevia.Vcl.Units
{
    public static partial class ShellAPI
    {
        const uint SE_ERR_NOASSOC = 31;

        /// <summary>Opens File with the desktop's opener. Returns a value above 32 on success,
        /// an error code (32 or less) otherwise.</summary>
        public static uint ShellExecute([HWND] uint hWnd, string Operation, string File, string Parameters, string Directory, int ShowCmd)
        {
            string Opener = null;
            foreach (string Dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                if (Dir.Length == 0) continue;
                string Candidate = Path.Combine(Dir, "xdg-open");
                if (System.IO.File.Exists(Candidate)) { Opener = Candidate; break; }
            }
            if (Opener == null || string.IsNullOrEmpty(File)) return SE_ERR_NOASSOC;
            ProcessStartInfo Info = new ProcessStartInfo(Opener, "\"" + File.Replace("\"", "\\\"") + "\"");
            Info.UseShellExecute = false;
            if (!string.IsNullOrEmpty(Directory)) Info.WorkingDirectory = Directory;
            using (Process.Start(Info)) { }
            return 42;
        }
    }
}
