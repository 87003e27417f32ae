/*
 * Provides a class-reference object for TMyCAD. When the type first initializes, one instance is
 * stored in cw. That instance records TMyCAD's type handle and a parent class object.
 * CreateInstance builds new TMyCAD controls for a given owner.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace CAD
{
    [TUnitName("CAD")]
    public partial class TMyCAD : TGraphicControl
    {
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TMyCADClass : TGraphicControl.__n1c5ec5da141d933a6ea26611
        {
            
            public TMyCADClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyCAD).TypeHandle;
                FClassParent = TGraphicControl.__n1c5ec5da141d933a6ea26611.__nb235c1e93c71e7796b98d39c;
            }
            
            static TMyCADClass()
            {
                CAD.TMyCAD.TMyCADClass.cw = new CAD.TMyCAD.TMyCADClass();
                // Makes sure TMyCAD's static constructor has run once this class object exists.
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyCAD).TypeHandle);
            }
            
            public override object CreateInstance(Component AOwner)
            {
                // The owner is handed unchanged to the TMyCAD constructor.
                object Result = new CAD.TMyCAD(AOwner);
                return Result;
            }
        }
    }
}
