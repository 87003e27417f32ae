/*
 * Holds a saved shape's 256-byte name buffer and a grid settings object for the CAD unit.
 * TSavedShape needs __Initialize__ to allocate its buffer before use, and CloneData after a struct
 * copy so that the copies stop sharing one array. TGridObject sets fixed defaults in its
 * constructor. Each of its public properties reads its backing field directly and writes through a
 * setter that stores the value as given. Persistence, ownership, naming and class-reference
 * behaviour are handed to TPersistentHelper and TObjectHelper, and the explicit interface members
 * route to overridable methods.
 */
using System;
using System.ComponentModel;
using Elrevia.Vcl;
using Elrevia.Delphi;

namespace CAD
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    [Elrevia.Delphi.TUnitName("CAD")]
    public partial struct TSavedShape
    {
        /// <summary>
        /// Allocates the name buffer. Until this runs, Data is null, so CloneData would throw a
        /// NullReferenceException on its Clone call.
        /// </summary>
        public void __Initialize__()
        {
            SavedShapeName.Data = new byte[256];
        }

        /// <summary>
        /// Copying the struct copies only the array reference, so two copies would write into one
        /// buffer. Cloning gives this copy its own 256 bytes. Call it after the struct copy and
        /// after __Initialize__.
        /// </summary>
        public void CloneData()
        {
            SavedShapeName.Data = (byte[])SavedShapeName.Data.Clone();
        }
    };

    [Elrevia.Delphi.TUnitName("CAD")]
    public partial class TGridObject: System.MarshalByRefObject, System.IDisposable, IRTTITypeExt
    {
        /// <summary>
        /// Each setter stores the value as given, with no range check and no other side effect. A
        /// width or height of 0 is therefore kept as 0. The properties below write only through
        /// these setters.
        /// </summary>
        internal void SetGridColor(TColor Value)
        {
            FGridColor = Value;
        }
        
        internal void SetGridHeight([System.Runtime.InteropServices.In] byte Value)
        {
            FGridHeight = Value;
        }
        
        internal void SetGridPenSize(byte Value)
        {
            FGridPenSize = Value;
        }
        
        internal void SetGridShow([System.Runtime.InteropServices.In] bool Value)
        {
            FGridShow = Value;
        }
        
        internal void SetGridType([System.Runtime.InteropServices.In] TGridType Value)
        {
            FGridType = Value;
        }
        
        internal void SetGridWidth([System.Runtime.InteropServices.In] byte Value)
        {
            FGridWidth = Value;
        }
        
        public TGridObject(): base()
        {
            TPersistentHelper.Create(this);
            // Defaults are 20 by 20 cells, a shown grid, pen size 1 and line type. These are the
            // values an instance has before any property is set.
            FGridHeight = ((System.Byte)(20));
            FGridWidth = ((System.Byte)(20));
            FGridShow = true;
            FGridColor = (TColor)12632256;
            FGridPenSize = ((System.Byte)(1));
            FGridType = TGridType.gLine;
        }
        
        /// <summary>
        /// Only sets the flag, and no resources are released here. The Disposed_ check makes every
        /// call after the first do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (! Disposed_)
            {
                Disposed_ = true;
            }
        }
        
        [Browsable(true)]
        public TColor GridColor
        {
            get
            {
                return FGridColor;
            }
            set
            {
                SetGridColor(value);
            }
        }
        
        [Browsable(true)]
        public byte GridHeight
        {
            get
            {
                return FGridHeight;
            }
            [param: System.Runtime.InteropServices.In]
            set
            {
                SetGridHeight(value);
            }
        }
        
        [Browsable(true)]
        public byte GridPenSize
        {
            get
            {
                return FGridPenSize;
            }
            set
            {
                SetGridPenSize(value);
            }
        }
        
        [DefaultValue((short)(-1))]
        [Browsable(true)]
        public bool GridShow
        {
            get
            {
                return FGridShow;
            }
            [param: System.Runtime.InteropServices.In]
            set
            {
                SetGridShow(value);
            }
        }
        
        [Browsable(true)]
        public TGridType GridType
        {
            get
            {
                return FGridType;
            }
            [param: System.Runtime.InteropServices.In]
            set
            {
                SetGridType(value);
            }
        }
        
        [Browsable(true)]
        public byte GridWidth
        {
            get
            {
                return FGridWidth;
            }
            [param: System.Runtime.InteropServices.In]
            set
            {
                SetGridWidth(value);
            }
        }
        
    /// <summary>
    /// This method is protected virtual, and the explicit IRTTITypeExt member below forwards here.
    /// A subclass override is therefore reached through the interface as well.
    /// </summary>
    protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
    {
        TPersistentHelper.AssignTo(this, Dest);
    }
    
        void IRTTITypeExt.AssignTo(System.MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

    /// <summary>
    /// Follows the same pattern as AssignTo: the interface member calls this virtual method, which
    /// hands the filer to TPersistentHelper together with this instance.
    /// </summary>
    protected internal virtual void DefineProperties(TFiler Filer)
    {
        TPersistentHelper.DefineProperties(this, Filer);
    }

        void IRTTITypeExt.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

    /// <summary>
    /// Asked through the interface or directly, the owner is whatever TPersistentHelper reports for
    /// this instance.
    /// </summary>
    protected internal virtual System.MarshalByRefObject GetOwner()
    {
        return TPersistentHelper.GetOwner(this);
    }

        System.MarshalByRefObject IRTTITypeExt.GetOwner()
        {
            return this.GetOwner();
        }
        
    public virtual void Assign(System.MarshalByRefObject Source)
    {
        TPersistentHelper.Assign(this, Source);
    }

    public virtual string GetNamePath()
    {
        return TPersistentHelper.GetNamePath(this);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
        return TPersistentHelper.GetRootDesigner(this);
    }

    /// <summary>
    /// Free and ClassType forward to TObjectHelper with this instance. They keep no state of their
    /// own.
    /// </summary>
    public void Free()
    {
        TObjectHelper.Free(this);
    }
    
    [return: TAliasType(typeof(ClassReference))]
    public ClassReference ClassType()
    {
        return TObjectHelper.ClassType(this);
    }

    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class GridObjectClass: ClassReference
    {
            public GridObjectClass()
            {
                // Records TGridObject's type handle, so this class reference stands for
                // TGridObject.
                this.FInstanceTypeHandle = typeof(TGridObject).TypeHandle;
            }
            
            /// <summary>
            /// Runs once, before the nested class is first used.
            /// </summary>
            static GridObjectClass()
            {
                cx = new GridObjectClass();
            }
            
        /// <summary>
        /// Goes through the public constructor, so an instance made from the class reference gets
        /// the same defaults as new TGridObject().
        /// </summary>
        public virtual object CreateInstance() { object result = new TGridObject(); return result; }
         
    }

    /// <summary>
    /// Class-level methods take the class reference as Self and cast it up to ClassReference, which
    /// lets them reuse TObjectHelper's general versions.
    /// </summary>
    public static string ClassName(GridObjectClass Self)
    {
        return TObjectHelper.ClassName((ClassReference)Self);
    }

    public static bool ClassNameIs(GridObjectClass Self, [System.Runtime.InteropServices.In] string Name)
    {
        return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
    }

    [return: TAliasType(typeof(ClassReference))]
    public static ClassReference ClassParent(GridObjectClass Self)
    {
        return TObjectHelper.ClassParent((ClassReference)Self);
    }

    public static System.Type ClassInfo(GridObjectClass Self)
    {
        return TObjectHelper.ClassInfo((ClassReference)Self);
    }
    
    public static bool InheritsFrom(GridObjectClass Self, ClassReference AClass)
    {
        return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
    }

    public static System.Reflection.MemberInfo MethodAddress(GridObjectClass Self, [System.Runtime.InteropServices.In] string AName)
    {
        return TObjectHelper.MethodAddress((ClassReference)Self, AName);
    }

    public static string MethodName(GridObjectClass Self, System.Reflection.MemberInfo ACode)
    {
        return TObjectHelper.MethodName((ClassReference)Self, ACode);
    }
    
    /// <summary>
    /// Unlike the static methods above, these instance methods pass this to TObjectHelper. Message
    /// is passed by ref, so the helper's changes reach the caller.
    /// </summary>
    public object FieldAddress([System.Runtime.InteropServices.In] string AName)
    {
        return TObjectHelper.FieldAddress(this, AName);
    }
    
    public void Dispatch(ref object Message)
    {
        TObjectHelper.Dispatch(this, ref Message);
    }
    }
}
