/*
 * Declares string keys for exception and variant messages, each marked with TResourceKeyString so
 * it can be looked up as a key rather than shown as text. The class stores no message text and no
 * mutable state; its only behaviour is the static constructor, which makes sure the System unit's
 * type initializer has run before InitializeConstants is called. The constants fall into two
 * groups, general exception messages and variant support, and every value follows one
 * prefix-plus-field-name pattern.
 */
using System;
using System.Runtime.CompilerServices;

using Elrevia.Vcl.Units;
using Elrevia.Delphi;

namespace Elrevia.Vcl.Units
{
	/// <summary>
	/// Holds lookup keys for localized messages, not the message text. Each value is
	/// "Elrevia.Vcl.SysConst:" plus the constant's own name, and TResourceKeyString marks it as a
	/// key.
	/// </summary>
	public sealed class SysConst
	{
		//
		// SysConst
		//  Exception Messages
		//
		[TResourceKeyString]
		public const string
		// resourcestring
		  SInvalidInteger = "Elrevia.Vcl.SysConst:SInvalidInteger";
		/// <summary>
		/// These are const, so the compiler copies each value into every caller that uses it; after
		/// a key string changes, those callers only see the new value once they are rebuilt.
		/// </summary>
		[TResourceKeyString]
  		public const string
		  SInvalidFloat = "Elrevia.Vcl.SysConst:SInvalidFloat";
		[TResourceKeyString]
  		public const string
		  SInvalidBoolean = "Elrevia.Vcl.SysConst:SInvalidBoolean";
		[TResourceKeyString]
  		public const string
		  SDivByZero = "Elrevia.Vcl.SysConst:SDivByZero";
		[TResourceKeyString]
  		public const string
		  SException = "Elrevia.Vcl.SysConst:SException";
  		/// <summary>
  		/// When adding an entry, keep the suffix after the colon identical to the field name; two
  		/// fields with the same suffix would produce one shared lookup key.
  		/// </summary>
  		[TResourceKeyString]
  		public const string
	 	  SExceptTitle = "Elrevia.Vcl.SysConst:SExceptTitle";

		//
		// SysConst
		//  Variants Support
		//
		[TResourceKeyString]
		public const string
		// resourcestring
		  SVariantInvalidOpOn1 = "Elrevia.Vcl.SysConst:SVariantInvalidOpOn1";
		/// <summary>
		/// Numbered names such as On1 and On2 are separate fields with separate key strings, each
		/// needing its own entry wherever the keys are resolved.
		/// </summary>
		[TResourceKeyString]
		public const string
		  SVariantInvalidOpOn2 = "Elrevia.Vcl.SysConst:SVariantInvalidOpOn2";
		[TResourceKeyString]
		public const string
		  SVariantInvalidOpXOn1 = "Elrevia.Vcl.SysConst:SVariantInvalidOpXOn1";
		[TResourceKeyString]
		public const string
		  SVariantInvalidOpXOn2 = "Elrevia.Vcl.SysConst:SVariantInvalidOpXOn2";
		[TResourceKeyString]
		public const string
    	  SVariantInvalidInvoke = "Elrevia.Vcl.SysConst:SVariantInvalidInvoke";
    	[TResourceKeyString]
		public const string
  		SVariantInvalidVarType = "Elrevia.Vcl.SysConst:SVariantInvalidVarType";
    	[TResourceKeyString]
		public const string
  		SVariantTypeCastOn = "Elrevia.Vcl.SysConst:SVariantTypeCastOn";
    	[TResourceKeyString]
		public const string
  		SVariantTypeCastTo = "Elrevia.Vcl.SysConst:SVariantTypeCastTo";
    	[TResourceKeyString]
		public const string
  		SVariantArrayCreateErrorIllegalBounds = "Elrevia.Vcl.SysConst:SVariantArrayCreateErrorIllegalBounds";
    	[TResourceKeyString]
		public const string
  		SVariantArrayInvalidDim = "Elrevia.Vcl.SysConst:SVariantArrayInvalidDim";
    	[TResourceKeyString]
		public const string
  		SInvalidVarCast = "Elrevia.Vcl.SysConst:SInvalidVarCast";
    	[TResourceKeyString]
		public const string
  		SInvalidVarOp = "Elrevia.Vcl.SysConst:SInvalidVarOp";
    	[TResourceKeyString]
		public const string
  		SInvalidVarNullOp = "Elrevia.Vcl.SysConst:SInvalidVarNullOp";
    	[TResourceKeyString]
		public const string
  		SVarTypeTooManyCustomTypes = "Elrevia.Vcl.SysConst:SVarTypeTooManyCustomTypes";
    	[TResourceKeyString]
		public const string
  		SVarTypeConvertOverflow1 = "Elrevia.Vcl.SysConst:SVarTypeConvertOverflow1";
    	[TResourceKeyString]
		public const string
  		SVarTypeConvertOverflow2 = "Elrevia.Vcl.SysConst:SVarTypeConvertOverflow2";
    	[TResourceKeyString]
		public const string
  		SVarInvalid = "Elrevia.Vcl.SysConst:SVarInvalid";
    	[TResourceKeyString]
		public const string
  		SVarIsEmpty = "Elrevia.Vcl.SysConst:SVarIsEmpty";
    	[TResourceKeyString]
		public const string
  		SOSError = "Elrevia.Vcl.SysConst:SOSError";
    	[TResourceKeyString]
		public const string
  		SUnkOSError = "Elrevia.Vcl.SysConst:SUnkOSError";
    	[TResourceKeyString]
		public const string
  		SThreadingModel = "Elrevia.Vcl.SysConst:SThreadingModel";
    	[TResourceKeyString]
		public const string
  		SNonstandardException = "Elrevia.Vcl.SysConst:SNonstandardException";
    	[TResourceKeyString]
		public const string
  		SInvalidTypeConversion = "Elrevia.Vcl.SysConst:SInvalidTypeConversion";

		/// <summary>
		/// RunClassConstructor has no further effect if the System type initializer has already
		/// run, so it does not matter which of the two types is touched first.
		/// </summary>
		static SysConst()
		{
  			// Make sure every unit we depend on is initialized first
  			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
  			// InitializeConstants runs only after that dependency is initialized; it is public, so
  			// other code can also call it directly.
  			InitializeConstants();
		}

		public static void InitializeConstants()
		{
		}
	}
}
