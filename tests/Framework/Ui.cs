using System;
using System.Linq;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>Plays the user at a modal window: a WinForms timer on the calling thread waits for
    /// the window to show, then runs the answer on it (typing, clicking its buttons).</summary>
    static class Ui
    {
        /// <summary>Runs show (which opens a modal window) and answers the window with answer.</summary>
        public static void Answer(Action<Wf.Form> answer, Action show)
        {
            Exception failure = null;
            bool answered = false;
            using (var timer = new Wf.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Wf.Form f = Wf.Application.OpenForms.Cast<Wf.Form>().LastOrDefault(x => x.Modal && x.Visible);
                    if (f == null) return;
                    timer.Stop();
                    answered = true;
                    try { answer(f); }
                    catch (Exception ex) { failure = ex; f.Close(); }
                };
                timer.Start();
                show();
            }
            if (failure != null) throw new Exception("answering the dialog failed", failure);
            if (!answered) throw new Exception("no dialog was shown");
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
    }
}
