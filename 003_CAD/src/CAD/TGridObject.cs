/*
 * Holds the settings of a drawing grid: cell height and width, visibility, colour, pen size and
 * grid type. Each setting is a browsable property whose getter returns a backing field and whose
 * setter goes through an internal Set method that only stores the value. Copying, filing,
 * ownership and class queries are all handed to TPersistentHelper or TObjectHelper, passing either
 * the object or the metaclass. The nested MetaTGridObject acts as a class reference that builds
 * new objects through the parameterless constructor, so every object it makes starts with the same
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Delphi;
using CAD.Units;

namespace CAD
{
    [TUnitName("CAD")]
    public partial class TGridObject : MarshalByRefObject, IDisposable, Elrevia.Delphi.IPersistentHelperMembers
    {
        /// <summary>
        /// The backing fields start with the values the constructor assigns and change only through
        /// the Set methods or direct internal access.
        /// </summary>
        internal TColor FGridColor;
        internal byte FGridHeight;
        internal byte FGridPenSize;
        internal bool FGridShow;
        internal TGridType FGridType;
        internal byte FGridWidth;
        /// <summary>
        /// Dispose sets this and it stays true, so a second Dispose call does nothing further.
        /// </summary>
        protected internal bool Disposed_;

        static TGridObject()
        {
            // Forces the static constructor of CAD.Units.CAD to run before any TGridObject member
            // is used. The runtime runs a class constructor at most once, so repeated calls cost
            // nothing further.
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }

        /// <summary>
        /// The Set methods store the value with no range check and no change notification. Any
        /// TColor, byte or TGridType value is accepted as given.
        /// </summary>
        internal void SetGridColor(TColor Value)
        {
            FGridColor = Value;
        }

        /// <summary>
        /// Because the parameter is a byte, height is limited to 0 to 255. Zero is accepted and
        /// stored.
        /// </summary>
        internal void SetGridHeight([In] byte Value)
        {
            FGridHeight = Value;
        }

        internal void SetGridPenSize(byte Value)
        {
            FGridPenSize = Value;
        }

        internal void SetGridShow([In] bool Value)
        {
            FGridShow = Value;
        }

        internal void SetGridType([In] TGridType Value)
        {
            FGridType = Value;
        }

        internal void SetGridWidth([In] byte Value)
        {
            FGridWidth = Value;
        }

        public TGridObject()
        {
            // The helper runs before the defaults are assigned, so the assignments below decide
            // the starting values of these six fields.
            TPersistentHelper.Create(this);
            // A new grid starts at 20 by 20 with a pen size of 1, is shown, and uses the gLine
            // type.
            FGridHeight = 20;
            FGridWidth = 20;
            FGridShow = true;
            FGridColor = (TColor)(12632256);
            FGridPenSize = 1;
            FGridType = TGridType.gLine;
            return;
        }

        public virtual void Dispose()
        {
            // Only the flag changes here. No field is cleared and nothing is released, so property
            // reads still work after Dispose.
            if (!Disposed_)
            {
                Disposed_ = true;
            }
            return;
        }

        [Browsable(true)]
        public TColor GridColor
        {
            get
            {
                TColor Result;
                Result = FGridColor;
                return Result;
            }
            // Setters go through the Set methods rather than the field, so a subclass or a change
            // to a Set method affects every assignment route.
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
                byte Result;
                Result = FGridHeight;
                return Result;
            }
            [param: In]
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
                byte Result;
                Result = FGridPenSize;
                return Result;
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
                bool Result;
                Result = FGridShow;
                return Result;
            }
            [param: In]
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
                TGridType Result;
                Result = FGridType;
                return Result;
            }
            [param: In]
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
                byte Result;
                Result = FGridWidth;
                return Result;
            }
            [param: In]
            set
            {
                SetGridWidth(value);
            }
        }

        protected internal virtual void AssignTo(MarshalByRefObject Dest)
        {
            // Copying into another object is entirely up to TPersistentHelper. This class adds no
            // field-by-field copy of its grid settings.
            TPersistentHelper.AssignTo(this, Dest);
            return;
        }

        // Explicit interface declaration

        void Elrevia.Delphi.IPersistentHelperMembers.AssignTo(MarshalByRefObject Dest)
        {
            // Each explicit interface member forwards to the protected virtual method, so an
            // override in a subclass is also reached through the interface.
            AssignTo(Dest);
        }

        protected internal virtual void DefineProperties(TFiler Filer)
        {
            TPersistentHelper.DefineProperties(this, Filer);
            return;
        }

        void Elrevia.Delphi.IPersistentHelperMembers.DefineProperties(TFiler Filer)
        {
            DefineProperties(Filer);
        }

        protected internal virtual MarshalByRefObject GetOwner()
        {
            MarshalByRefObject Result;
            Result = TPersistentHelper.GetOwner(this);
            return Result;
        }

        MarshalByRefObject Elrevia.Delphi.IPersistentHelperMembers.GetOwner()
        {
            MarshalByRefObject Result;
            Result = GetOwner();
            return Result;
        }

        virtual public void Assign(MarshalByRefObject Source)
        {
            // Assign runs through the helper with this object as the target and Source as the
            // origin.
            TPersistentHelper.Assign(this, Source);
            return;
        }

        virtual public string GetNamePath()
        {
            String Result;
            Result = TPersistentHelper.GetNamePath(this);
            return Result;
        }

        virtual public IDesignerNotify GetRootDesigner()
        {
            IDesignerNotify Result;
            Result = TPersistentHelper.GetRootDesigner(this);
            return Result;
        }

        public void Free()
        {
            // Free goes through TObjectHelper, a separate path from Dispose, which in this class
            // only sets Disposed_.
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(Elrevia.Delphi.ClassReference))]
        public Elrevia.Delphi.ClassReference ClassType()
        {
            Elrevia.Delphi.ClassReference Result;
            Result = TObjectHelper.ClassType(this);
            return Result;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class MetaTGridObject : Elrevia.Delphi.ClassReference
        {
            /// <summary>
            /// This is the single shared class-reference object, created once by the static
            /// constructor.
            /// </summary>
            public static MetaTGridObject Instance;

            static MetaTGridObject()
            {
                // Instance is set before TGridObject's class constructor is forced to run. As a
                // result, it is already non-null when that constructor and the CAD unit
                // initialisation run.
                Instance = new MetaTGridObject();
                RuntimeHelpers.RunClassConstructor(typeof(CAD.TGridObject).TypeHandle);
                return;
            }

            public MetaTGridObject()
            {
                // The base ClassReference keeps the type handle. The helper methods use it to
                // answer class queries for TGridObject.
                FInstanceTypeHandle = typeof(CAD.TGridObject).TypeHandle;
            }

            public virtual object CreateInstance()
            {
                object Result;
                // Each call returns a new object with the constructor's defaults, never a shared
                // one.
                Result = new CAD.TGridObject();
                return Result;
            }
        }

        /// <summary>
        /// These static methods take the metaclass as Self in place of an instance and pass it on
        /// to TObjectHelper.
        /// </summary>
        [TMethod(4)]
        public static string ClassName(MetaTGridObject Self)
        {
            String Result;
            // The explicit cast passes Self as a plain ClassReference to the helper.
            Result = TObjectHelper.ClassName((Elrevia.Delphi.ClassReference)(Self));
            return Result;
        }

        [TMethod(4)]
        public static bool ClassNameIs(MetaTGridObject Self, [In] string Name)
        {
            bool Result;
            Result = TObjectHelper.ClassNameIs(Self, Name);
            return Result;
        }

        [TMethod(4)]
        [return: TAliasType(typeof(Elrevia.Delphi.ClassReference))]
        public static Elrevia.Delphi.ClassReference ClassParent(MetaTGridObject Self)
        {
            Elrevia.Delphi.ClassReference Result;
            Result = TObjectHelper.ClassParent(Self);
            return Result;
        }

        [TMethod(4)]
        public static Type ClassInfo(MetaTGridObject Self)
        {
            Type Result;
            Result = TObjectHelper.ClassInfo(Self);
            return Result;
        }

        [TMethod(4)]
        public static bool InheritsFrom(MetaTGridObject Self, Elrevia.Delphi.ClassReference AClass)
        {
            bool Result;
            Result = TObjectHelper.InheritsFrom(Self, AClass);
            return Result;
        }

        [TMethod(4)]
        public static MemberInfo MethodAddress(MetaTGridObject Self, [In] string AName)
        {
            MemberInfo Result;
            Result = TObjectHelper.MethodAddress(Self, AName);
            return Result;
        }

        [TMethod(4)]
        public static string MethodName(MetaTGridObject Self, MemberInfo ACode)
        {
            String Result;
            Result = TObjectHelper.MethodName(Self, ACode);
            return Result;
        }

        /// <summary>
        /// The field is looked up by name on this instance through the helper.
        /// </summary>
        public object FieldAddress([In] string AName)
        {
            object Result;
            Result = TObjectHelper.FieldAddress(this, AName);
            return Result;
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
            return;
        }
    }
}
