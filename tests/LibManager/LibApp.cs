extern alias LibManager;
using System;
using System.Collections.Generic;
using Elrevia.Vcl;
using LibManager::MainFrm;
using Tests.Framework;

namespace Tests.LibManagerTests
{
    /// <summary>LibManager as its Main builds it: the six forms, the main form shown.</summary>
    sealed class LibApp : ProgramHost
    {
        public readonly TMainForm Main;

        public static void Run(Action<LibApp> body) { Run(() => new LibApp(), body); }

        LibApp() : base("libmanager")
        {
            Create(TMainForm.MainFormFactory.Instance, f => LibManager::MainFrm.Units.MainFrm.MainForm = (TMainForm)f);
            Create(AboutFrm.TAboutForm.AboutFormFactory.Instance, f => AboutFrm.Units.AboutFrm.AboutForm = (AboutFrm.TAboutForm)f);
            Create(LibManager::TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance,
                f => LibManager::TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = (LibManager::TurboOptionFrm.TTurboOptionForm)f);
            Create(LibManager::RenameFrm.TRenameForm.MetaClass.MetaInstance, f => LibManager::RenameFrm.Units.RenameFrm.RenameForm = (LibManager::RenameFrm.TRenameForm)f);
            Create(LibManager::UserDataFrm.TUserDataForm.MetaClass.MetaInstance, f => LibManager::UserDataFrm.Units.UserDataFrm.UserDataForm = (LibManager::UserDataFrm.TUserDataForm)f);
            Create(LibManager::UserKeyAdd.TUserKeyAddForm.MetaClass.MetaInstance, f => LibManager::UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm = (LibManager::UserKeyAdd.TUserKeyAddForm)f);
            Main = LibManager::MainFrm.Units.MainFrm.MainForm;
            Show(Main);
        }

        protected override TCustomActionMenuBar MainMenuBar { get { return Main.ActionMainMenuBar1; } }
        protected override CAD.DrawingCanvas Canvas { get { return Main.MyCAD1; } }
        protected override TControl RectangleButton { get { return Main.sbRectangle; } }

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
        /// keys "k" = the name and "n" = its length).</summary>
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
                data.AddKeyandValue("n", name.Length.ToString());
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
