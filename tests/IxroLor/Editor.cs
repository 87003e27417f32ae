extern alias IxroLor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Elrevia.Vcl;
using IxroLor::MainFrm;
using Xunit;
using VclForms = Elrevia.Vcl.Units.Forms;
using Wf = System.Windows.Forms;

namespace Tests.Editor
{
    /// <summary>IxroLor as its Main builds it: the five forms through their metaclasses and
    /// Application.CreateForm, the main form shown (what Run does first), no message loop. Each
    /// test body runs on its own STA thread (Main is [STAThread]); modal dialogs are answered from
    /// a timer of that thread's message loop, as a user would answer them.</summary>
    sealed class Editor : IDisposable
    {
        public readonly TMainForm Main;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "ixrolor-" + Path.GetRandomFileName());
        readonly List<object> forms = new List<object>();
        readonly Queue<Action<object>> answers = new Queue<Action<object>>();
        readonly List<string> unexpected = new List<string>();
        readonly HashSet<object> answering = new HashSet<object>();
        Wf.Timer timer;

        /// <summary>Runs body on a new STA thread with a freshly started editor.</summary>
        public static void Run(Action<Editor> body)
        {
            Exception failure = null;
            var t = new Thread(() =>
            {
                try { using (var e = new Editor()) { body(e); e.CheckNoUnexpectedDialog(); } }
                catch (Exception x) { failure = x; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(TimeSpan.FromMinutes(2)), "the test body did not finish");
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        Editor()
        {
            Directory.CreateDirectory(Dir);
            // A fresh program: not terminated, whatever an earlier test's program did.
            typeof(TApplication).GetField("FTerminated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(VclForms.Application, false);
            VclForms.Application.Initialize();
            VclForms.Application.Title = "Ixrolor 1.0";
            object f = null;
            VclForms.Application.CreateForm(TMainForm.MainFormFactory.Instance, ref f);
            IxroLor::MainFrm.Units.MainFrm.MainForm = (TMainForm)f; forms.Add(f); f = null;
            VclForms.Application.CreateForm(AboutFrm.TAboutForm.AboutFormFactory.Instance, ref f);
            AboutFrm.Units.AboutFrm.AboutForm = (AboutFrm.TAboutForm)f; forms.Add(f); f = null;
            VclForms.Application.CreateForm(IxroLor::PageSetupFrm.TPageSetupForm.PageSetupFormFactory.Instance, ref f);
            IxroLor::PageSetupFrm.Units.PageSetupFrm.PageSetupForm = (IxroLor::PageSetupFrm.TPageSetupForm)f; forms.Add(f); f = null;
            VclForms.Application.CreateForm(IxroLor::PrintPreviewFrm.TPrintPreviewForm.PrintPreviewFormFactory.Instance, ref f);
            IxroLor::PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm = (IxroLor::PrintPreviewFrm.TPrintPreviewForm)f; forms.Add(f); f = null;
            VclForms.Application.CreateForm(IxroLor::TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance, ref f);
            IxroLor::TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = (IxroLor::TurboOptionFrm.TTurboOptionForm)f; forms.Add(f);
            Main = IxroLor::MainFrm.Units.MainFrm.MainForm;
            Main.Visible = true;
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
            for (int i = forms.Count - 1; i >= 0; i--) ((TCustomForm)forms[i]).Free();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        public string File(string name) { return Path.Combine(Dir, name); }

        /// <summary>The next modal form that shows is handed to answer, which must close it.</summary>
        public void WhenModal(Action<TCustomForm> answer) { answers.Enqueue(f => answer((TCustomForm)f)); }

        /// <summary>The next file dialog gets the name typed in and its Open/Save button pressed
        /// (null: its Cancel button).</summary>
        public void WhenFileDialog(string name)
        {
            answers.Enqueue(o =>
            {
                Wf.Form f = (Wf.Form)o;
                foreach (Wf.Control c in All(f))
                    if (name != null && c is Wf.ComboBox && ((Wf.ComboBox)c).DropDownStyle == Wf.ComboBoxStyle.DropDown && c.GetType() == typeof(Wf.ComboBox)) c.Text = name;
                foreach (Wf.Control c in All(f))
                    if (c is Wf.Button && (name == null ? c.Text == "Cancel" : c.Text == "Open" || c.Text == "Save")) { ((Wf.Button)c).PerformClick(); return; }
            });
        }

        static IEnumerable<Wf.Control> All(Wf.Control c)
        {
            yield return c;
            foreach (Wf.Control k in c.Controls) foreach (Wf.Control x in All(k)) yield return x;
        }

        /// <summary>The next message box is answered with the button of that result.</summary>
        public void Answer(TModalResult result)
        {
            WhenModal(f =>
            {
                for (int i = 0; i < f.ComponentCount; i++)
                {
                    TButton b = Elrevia.Delphi.TComponentHelper.get_Components(f, i) as TButton;
                    if (b != null && b.ModalResult == result) { ((Wf.Button)b.WinControl).PerformClick(); return; }
                }
                f.ModalResult = TModalResult.mrCancel;
                unexpected.Add("no " + result + " button on: " + MessageOf(f));
            });
        }

        /// <summary>The text of a message box.</summary>
        public static string MessageOf(TCustomForm f)
        {
            TMessageForm m = f as TMessageForm;
            return m != null && m.Message != null ? m.Message.Caption : f.Caption;
        }

        /// <summary>Messages shown while the test ran (text of each message box answered).</summary>
        public readonly List<string> Shown = new List<string>();

        /// <summary>Answers the newest modal form not answered yet (an answer may open another
        /// dialog, answered in its turn; a form answered stays so until it has gone).</summary>
        void AnswerModal()
        {
            answering.RemoveWhere(o => o is TCustomForm ? !((TCustomForm)o).Showing : !((Wf.Form)o).Visible);
            object dialog = null;
            foreach (TCustomForm f in ModalForms()) if (!answering.Contains(f)) { dialog = f; break; }
            if (dialog == null)
                foreach (Wf.Form f in Wf.Application.OpenForms)
                    if (f.Visible && f.Modal && !(f is VclForm) && !answering.Contains(f)) { dialog = f; break; }
            if (dialog == null) return;
            TCustomForm vcl = dialog as TCustomForm;
            Shown.Add(vcl != null ? MessageOf(vcl) : ((Wf.Form)dialog).Text);
            answering.Add(dialog);
            if (answers.Count > 0)
                using (Watch()) answers.Dequeue()(dialog);
            else
            {
                unexpected.Add("unexpected dialog: " + Shown[Shown.Count - 1]);
                if (vcl != null) vcl.ModalResult = TModalResult.mrCancel; else ((Wf.Form)dialog).DialogResult = Wf.DialogResult.Cancel;
            }
        }

        static IEnumerable<TCustomForm> ModalForms()
        {
            for (int i = VclForms.Screen.FormCount - 1; i >= 0; i--)
            {
                TCustomForm f = VclForms.Screen.get_Forms(i);
                if ((f.FormState & TFormState.fsModal) != 0 && f.Showing) yield return f;
            }
        }

        void CheckNoUnexpectedDialog()
        {
            Assert.True(unexpected.Count == 0, string.Join("; ", unexpected));
            Assert.True(answers.Count == 0, answers.Count + " answer(s) not asked for");
        }

        // ------------------------------------------------------------ mouse on the canvas

        public void Down(int x, int y, int keys = 1) { Main.MyCAD1.Perform(0x0201, keys, x | (y << 16)); }
        public void MoveTo(int x, int y, int keys = 1) { Main.MyCAD1.Perform(0x0200, keys, x | (y << 16)); }
        public void Up(int x, int y, int keys = 0) { Main.MyCAD1.Perform(0x0202, keys, x | (y << 16)); }

        /// <summary>A press, a drag and a release, as a hand makes them.</summary>
        public void Drag(int x1, int y1, int x2, int y2, int keys = 0)
        {
            Down(x1, y1, 1 | keys);
            MoveTo((x1 + x2) / 2, (y1 + y2) / 2, 1 | keys);
            MoveTo(x2, y2, 1 | keys);
            Up(x2, y2, keys);
        }

        public void Click(int x, int y, int keys = 0) { Down(x, y, 1 | keys); Up(x, y, keys); }

        /// <summary>Presses a speed button (or any control) with the mouse.</summary>
        public static void Press(TControl button)
        {
            button.Perform(0x0201, 1, 4 | (4 << 16));
            button.Perform(0x0202, 0, 4 | (4 << 16));
        }

        /// <summary>Chooses an item of a combo box as the user does in its list.</summary>
        public static void Choose(TCustomCombo combo, int index)
        {
            combo.ItemIndex = index;
            combo.Click();
            combo.Select();
        }

        /// <summary>Chooses a colour of a colour box as the user does in its list.</summary>
        public static void Choose(TCustomColorBox box, TColor color)
        {
            box.Selected = color;
            box.Click();
            box.Select();
        }

        /// <summary>Types Enter into an edit (or memo).</summary>
        public static void Enter(TWinControl edit) { edit.Perform(0x0100, 13, 0); }

        /// <summary>Draws a rectangle with its tool: a click at each corner.</summary>
        public CAD.TMyShape DrawRect(int x1, int y1, int x2, int y2)
        {
            Press(Main.sbRectangle);
            Click(x1, y1);
            Click(x2, y2);
            return Main.MyCAD1.GetShapeByNo(Main.MyCAD1.GetShapesCount() - 1);
        }
    }
}
