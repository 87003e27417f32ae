/*
 * Provides floating-point range limits, degree and radian conversion, a two-argument arctangent
 * and min/max helpers as static members, mostly thin wrappers over System.Math. The static
 * constructor forces the System, Types, SysUtils and SysConst type initializers to run before
 * InitializeUnit, so those units are ready before this class is first used.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl.Units
{
	public sealed class Math
	{
		public static readonly Single MinSingle = Single.MinValue;
		public static readonly Single MaxSingle = Single.MaxValue;
		public static readonly Double MinDouble = Double.MinValue;
		public static readonly Double MaxDouble = Double.MaxValue;
		public static readonly Double MinExtended = Double.MinValue;
		// MinExtended: Extended is 8 bytes here, the same as a .NET Double.
		public static readonly Double MaxExtended = Double.MaxValue;
		// MaxExtended: Extended is 8 bytes here, the same as a .NET Double.
		public static readonly Int64 MinComp = -9223372036854775807;
		/// <summary>
		/// MinComp is one above Int64.MinValue, so MinComp equals -MaxComp and the range is
		/// symmetric.
		/// </summary>
		public static readonly Int64 MaxComp = Int64.MaxValue;
		internal static readonly Double TinyEpsilon = 1e-15;
		internal static readonly Double SmallEpsilon = 1e-12;

		static Math()
		{
		  // RunClassConstructor runs a type initializer at most once, so a dependency that is
		  // already initialized is not run again.
		  RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
		  RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
		  RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
		  RuntimeHelpers.RunClassConstructor(typeof(SysConst).TypeHandle);
		  InitializeUnit();
		}
		
		[return: Elrevia.Delphi.Extended]
		public static Double DegToRad([In][Elrevia.Delphi.Extended] Double Degrees)
		{
			// Example: 90 gives about 1.5708. The factor is below 1, so a finite input stays
			// finite and this throws only for infinite or NaN input.
			Double Result = Degrees * 0.017453292519943295;
			if (Double.IsInfinity(Result) || Double.IsNaN(Result))
				throw new OverflowException();
			return Result;
		}
		
		[return: Elrevia.Delphi.Extended]
		public static Double RadToDeg([In][Elrevia.Delphi.Extended] Double Radians)
		{
			// The factor is about 57.3, so magnitudes beyond roughly 3.1e306 overflow to infinity
			// and throw, as do infinite or NaN inputs.
			Double Result = Radians * 57.29577951308232;
			if (Double.IsInfinity(Result) || Double.IsNaN(Result))
				throw new OverflowException();
			return Result;
		}
		
		[return: Elrevia.Delphi.Extended]
		public static Double ArcTan2([In][Elrevia.Delphi.Extended] Double Y, [In][Elrevia.Delphi.Extended] Double X)
		{
			// Y comes first; the signs of both arguments pick the quadrant, e.g. (1, -1) gives
			// about 2.356.
			return System.Math.Atan2(Y, X);
		}	
		
		public static Int32 Min([In]Int32 A, [In]Int32 B)
		{
			return System.Math.Min(A, B);
		}
		
		public static Single Min([In]Single A, [In]Single B)
		{
			// System.Math.Min returns NaN when either argument is NaN, here and in the Double
			// overload.
			return System.Math.Min(A, B);
		}

		public static Double Min([In]Double A, [In]Double B)
		{
			return System.Math.Min(A, B);
		}
		
		public static Int32 Max([In]Int32 A, [In]Int32 B)
		{	
			return System.Math.Max(A, B);
		}

		public static void InitializeUnit()
		{
		}
	}// class Math

}
