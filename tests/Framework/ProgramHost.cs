using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Xunit;
using VclForms = Elrevia.Vcl.Units.Forms;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>A program as its Main builds it: its forms through their metaclasses and
    /// Application.CreateForm, the main form shown (what Run does first), no message loop. Each
    /// test body runs on its own STA thread (Main is [STAThread]); modal dialogs are answered from
    /// a timer of that thread's message loop, as a user would answer them.</summary>
    abstract class ProgramHost : IDisposable
    {
        public readonly string Dir;
        /// <summary>The text of each dialog answered, in order.</summary>
        public readonly List<string> Shown = new List<string>();
        readonly List<TCustomForm> forms = new List<TCustomForm>();
        readonly Queue<Action<object>> answers = new Queue<Action<object>>();
        readonly List<string> unexpected = new List<string>();
        readonly HashSet<object> answering = new HashSet<object>(), running = new HashSet<object>();
        Wf.Timer timer;

        protected ProgramHost(string name)
        {
            Dir = Path.Combine(Path.GetTempPath(), name + "-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Dir);
            // A fresh program: not terminated, whatever an earlier test's program did.
            typeof(TApplication).GetField("FTerminated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(VclForms.Application, false);
            VclForms.Application.Initialize();
        }

        /// <summary>Runs body on a new STA thread with a freshly started program.</summary>
        protected static void Run<T>(Func<T> start, Action<T> body) where T : ProgramHost
        {
            Exception failure = null;
            var t = new Thread(() =>
            {
                try { using (T p = start()) { body(p); p.CheckAnswered(); } }
                catch (Exception x) { failure = x; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(TimeSpan.FromMinutes(2)), "the test body did not finish");
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>Application.CreateForm with the form's metaclass; store keeps it in the unit's variable.</summary>
        protected void Create(ClassReference meta, Action<object> store)
        {
            object f = null;
            VclForms.Application.CreateForm(meta, ref f);
            store(f);
            forms.Add((TCustomForm)f);
        }

        /// <summary>Shows the main form and starts answering dialogs.</summary>
        protected void Show(TCustomForm main)
        {
            main.Visible = true;
            VclForms.Application.ProcessMessages();
            timer = Watch();
        }

        /// <summary>A timer that looks for dialogs to answer. A timer does not tick again while
        /// its tick runs, so each answer gets one of its own for the dialogs it opens.</summary>
        Wf.Timer Watch()
        {
            var t = new Wf.Timer { Interval = 30 };
            t.Tick += (s, e) => AnswerModal();
            t.Start();
            return t;
        }

        public void Dispose()
        {
            timer.Dispose();
            for (int i = forms.Count - 1; i >= 0; i--) forms[i].Free();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        public string File(string name) { return Path.Combine(Dir, name); }

        /// <summary>The next modal form that shows is handed to answer, which must close it.</summary>
        public void WhenModal(Action<TCustomForm> answer) { answers.Enqueue(f => answer((TCustomForm)f)); }

        /// <summary>The next modal form gets text typed into its edits (in order) and the button
        /// of that result pressed.</summary>
        public void Type(TModalResult result, params string[] text)
        {
            WhenModal(f =>
            {
                int n = 0;
                foreach (Component c in Parts(f))
                    if (c is TEdit && !((TEdit)c).ReadOnly && n < text.Length) ((TEdit)c).Text = text[n++];
                Press(f, result);
            });
        }

        /// <summary>The next message box is answered with the button of that result.</summary>
        public void Answer(TModalResult result) { WhenModal(f => Press(f, result)); }

        void Press(TCustomForm f, TModalResult result)
        {
            foreach (Component c in Parts(f))
            {
                TButton b = c as TButton;
                if (b != null && b.ModalResult == result) { ((Wf.Button)b.WinControl).PerformClick(); return; }
            }
            f.ModalResult = TModalResult.mrCancel;
            unexpected.Add("no " + result + " button on: " + MessageOf(f));
        }

        static IEnumerable<Component> Parts(TCustomForm f)
        {
            for (int i = 0; i < f.ComponentCount; i++) yield return TComponentHelper.get_Components(f, i);
        }

        /// <summary>The next file dialog gets the name typed in and its Open/Save button pressed
        /// (null: its Cancel button).</summary>
        public void WhenFileDialog(string name)
        {
            answers.Enqueue(o =>
            {
                Wf.Form f = (Wf.Form)o;
                // Let the dialog finish filling its file view (its picture thumbnails are made
                // on another thread that waits for this one) before it is closed.
                for (int i = 0; i < 10; i++) { Wf.Application.DoEvents(); Thread.Sleep(30); }
                foreach (Wf.Control c in All(f))
                    if (name != null && c.GetType() == typeof(Wf.ComboBox) && ((Wf.ComboBox)c).DropDownStyle == Wf.ComboBoxStyle.DropDown) c.Text = name;
                foreach (Wf.Control c in All(f))
                    if (c is Wf.Button && (name == null ? c.Text == "Cancel" : c.Text == "Open" || c.Text == "Save")) { ((Wf.Button)c).PerformClick(); return; }
            });
        }

        /// <summary>The next message box of the system (not a VCL form) is answered with OK, once
        /// seen has run.</summary>
        public void WhenMessageBox(Action seen) { answers.Enqueue(o => { seen(); ((Wf.Form)o).DialogResult = Wf.DialogResult.OK; }); }

        static IEnumerable<Wf.Control> All(Wf.Control c)
        {
            yield return c;
            foreach (Wf.Control k in c.Controls) foreach (Wf.Control x in All(k)) yield return x;
        }

        /// <summary>The text of a message box.</summary>
        public static string MessageOf(TCustomForm f)
        {
            TMessageForm m = f as TMessageForm;
            return m != null && m.Message != null ? m.Message.Caption : f.Caption;
        }

        /// <summary>Answers the newest modal form not answered yet (an answer may open another
        /// dialog, answered in its turn; a form answered stays so until it has gone, or until
        /// it shows again, its modal result cleared, once its answer has run).</summary>
        void AnswerModal()
        {
            answering.RemoveWhere(o => o is TCustomForm
                ? !((TCustomForm)o).Showing || ((TCustomForm)o).ModalResult == TModalResult.mrNone && !running.Contains(o)
                : !((Wf.Form)o).Visible);
            object dialog = null;
            for (int i = VclForms.Screen.CustomFormCount - 1; i >= 0 && dialog == null; i--)
            {
                TCustomForm f = VclForms.Screen[i];
                if ((f.FormState & TFormState.fsModal) != 0 && f.Showing && !answering.Contains(f)) dialog = f;
            }
            if (dialog == null)
                foreach (Wf.Form f in Wf.Application.OpenForms)
                    if (f.Visible && f.Modal && !(f is VclForm) && !answering.Contains(f)) { dialog = f; break; }
            if (dialog == null) return;
            TCustomForm vcl = dialog as TCustomForm;
            Shown.Add(vcl != null ? MessageOf(vcl) : ((Wf.Form)dialog).Text);
            answering.Add(dialog);
            if (answers.Count > 0)
                using (Watch())
                {
                    running.Add(dialog);
                    try { answers.Dequeue()(dialog); }
                    finally { running.Remove(dialog); }
                }
            else
            {
                unexpected.Add("unexpected dialog: " + Shown[Shown.Count - 1]);
                if (vcl != null) vcl.ModalResult = TModalResult.mrCancel; else ((Wf.Form)dialog).DialogResult = Wf.DialogResult.Cancel;
            }
        }

        void CheckAnswered()
        {
            Assert.True(unexpected.Count == 0, string.Join("; ", unexpected));
            Assert.True(answers.Count == 0, answers.Count + " answer(s) not asked for");
        }

        // ------------------------------------------------------------ the main menu

        protected abstract TCustomActionMenuBar MainMenuBar { get; }

        /// <summary>The captions of a bar's items.</summary>
        public static string[] Captions(TCustomActionBar bar)
        {
            return Enumerable.Range(0, bar.ControlCount).Select(i => ((TCustomActionControl)bar.get_Controls(i)).Caption).ToArray();
        }

        /// <summary>Presses the main menu's caption button; while its menu is dropped down, onOpen
        /// gets it at each tick until it returns true; then lets the menu loop run and waits (two seconds at most) until done.</summary>
        public void WithMenu(string caption, Func<TCustomActionMenuBar, bool> onOpen, Func<bool> done)
        {
            var bar = MainMenuBar;
            var t = new Wf.Timer { Interval = 50 };
            t.Tick += (s, e) => { if (bar.InMenuLoop && bar.PopupStack.Count() >= 2 && onOpen(bar.PopupStack.Peek())) t.Stop(); };
            t.Start();
            Press(bar.get_Controls(Array.IndexOf(Captions(bar), caption)));
            for (int i = 0; i < 100 && (i == 0 || !done()); i++) { Thread.Sleep(20); VclForms.Application.ProcessMessages(); }
            t.Dispose();
        }

        // ------------------------------------------------------------ mouse on the canvas

        protected abstract CAD.DrawingCanvas Canvas { get; }
        protected abstract TControl RectangleButton { get; }

        public void Down(int x, int y, int keys = 1) { Canvas.Perform(0x0201, keys, x | (y << 16)); }
        public void MoveTo(int x, int y, int keys = 1) { Canvas.Perform(0x0200, keys, x | (y << 16)); }
        public void Up(int x, int y, int keys = 0) { Canvas.Perform(0x0202, keys, x | (y << 16)); }

        /// <summary>A press, a drag and a release, as a hand makes them (keys: 4 for Shift held).</summary>
        public void Drag(int x1, int y1, int x2, int y2, int keys = 0)
        {
            MoveTo(x1, y1, keys);
            Down(x1, y1, 1 | keys);
            MoveTo((x1 + x2) / 2, (y1 + y2) / 2, 1 | keys);
            MoveTo(x2, y2, 1 | keys);
            Up(x2, y2, keys);
        }

        public void Click(int x, int y, int keys = 0) { Drag(x, y, x, y, keys); }

        /// <summary>Presses a speed button (or any control) with the mouse.</summary>
        public static void Press(TControl button)
        {
            button.Perform(0x0201, 1, 4 | (4 << 16));
            button.Perform(0x0202, 0, 4 | (4 << 16));
        }

        /// <summary>Draws a rectangle with its tool: a click at each corner.</summary>
        public CAD.TMyShape DrawRect(int x1, int y1, int x2, int y2)
        {
            Press(RectangleButton);
            Click(x1, y1);
            Click(x2, y2);
            return Canvas.GetShapeByNo(Canvas.GetShapesCount() - 1);
        }
    }
}
