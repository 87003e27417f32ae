/*
 * Describes grid drawing geometry. TGridDrawInfo holds one TGridAxisDrawInfo for the horizontal
 * axis and one for the vertical axis, each carrying line width, boundaries, extent, cell counts
 * and an extent callback. The file also declares an exception for invalid grid operations, with a
 * Meta class reference that can construct it. Every type here has a static constructor that runs
 * the Grids unit's class constructor, so unit setup precedes use of the type. The exception's
 * instance and class methods hand their work to ExceptionHelper and TObjectHelper without adding
 * logic.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	/// <summary>
	/// LayoutKind.Auto lets the runtime order the fields freely, so this struct has no fixed memory
	/// layout and cannot be marshaled to native code.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct TGridAxisDrawInfo
	{
		public Int32 EffectiveLineWidth;
		public Int32 FixedBoundary;
		public Int32 GridBoundary;
		public Int32 GridExtent;
		public Int32 LastFullVisibleCell;
		public Int32 FullVisBoundary;
		public Int32 FixedCellCount;
		public Int32 FirstGridCell;
		public Int32 GridCellCount;
		/// <summary>
		/// Being a delegate field, it is null in a default-initialized struct and must be assigned
		/// before anything calls through it.
		/// </summary>
		public TGetExtentsFunc GetExtent;
		/// <summary>
		/// A struct's static constructor is not run just because a default instance is created, so
		/// a zeroed TGridAxisDrawInfo can exist before this code has executed.
		/// </summary>
		static TGridAxisDrawInfo()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Grids).TypeHandle);
		}
	}

	[StructLayout(LayoutKind.Auto)]
	public struct TGridDrawInfo
	{
		/// <summary>
		/// Both axes are stored inline and copied with the struct, so changing an axis on a copy
		/// leaves the original's axis as it was.
		/// </summary>
		public TGridAxisDrawInfo Horz;
		public TGridAxisDrawInfo Vert;
		static TGridDrawInfo()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Grids).TypeHandle);
		}
	}

	/// <summary>
	/// Exception for grid operations; the static constructor below makes the Grids unit initialize
	/// before the first instance.
	/// </summary>
	[TUnitName("Elrevia.Vcl.Grids")]
	public class EInvalidGridOperation: Exception
	{
		static EInvalidGridOperation()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Grids).TypeHandle);
		}

		public EInvalidGridOperation()
		{
		}

		public EInvalidGridOperation(String message): base(message)
		{
		}

		public EInvalidGridOperation(String message, Exception innerException): base(message, innerException)
		{
		}

		/// <summary>
		/// FInstanceTypeHandle records the exception type, and the CreateInstance overloads mirror
		/// the three constructors, so code holding only the class reference can raise this
		/// exception.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class Meta: ClassReference
		{
			public static EInvalidGridOperation.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(EInvalidGridOperation).TypeHandle;
			}
			static Meta()
			{
				// Instance is set before the outer type's static constructor runs, so it is
				// available during that initialization.
				Instance = new EInvalidGridOperation.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EInvalidGridOperation).TypeHandle);
			}
			public virtual Object CreateInstance()
			{
				Object Result = new EInvalidGridOperation();
				return Result;
			}
			public virtual Object CreateInstance(String message)
			{
				Object Result = new EInvalidGridOperation(message);
				return Result;
			}
			public virtual Object CreateInstance(String message, Exception innerException)
			{
				Object Result = new EInvalidGridOperation(message, innerException);
				return Result;
			}
		}

		/// <summary>
		/// Class-level methods receive the Meta as Self instead of an instance and forward it to
		/// ExceptionHelper or TObjectHelper untouched.
		/// </summary>
		[TMethod(4u)]
		public static System.Exception CreateFmt(EInvalidGridOperation.Meta Self, [In] String Msg, [In] params Object[] Args)
		{
			return ExceptionHelper.CreateFmt(Self, Msg, Args);
		}

		[TMethod(4u)]
		public static System.Exception CreateHelp(EInvalidGridOperation.Meta Self, [In] String Msg, Int32 AHelpContext)
		{
			return ExceptionHelper.CreateHelp(Self, Msg, AHelpContext);
		}

		[TMethod(4u)]
		public static System.Exception CreateFmtHelp(EInvalidGridOperation.Meta Self, [In] String Msg, [In] Object[] Args, Int32 AHelpContext)
		{
			return ExceptionHelper.CreateFmtHelp(Self, Msg, Args, AHelpContext);
		}

		/// <summary>
		/// Declared new and as a method, this hides Exception.HResult rather than overriding it;
		/// callers holding the base type still see the inherited property.
		/// </summary>
		public new Int32 HResult()
		{
			return ExceptionHelper.HResult(this);
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(EInvalidGridOperation.Meta Self, [In] String AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static String MethodName(EInvalidGridOperation.Meta Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public Object FieldAddress([In] String AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref Object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		[return: TAliasType(typeof(TClass))]
		public TClass ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4u)]
		public static System.String ClassName(EInvalidGridOperation.Meta Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static System.Boolean ClassNameIs(EInvalidGridOperation.Meta Self, [In] System.String Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(EInvalidGridOperation.Meta Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static System.Type ClassInfo(EInvalidGridOperation.Meta Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static Boolean InheritsFrom(EInvalidGridOperation.Meta Self, TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
	}
}
