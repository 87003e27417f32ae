/*
 * Pairs TUserData, TMyGroup, TMyCombine, TLibManager and TStringsForm each with a nested
 * class-reference object, so callers can construct them through that object. Each reference
 * records its target's type handle. The shape and form references also record their parent class's
 * reference, so TMyCombineClass links to TMyGroupClass, which links to
 * TMyRectangle.RectangleFactory. Each reference's static constructor fills its Instance field and
 * then forces the target class's static constructor. TMyGroup and TMyCombine in turn force the CAD
 * unit's static constructor, so reaching Instance initializes the whole chain. Callers receive the
 * new object typed as object and must cast it.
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
    public partial class TUserData
    {
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class UserDataClassReference : ClassReference
        {
            /// <summary>
            /// Shared reference, assigned by the static constructor below, which the runtime runs
            /// before this field is first read.
            /// </summary>
            public static CAD.TUserData.UserDataClassReference Instance;
            
            public UserDataClassReference()
            {
                // Like TLibManagerClass, this reference sets no FClassParent, unlike the shape and
                // form references in this file.
                FInstanceTypeHandle = typeof(CAD.TUserData).TypeHandle;
            }
            
            static UserDataClassReference()
            {
                CAD.TUserData.UserDataClassReference.Instance = new CAD.TUserData.UserDataClassReference();
                // Running TUserData's class constructor here means that reaching the reference
                // also prepares the class it creates.
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TUserData).TypeHandle);
            }
            
            /// <summary>
            /// Builds a TUserData with its parameterless constructor; the caller must cast the
            /// returned object.
            /// </summary>
            public virtual object CreateInstance()
            {
                object Result = new CAD.TUserData();
                return Result;
            }
        }
    }
    
    [TUnitName("CAD")]
    public partial class TMyCombine : TMyGroup
    {
        
        static TMyCombine()
        {
            // Makes sure the CAD unit's class constructor has run before a TMyCombine is used;
            // TMyGroup does the same.
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
        
        public TMyCombine(DrawingCanvas AOwner) : 
                base(AOwner)
        {
        }
        
        [ComVisible(false), CLSCompliant(false)]
        public partial class TMyCombineClass : TMyGroup.TMyGroupClass
        {
            public static CAD.TMyCombine.TMyCombineClass Instance;
            
            public TMyCombineClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyCombine).TypeHandle;
                // Reading TMyGroupClass.Instance starts that class's static constructor if it has
                // not run, so the parent link is set by the time this reference is built.
                FClassParent = TMyGroup.TMyGroupClass.Instance;
            }
            
            static TMyCombineClass()
            {
                CAD.TMyCombine.TMyCombineClass.Instance = new CAD.TMyCombine.TMyCombineClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyCombine).TypeHandle);
            }
            
            /// <summary>
            /// Creates a TMyCombine owned by AOwner; the base method's return type is object, so
            /// callers cast the result.
            /// </summary>
            public override object CreateShape(DrawingCanvas AOwner)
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
        /// A group draws only what DrawInfo draws and does not call TMyRectangle's Draw; TMyCombine
        /// inherits this Draw unchanged.
        /// </summary>
        public override void Draw(TCanvas MyCanvas)
        {
            this.DrawInfo(MyCanvas);
        }
        
        static TMyGroup()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
        
        public TMyGroup(DrawingCanvas AOwner) : 
                base(AOwner)
        {
        }
        
        [CLSCompliant(false), ComVisible(false)]
        public partial class TMyGroupClass : TMyRectangle.RectangleFactory
        {
            public static CAD.TMyGroup.TMyGroupClass Instance;
            
            public TMyGroupClass()
            {
                FInstanceTypeHandle = typeof(CAD.TMyGroup).TypeHandle;
                // The group reference's parent is the rectangle factory, which completes the
                // TMyCombine, TMyGroup, TMyRectangle chain.
                FClassParent = TMyRectangle.RectangleFactory.Instance;
            }
            
            static TMyGroupClass()
            {
                CAD.TMyGroup.TMyGroupClass.Instance = new CAD.TMyGroup.TMyGroupClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TMyGroup).TypeHandle);
            }
            
            public override object CreateShape(DrawingCanvas AOwner)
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
        public partial class TLibManagerClass : ClassReference
        {
            public static CAD.TLibManager.TLibManagerClass Instance;
            
            public TLibManagerClass()
            {
                FInstanceTypeHandle = typeof(CAD.TLibManager).TypeHandle;
            }
            
            static TLibManagerClass()
            {
                CAD.TLibManager.TLibManagerClass.Instance = new CAD.TLibManager.TLibManagerClass();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TLibManager).TypeHandle);
            }
            
            public virtual object CreateInstance()
            {
                object Result = new CAD.TLibManager();
                return Result;
            }
            
            /// <summary>
            /// Overload that forwards FileName to TLibManager's one-argument constructor.
            /// </summary>
            public virtual object CreateInstance(string FileName)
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
        public partial class TStringsFormClass : TForm.FormClassFactory
        {
            public static StrsEdit.TStringsForm.TStringsFormClass Instance;
            
            public TStringsFormClass()
            {
                FInstanceTypeHandle = typeof(StrsEdit.TStringsForm).TypeHandle;
                // Chains to the form class factory, so the string form's reference sits under the
                // generic form reference.
                FClassParent = TForm.FormClassFactory.Instance;
            }
            
            static TStringsFormClass()
            {
                StrsEdit.TStringsForm.TStringsFormClass.Instance = new StrsEdit.TStringsForm.TStringsFormClass();
                RuntimeHelpers.RunClassConstructor(typeof(StrsEdit.TStringsForm).TypeHandle);
            }
            
            public override object CreateInstance(Component AOwner)
            {
                object Result = new StrsEdit.TStringsForm(AOwner);
                return Result;
            }
            
            /// <summary>
            /// Passes Dummy and Mode unchanged to the three-argument TStringsForm constructor; the
            /// attributes give them defaults of 0 and the default WriterFlags value.
            /// </summary>
            public override object CreateInstance(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In(), DefaultParameterValue(default(WriterFlags))] WriterFlags Mode)
            {
                object Result = new StrsEdit.TStringsForm(AOwner, Dummy, Mode);
                return Result;
            }
        }
    }
}
