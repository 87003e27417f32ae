extern alias LibManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Elrevia.Delphi;
using Elrevia.Vcl;
using LibManager::MainFrm;
using Xunit;
using VclForms = Elrevia.Vcl.Units.Forms;
using Wf = System.Windows.Forms;

namespace Tests.LibManagerTests
{
    /// <summary>LibManager as its Main builds it: the six forms through their metaclasses and
    /// Application.CreateForm, the main form shown (what Run does first), no message loop. Each
    /// test body runs on its own STA thread (Main is [STAThread]); modal dialogs are answered from
    /// a timer of that thread's message loop, as a user would answer them.</summary>
    sealed class LibApp : IDisposable
    {
        public readonly TMainForm Main;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "libmanager-" + Path.GetRandomFileName());
        /// <summary>The text of each dialog answered, in order.</summary>
        public readonly List<string> Shown = new List<string>();
        readonly List<TCustomForm> forms = new List<TCustomForm>();
        readonly Queue<Action<object>> answers = new Queue<Action<object>>();
        readonly List<string> unexpected = new List<string>();
        readonly Wf.Timer timer = new Wf.Timer { Interval = 30 };

        /// <summary>Runs body on a new STA thread with a freshly started LibManager.</summary>
        public static void Run(Action<LibApp> body)
        {
            Exception failure = null;
            var t = new Thread(() =>
            {
                try { using (var a = new LibApp()) { body(a); a.CheckAnswered(); } }
                catch (Exception x) { failure = x; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(TimeSpan.FromMinutes(2)), "the test body did not finish");
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        LibApp()
        {
            Directory.CreateDirectory(Dir);
            VclForms.Application.Initialize();
            Create(TMainForm.zs.bpt, f => LibManager::MainFrm.Units.MainFrm.MainForm = (TMainForm)f);
            Create(AboutFrm.TAboutForm.AboutFormFactory.Instance, f => AboutFrm.Units.AboutFrm.AboutForm = (AboutFrm.TAboutForm)f);
            Create(LibManager::TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance,
                f => LibManager::TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = (LibManager::TurboOptionFrm.TTurboOptionForm)f);
            Create(LibManager::RenameFrm.TRenameForm.MetaClass.MetaInstance, f => LibManager::RenameFrm.Units.RenameFrm.RenameForm = (LibManager::RenameFrm.TRenameForm)f);
            Create(LibManager::UserDataFrm.TUserDataForm.MetaClass.MetaInstance, f => LibManager::UserDataFrm.Units.UserDataFrm.UserDataForm = (LibManager::UserDataFrm.TUserDataForm)f);
            Create(LibManager::UserKeyAdd.TUserKeyAddForm.MetaClass.MetaInstance, f => LibManager::UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm = (LibManager::UserKeyAdd.TUserKeyAddForm)f);
            Main = LibManager::MainFrm.Units.MainFrm.MainForm;
            Main.Visible = true;
            VclForms.Application.ProcessMessages();
            timer.Tick += (s, e) => AnswerModal();
            timer.Start();
        }

        void Create(ClassReference meta, Action<object> store)
        {
            object f = null;
            VclForms.Application.CreateForm(meta, ref f);
            store(f);
            forms.Add((TCustomForm)f);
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

        /// <summary>The next modal form gets Text typed into its edits (in order) and the button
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

        /// <summary>The next file dialog gets the name typed in and its Open/Save button pressed.</summary>
        public void WhenFileDialog(string name)
        {
            answers.Enqueue(o =>
            {
                Wf.Form f = (Wf.Form)o;
                // Let the dialog finish filling its file view (its picture thumbnails are made
                // on another thread that waits for this one) before it is closed.
                for (int i = 0; i < 10; i++) { Wf.Application.DoEvents(); Thread.Sleep(30); }
                foreach (Wf.Control c in All(f))
                    if (c.GetType() == typeof(Wf.ComboBox) && ((Wf.ComboBox)c).DropDownStyle == Wf.ComboBoxStyle.DropDown) c.Text = name;
                foreach (Wf.Control c in All(f))
                    if (c is Wf.Button && (c.Text == "Open" || c.Text == "Save")) { ((Wf.Button)c).PerformClick(); return; }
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

        public static string MessageOf(TCustomForm f)
        {
            TMessageForm m = f as TMessageForm;
            return m != null && m.Message != null ? m.Message.Caption : f.Caption;
        }

        void AnswerModal()
        {
            for (int i = VclForms.Screen.FormCount - 1; i >= 0; i--)
            {
                TCustomForm f = VclForms.Screen.get_Forms(i);
                if ((f.FormState & TFormState.fsModal) == 0 || !f.Showing) continue;
                Answer(f, MessageOf(f), () => f.ModalResult = TModalResult.mrCancel);
                return;
            }
            foreach (Wf.Form f in Wf.Application.OpenForms)
                if (f.Visible && f.Modal && !(f is VclForm)) { Answer(f, f.Text, () => f.DialogResult = Wf.DialogResult.Cancel); return; }
        }

        void Answer(object f, string text, Action cancel)
        {
            Shown.Add(text);
            if (answers.Count > 0) answers.Dequeue()(f);
            else { unexpected.Add("unexpected dialog: " + text); cancel(); }
        }

        void CheckAnswered()
        {
            Assert.True(unexpected.Count == 0, string.Join("; ", unexpected));
            Assert.True(answers.Count == 0, answers.Count + " answer(s) not asked for");
        }

        // ------------------------------------------------------------ the canvas and the list

        /// <summary>A press, a drag and a release on the canvas, as a hand makes them (keys: 4 for
        /// Shift held).</summary>
        public void Drag(int x1, int y1, int x2, int y2, int keys = 0)
        {
            var c = Main.MyCAD1;
            c.Perform(0x0200, keys, x1 | (y1 << 16));
            c.Perform(0x0201, 1 | keys, x1 | (y1 << 16));
            c.Perform(0x0200, 1 | keys, ((x1 + x2) / 2) | (((y1 + y2) / 2) << 16));
            c.Perform(0x0200, 1 | keys, x2 | (y2 << 16));
            c.Perform(0x0202, keys, x2 | (y2 << 16));
        }

        public void Click(int x, int y, int keys = 0) { Drag(x, y, x, y, keys); }

        /// <summary>Presses a speed button with the mouse.</summary>
        public static void Press(TControl button)
        {
            button.Perform(0x0201, 1, 4 | (4 << 16));
            button.Perform(0x0202, 0, 4 | (4 << 16));
        }

        /// <summary>Draws a rectangle with its tool: a click at each corner.</summary>
        public CAD.TMyShape DrawRect(int x1, int y1, int x2, int y2)
        {
            Press(Main.sbRectangle);
            Click(x1, y1);
            Click(x2, y2);
            return Main.MyCAD1.GetShapeByNo(Main.MyCAD1.GetShapesCount() - 1);
        }

        /// <summary>Draws a rectangle and saves it as a new shape of a new library in Dir; returns
        /// the library file.</summary>
        public string SaveNewLibrary(string shape, string file = "shapes.lib")
        {
            DrawRect(60, 60, 160, 120);
            Type(TModalResult.mrOk, shape);
            WhenFileDialog(File(file));
            Main.FileSave.Execute();
            return File(file);
        }

        /// <summary>Writes a library holding one 100 x 60 rectangle under each name (user data
        /// key "k" = the name).</summary>
        public static void MakeLibrary(string file, params string[] names)
        {
            var lib = new CAD.TLibManager();
            foreach (string name in names)
            {
                var cad = new CAD.DrawingCanvas(null);
                var p = new[] { CAD.Units.CAD.MyPoint(0, 0), CAD.Units.CAD.MyPoint(100, 0), CAD.Units.CAD.MyPoint(100, 60), CAD.Units.CAD.MyPoint(0, 60) };
                cad.AddShapeByCode(cad, CAD.TDrawTool.SpRectangle, "R", p, 0, "");
                var data = new CAD.TUserData();
                data.AddKeyandValue("k", name);
                lib.AppendNewShape(name, cad.MyShapes, data, 100, 60);
            }
            lib.SavetoFile(file);
        }

        /// <summary>Opens a library through the open action's dialog; the messages it shows then
        /// are answered with the buttons given.</summary>
        public void Open(string file, params TModalResult[] then)
        {
            WhenFileDialog(file);
            foreach (TModalResult r in then) Answer(r);
            Main.FileOpen.Execute();
        }

        public string[] Names()
        {
            var r = new string[Main.LibListView.Items.Count];
            for (int i = 0; i < r.Length; i++) r[i] = Main.LibListView.Items[i].Caption;
            return r;
        }

        /// <summary>Selects a shape in the library list, as a click on its item does.</summary>
        public void Pick(string name)
        {
            foreach (TListItem item in Items()) if (item.Caption == name) { item.Selected = true; return; }
            throw new ArgumentException(name + " is not in the list");
        }

        IEnumerable<TListItem> Items() { for (int i = 0; i < Main.LibListView.Items.Count; i++) yield return Main.LibListView.Items[i]; }
    }
}
