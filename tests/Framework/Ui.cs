using System;
using System.Linq;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>Plays the user at a modal window: a WinForms timer on the calling thread waits for
    /// the window to show, then runs the answer on it (typing, clicking its buttons).</summary>
    static class Ui
    {
        /// <summary>Runs show (which opens a modal window) and answers the window with answer;
        /// a window the answer leaves open is closed after a few seconds, failing the test.</summary>
        public static void Answer(Action<Wf.Form> answer, Action show)
        {
            Exception failure = null;
            Wf.Form answered = null;
            int ticks = 0;
            using (var timer = new Wf.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    if (answered != null)
                    {
                        if (answered.Visible && ++ticks == 100) { failure = new Exception("the dialog stayed open"); answered.Close(); }
                        return;
                    }
                    answered = Wf.Application.OpenForms.Cast<Wf.Form>().LastOrDefault(x => x.Modal && x.Visible && !x.InvokeRequired);
                    if (answered == null) return;
                    try { answer(answered); }
                    catch (Exception ex) { failure = ex; answered.Close(); }
                };
                timer.Start();
                show();
            }
            if (failure != null) throw new Exception("answering the dialog failed", failure);
            if (answered == null) throw new Exception("no dialog was shown");
        }

        /// <summary>The window's first control of type T that matches.</summary>
        public static T Find<T>(Wf.Control root, Func<T, bool> match = null) where T : Wf.Control
        {
            foreach (Wf.Control c in root.Controls)
            {
                T t = c as T;
                if (t != null && (match == null || match(t))) return t;
                t = Find(c, match);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Clicks the window's button showing caption (its accelerator '&' ignored).</summary>
        public static void Click(Wf.Control root, string caption)
        {
            Wf.Button b = Find<Wf.Button>(root, x => x.Text.Replace("&", "") == caption);
            if (b == null) throw new Exception("no button " + caption);
            b.PerformClick();
        }

        /// <summary>Presses a key in the window: the key goes down in its focused control.</summary>
        public static void Press(Wf.Form form, Wf.Keys key)
        {
            Wf.Control c = form.ActiveControl ?? form;
            Wf.Message m = Wf.Message.Create(c.Handle, 0x0100, new IntPtr((int)key), IntPtr.Zero);   // WM_KEYDOWN
            c.PreProcessMessage(ref m);
        }
    }
}
