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
            
            /// <summary>
            /// Each metaclass instance records the runtime type it creates and its parent
            /// metaclass, so class-reference lookups can walk up to the TGraphicControl metaclass.
            /// </summary>
            public TMyCADClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyCAD).TypeHandle;
                FClassParent = TGraphicControl.__n1c5ec5da141d933a6ea26611.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// The singleton metaclass is stored in cw before the TMyCAD static constructor is
            /// forced to run, so that constructor already sees a non-null class reference.
            /// </summary>
            static TMyCADClass()
            {
                CAD.TMyCAD.TMyCADClass.cw = new CAD.TMyCAD.TMyCADClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyCAD).TypeHandle);
            }
            
            /// <summary>
            /// Creating through the class reference always yields a new TMyCAD owned by AOwner,
            /// typed as object so callers holding only the metaclass can construct it.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object Result = new CAD.TMyCAD(AOwner);
                return Result;
            }
        }
    }
    
    [TUnitName("CAD")]
    public partial class TUserData
    {
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TUserDataClass : __na21253d601aa31a4612b438b
        {
            
            /// <summary>
            /// TUserData has no parent metaclass here, so only the instance type handle is set.
            /// </summary>
            public TUserDataClass()
            {
                FInstanceTypeHandle = typeof(CAD.TUserData).TypeHandle;
            }
            
            static TUserDataClass()
            {
                CAD.TUserData.TUserDataClass.cv = new CAD.TUserData.TUserDataClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TUserData).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307()
            {
                object Result = new CAD.TUserData();
                return Result;
            }
        }
    }
    
    [TUnitName("CAD")]
    public partial class TMyCombine : TMyGroup
    {
        
        /// <summary>
        /// Forces the CAD unit's initialization to run before any TMyCombine is used, since
        /// combined shapes rely on state that unit sets up.
        /// </summary>
        static TMyCombine()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
        
        public TMyCombine(TMyCAD AOwner) : 
                base(AOwner)
        {
        }
        
        [ComVisible(false), CLSCompliant(false)]
        public partial class TMyCombineClass : TMyGroup.TMyGroupClass
        {
            
            /// <summary>
            /// The parent is the TMyGroup metaclass in dn, so TMyGroupClass's static constructor
            /// must have run for FClassParent to be non-null.
            /// </summary>
            public TMyCombineClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyCombine).TypeHandle;
                FClassParent = TMyGroup.TMyGroupClass.dn;
            }
            
            static TMyCombineClass()
            {
                CAD.TMyCombine.TMyCombineClass.dl = new CAD.TMyCombine.TMyCombineClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyCombine).TypeHandle);
            }
            
            public override object __n44d8890f883820620ec58307(TMyCAD AOwner)
            {
                object Result = new CAD.TMyCombine(AOwner);
                return Result;
            }
        }
    }
    
    [TUnitName("CAD")]
    public partial class TMyGroup : TMyRectangle
    {
        
        /// <summary>
        /// A group draws only its information text, not the rectangle outline from TMyRectangle.
        /// </summary>
        public override void Draw(TCanvas MyCanvas)
        {
            this.DrawInfo(MyCanvas);
        }
        
        /// <summary>
        /// Same unit initialization as TMyCombine, required before groups are created.
        /// </summary>
        static TMyGroup()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
        
        public TMyGroup(TMyCAD AOwner) : 
                base(AOwner)
        {
        }
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TMyGroupClass : TMyRectangle.ai
        {
            
            public TMyGroupClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyGroup).TypeHandle;
                FClassParent = TMyRectangle.ai.db;
            }
            
            /// <summary>
            /// TMyCombineClass reads dn, so this assignment has to come before any TMyCombine
            /// metaclass is built.
            /// </summary>
            static TMyGroupClass()
            {
                CAD.TMyGroup.TMyGroupClass.dn = new CAD.TMyGroup.TMyGroupClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyGroup).TypeHandle);
            }
            
            public override object __n44d8890f883820620ec58307(TMyCAD AOwner)
            {
                object Result = new CAD.TMyGroup(AOwner);
                return Result;
            }
        }
    }
    
    [TUnitName("CAD")]
    public partial class TLibManager : IDisposable
    {
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TLibManagerClass : __na21253d601aa31a4612b438b
        {
            
            public TLibManagerClass()
            {
                FInstanceTypeHandle = typeof(CAD.TLibManager).TypeHandle;
            }
            
            static TLibManagerClass()
            {
                CAD.TLibManager.TLibManagerClass.dp = new CAD.TLibManager.TLibManagerClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TLibManager).TypeHandle);
            }
            
            /// <summary>
            /// Two factory overloads mirror TLibManager's constructors: an empty manager, or one
            /// loaded from FileName.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object Result = new CAD.TLibManager();
                return Result;
            }
            
            public virtual object __n44d8890f883820620ec58307(string FileName)
            {
                object Result = new CAD.TLibManager(FileName);
                return Result;
            }
        }
    }
}

namespace StrsEdit
{
    [TUnitName("StrsEdit")]
    public partial class TStringsForm : TForm
    {
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TStringsFormClass : TForm.__n5b1e0a34e8ae09a62a0eb5a3
        {
            
            public TStringsFormClass()
            {
                FInstanceTypeHandle = typeof(StrsEdit.TStringsForm).TypeHandle;
                FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// As with the CAD metaclasses, ct is assigned before the form's static constructor
            /// runs.
            /// </summary>
            static TStringsFormClass()
            {
                StrsEdit.TStringsForm.TStringsFormClass.ct = new StrsEdit.TStringsForm.TStringsFormClass();
                RuntimeHelpers.RunClassConstructor(typeof(StrsEdit.TStringsForm).TypeHandle);
            }
            
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object Result = new StrsEdit.TStringsForm(AOwner);
                return Result;
            }
            
            /// <summary>
            /// Builds the form through its Dummy and Mode constructor; both parameters default,
            /// Mode to the enum's zero value, when the caller omits them.
            /// </summary>
            public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In(), DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Mode)
            {
                object Result = new StrsEdit.TStringsForm(AOwner, Dummy, Mode);
                return Result;
            }
        }
    }
}
