/*
 * Declares an exception type for the Mask unit. It also has a nested Meta class reference that can
 * build that exception from the class alone, and static class-level methods that take a Meta as
 * Self. The outer static constructor runs the Mask unit's class constructor, so unit setup happens
 * before the exception type is used. Meta's static constructor creates its single Instance and
 * then runs the outer type's static constructor, so touching Meta also starts that unit setup.
 * Instance and class methods hand their work to ExceptionHelper or TObjectHelper unchanged.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.Mask")]
	public class EDBEditError: Exception
	{
		static EDBEditError()
		{
			// Whichever path reaches this type first, the Mask unit's class constructor runs
			// before any EDBEditError is constructed.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Mask).TypeHandle);
		}

		public EDBEditError()
		{
		}

		public EDBEditError(String message): base(message)
		{
		}

		public EDBEditError(String message, Exception innerException): base(message, innerException)
		{
		}

		/// <summary>
		/// FInstanceTypeHandle records the exception type, and the three CreateInstance overloads
		/// match the three public constructors one for one, so code holding only a Meta can create
		/// the exception.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class Meta: ClassReference
		{
			public static EDBEditError.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(EDBEditError).TypeHandle;
			}
			static Meta()
			{
				// Instance is assigned first, so it is already set when the outer type's static
				// constructor and the unit setup it triggers run.
				Instance = new EDBEditError.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EDBEditError).TypeHandle);
			}
			public virtual Object CreateInstance()
			{
				Object Result = new EDBEditError();
				return Result;
			}
			public virtual Object CreateInstance(String message)
			{
				Object Result = new EDBEditError(message);
				return Result;
			}
			public virtual Object CreateInstance(String message, Exception innerException)
			{
				Object Result = new EDBEditError(message, innerException);
				return Result;
			}
		}

		/// <summary>
		/// Methods marked TMethod(4u) take the class reference as Self in place of an instance and
		/// pass it unchanged to the helper.
		/// </summary>
		[TMethod(4u)]
		public static System.Exception CreateFmt(EDBEditError.Meta Self, [In] String Msg, [In] params Object[] Args)
		{
			return ExceptionHelper.CreateFmt(Self, Msg, Args);
		}

		[TMethod(4u)]
		public static System.Exception CreateHelp(EDBEditError.Meta Self, [In] String Msg, Int32 AHelpContext)
		{
			return ExceptionHelper.CreateHelp(Self, Msg, AHelpContext);
		}

		[TMethod(4u)]
		public static System.Exception CreateFmtHelp(EDBEditError.Meta Self, [In] String Msg, [In] Object[] Args, Int32 AHelpContext)
		{
			return ExceptionHelper.CreateFmtHelp(Self, Msg, Args, AHelpContext);
		}

		/// <summary>
		/// Declared new and as a method, so it hides the inherited Exception.HResult property
		/// instead of overriding it; a caller typed as Exception still reads the base property.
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
		public static System.Reflection.MemberInfo MethodAddress(EDBEditError.Meta Self, [In] String AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static String MethodName(EDBEditError.Meta Self, System.Reflection.MemberInfo ACode)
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
		public static System.String ClassName(EDBEditError.Meta Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static System.Boolean ClassNameIs(EDBEditError.Meta Self, [In] System.String Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(EDBEditError.Meta Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static System.Type ClassInfo(EDBEditError.Meta Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static Boolean InheritsFrom(EDBEditError.Meta Self, TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
	}
}
