/*
 * Declares two dialog forms, TUserKeyAddForm and TRenameForm. Each is a TForm subclass that holds
 * public fields for its edits, labels and buttons, and passes its constructors straight to TForm.
 * Each form carries a nested MetaClass factory whose shared MetaInstance records the form's type
 * handle and links to TForm's factory, so code holding only the factory can create the form
 * through CreateInstance. Touching a MetaClass runs the form's static constructor, which in turn
 * runs the class constructor of the form's unit class.
 */
using System;
using System.Drawing;
using System.IO;
using Elrevia.Delphi;
using Elrevia.Vcl;
using RenameFrm;
using UserKeyAdd;
using UserKeyAdd.Units;
namespace UserKeyAdd {

    [Elrevia.Delphi.TUnitName("UserKeyAdd")]
    public class TUserKeyAddForm : TForm
	{
	    /// <summary>
	    /// All six control fields start null, and nothing in this class assigns them, so they stay
	    /// null until code outside the class sets them.
	    /// </summary>
	    public TEdit KeyEdit = null;
	    public TEdit ValueEdit = null;
	    public TLabel lblKey = null;
	    public TLabel lblValue = null;
	    public TButton btnOK = null;
	    public TButton btnCancel = null;
        /// <summary>
        /// RunClassConstructor makes the UserKeyAdd unit class initialize before the form type is
        /// first used; the runtime runs a class constructor at most once, so repeated calls do
        /// nothing more.
        /// </summary>
        static TUserKeyAddForm()
        { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(UserKeyAdd.Units.UserKeyAdd).TypeHandle); }
        public TUserKeyAddForm(System.ComponentModel.Component AOwner) : base(AOwner)
		{ }
		/// <summary>
		/// Both extra arguments go to the TForm constructor unchanged; TIdentifier maps this
		/// overload to the name CreateNew.
		/// </summary>
		[Elrevia.Delphi.TIdentifier("CreateNew")]
        public TUserKeyAddForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] Int32 Dummy, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.Create)] Elrevia.Vcl.WriterFlags a) : base(AOwner, Dummy, a)
		{ }

        [System.Runtime.InteropServices.ComVisible(false)]
        [System.CLSCompliant(false)]
        public class MetaClass : Elrevia.Vcl.TForm.FormClassFactory
        {
            public static TUserKeyAddForm.MetaClass MetaInstance = new TUserKeyAddForm.MetaClass();
            public MetaClass() : base()
            {
                // FInstanceTypeHandle tells which class this factory stands for, and FClassParent
                // links to TForm's factory, so the chain of factories follows the chain of form
                // classes.
                FInstanceTypeHandle = typeof(TUserKeyAddForm).TypeHandle;
                FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }
            static MetaClass()
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TUserKeyAddForm).TypeHandle);
            }
            /// <summary>
            /// Each CreateInstance overload calls the matching form constructor and returns the
            /// form as object, so callers that need the form type must cast.
            /// </summary>
            public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
            {
                System.Object result = new UserKeyAdd.TUserKeyAddForm(AOwner);
                return result;
            }
            public override System.Object CreateInstance(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] Int32 Dummy, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.Create)] Elrevia.Vcl.WriterFlags a)
            {
                System.Object result = new UserKeyAdd.TUserKeyAddForm(AOwner, Dummy, a);
                return result;
            }
        };
    }
} 
namespace RenameFrm {
    [Elrevia.Delphi.TUnitName("RenameFrm")]
    public class TRenameForm : TForm
	{
	    public TLabel lblOldName = null;
	    public TLabel lblNewName = null;
	    public TEdit edtOleName = null;
	    public TEdit edtNewName = null;
	    public TBitBtn BitBtn1 = null;
	    public TBitBtn BitBtn2 = null;
        /// <summary>
        /// Same pattern as TUserKeyAddForm, but this static constructor initializes the RenameFrm
        /// unit class instead.
        /// </summary>
        static TRenameForm()
        { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RenameFrm.Units.RenameFrm).TypeHandle); }
        public TRenameForm(System.ComponentModel.Component AOwner) : base(AOwner)
		{ }
		[Elrevia.Delphi.TIdentifier("CreateNew")]
        public TRenameForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] Int32 Dummy, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.Create)] Elrevia.Vcl.WriterFlags a) : base(AOwner, Dummy, a)
		{ }

        [System.Runtime.InteropServices.ComVisible(false)]
        [System.CLSCompliant(false)]
        public class MetaClass : Elrevia.Vcl.TForm.FormClassFactory
        {
            public static TRenameForm.MetaClass MetaInstance = new TRenameForm.MetaClass();
            public MetaClass() : base()
            {
                FInstanceTypeHandle = typeof(TRenameForm).TypeHandle;
                FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }
            static MetaClass()
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TRenameForm).TypeHandle);
            }
            public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
            {
                System.Object result = new RenameFrm.TRenameForm(AOwner);
                return result;
            }
            public override System.Object CreateInstance(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] Int32 Dummy, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue(Elrevia.Vcl.WriterFlags.Create)] Elrevia.Vcl.WriterFlags a)
            {
                System.Object result = new RenameFrm.TRenameForm(AOwner, Dummy, a);
                return result;
            }
        };
    }
}
