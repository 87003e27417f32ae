/*
 * Lets the user set the undo/redo depth of MainForm.MyCAD1 on the main form. On show, a positive
 * UndoRedoSize ticks the checkbox and loads the spin edit. The checkbox click enables or disables
 * the spin edit. OK writes the spin value back, or 0 when unticked, then closes. A nested factory
 * builds instances of this form for the form class system.
 */
namespace TurboOptionFrm {
    using Elrevia.Vcl;
    
    
    [Elrevia.Delphi.TUnitName("TurboOptionFrm")]
    public class TTurboOptionForm : Elrevia.Vcl.TForm {
        
        public Elrevia.Vcl.TCheckBox cbUndoFeature;
        
        public Elrevia.Vcl.TSpinEdit seUndoStep;
        
        public Elrevia.Vcl.TBitBtn bbOK;
        
        public void cbUndoFeatureClick(object Sender) {
            // Refresh the step editor so it follows the current checkbox state.
            if ((this.cbUndoFeature.State == TCheckBoxState.cbChecked)) {
                this.seUndoStep.Enabled = true;
            }
            if ((this.cbUndoFeature.State == TCheckBoxState.cbUnchecked)) {
                this.seUndoStep.Enabled = false;
            }
        }
        
        public void bbOKClick(object Sender) {
            // The spin value is only read when the box is checked, so a disabled editor's stale
            // value is never stored.
            if ((this.cbUndoFeature.State == TCheckBoxState.cbChecked)) {
                MainFrm.Units.MainFrm.MainForm.MyCAD1.UndoRedoSize = ((byte)(this.seUndoStep.Value));
            }
            else {
                MainFrm.Units.MainFrm.MainForm.MyCAD1.UndoRedoSize = 0;
            }
            this.Close();
        }
        
        public void FormShow(object Sender) {
            // If there is Undo/Redo limit, then set CheckBox to checked state.
            if ((MainFrm.Units.MainFrm.MainForm.MyCAD1.UndoRedoSize > 0)) {
                // When UndoRedoSize is 0, the checkbox keeps whatever state it already had.
                this.cbUndoFeature.State = TCheckBoxState.cbChecked;
                this.seUndoStep.Value = MainFrm.Units.MainFrm.MainForm.MyCAD1.UndoRedoSize;
            }
            // This repeats cbUndoFeatureClick's logic so the editor matches the checkbox state set
            // just above.
            if ((this.cbUndoFeature.State == TCheckBoxState.cbChecked)) {
                this.seUndoStep.Enabled = true;
            }
            if ((this.cbUndoFeature.State == TCheckBoxState.cbUnchecked)) {
                this.seUndoStep.Enabled = false;
            }
        }

        static TTurboOptionForm() {
            // Forces the class constructor of TurboOptionFrm.Units.TurboOptionFrm to run before
            // this form class is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TurboOptionFrm.Units.TurboOptionFrm).TypeHandle);
        }
        
        public TTurboOptionForm(System.ComponentModel.Component AOwner) : 
                base(AOwner) {
        }
        
        [Elrevia.Delphi.TIdentifier("CreateNew")]
        public TTurboOptionForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.cmNormal)] Elrevia.Vcl.WriterFlags a) : 
                base(AOwner, Dummy, a) {
        }
        
        [System.CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class TurboOptionFormFactory : Elrevia.Vcl.TForm.FormClassFactory {
            
            public static TurboOptionFormFactory Instance;
            
            public TurboOptionFormFactory() {
                // The factory is tied to this form's type and chains to the generic TForm factory
                // as its parent.
                base.FInstanceTypeHandle = typeof(TTurboOptionForm).TypeHandle;
                base.FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }
            
            static TurboOptionFormFactory() {
                // The singleton is created before the form's class constructor is forced to run.
                Instance = new TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TTurboOptionForm).TypeHandle);
            }
            
            /// <summary>
            /// Each CreateInstance overload maps one-to-one onto the matching form constructor.
            /// </summary>
            public override object CreateInstance(System.ComponentModel.Component AOwner) {
                return new TurboOptionFrm.TTurboOptionForm(AOwner);
            }
            
            public override object CreateInstance(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.cmNormal)] Elrevia.Vcl.WriterFlags a) {
                return new TurboOptionFrm.TTurboOptionForm(AOwner, Dummy, a);
            }
        }
    }
}
