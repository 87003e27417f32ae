// Stand-in for the missing VCL.NET StdActns unit: the standard dialog actions that the main
// forms use (File Open, File Save As, Print Setup). Each owns its dialog; executing the action
// runs BeforeExecute, shows the dialog, and calls OnAccept when the dialog returns OK, OnCancel
// otherwise.
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.StdActns")]
    public abstract partial class TCommonDialogAction : TCustomAction
    {
        internal TCommonDialog FDialog;
        internal bool FExecuteResult;
        internal TNotifyEvent FOnAccept;
        internal TNotifyEvent FOnCancel;
        internal TNotifyEvent FBeforeExecute;

        protected TCommonDialogAction(Component AOwner) : base(AOwner) { }

        /// <summary>Takes the dialog that the action owns and shows.</summary>
        protected void SetDialog(TCommonDialog Dialog, string DialogName)
        {
            FDialog = Dialog;
            FDialog.Name = DialogName;
            FDialog.SetSubComponent(true);
        }

        /// <summary>A dialog action runs whatever the target is.</summary>
        public override bool HandlesTarget(object Target) { return true; }

        public override void ExecuteTarget(object Target)
        {
            FExecuteResult = false;
            if (FDialog == null) return;
            if (FBeforeExecute != null) FBeforeExecute(this);
            FExecuteResult = FDialog.Execute();
            if (FExecuteResult)
            {
                if (FOnAccept != null) FOnAccept(this);
            }
            else if (FOnCancel != null) FOnCancel(this);
        }

        public event TNotifyEvent OnAccept { add { FOnAccept = value; } remove { if (FOnAccept == value) FOnAccept = null; } }
        public event TNotifyEvent OnCancel { add { FOnCancel = value; } remove { if (FOnCancel == value) FOnCancel = null; } }
        public event TNotifyEvent BeforeExecute { add { FBeforeExecute = value; } remove { if (FBeforeExecute == value) FBeforeExecute = null; } }
    }

    [TUnitName("Elrevia.Vcl.StdActns")]
    public partial class TFileOpen : TCommonDialogAction
    {
        public TFileOpen(Component AOwner) : base(AOwner) { SetDialog(new TOpenDialog(this), "OpenDialog"); }
        public TOpenDialog Dialog { get { return (TOpenDialog)FDialog; } }
    }

    [TUnitName("Elrevia.Vcl.StdActns")]
    public partial class TFileSaveAs : TCommonDialogAction
    {
        public TFileSaveAs(Component AOwner) : base(AOwner) { SetDialog(new TSaveDialog(this), "SaveDialog"); }
        public TSaveDialog Dialog { get { return (TSaveDialog)FDialog; } }
    }

    [TUnitName("Elrevia.Vcl.StdActns")]
    public partial class TFilePrintSetup : TCommonDialogAction
    {
        public TFilePrintSetup(Component AOwner) : base(AOwner) { SetDialog(new TPrinterSetupDialog(this), "PrintDlg"); }
        public TPrinterSetupDialog Dialog { get { return (TPrinterSetupDialog)FDialog; } }
    }
}
