/*
 * Defines an exception that can carry an assertion's short message, file name and line number,
 * plus a nested class-reference type whose virtual Create overloads build it through the matching
 * constructors. Static constructors chain so the unit's setup runs before either type is used.
 */
namespace Elrevia.Delphi
{
	using global::System;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;
	
	[TUnitName("Elrevia.Delphi.System")]
	public class EAssertionFailed : global::System.Exception
	{
		public string ShortMessage;
		public string Filename;
		public int LineNumber;
		
		static EAssertionFailed()
		{
			// Forces the Elrevia.Delphi.Units.System static constructor to run first.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
		}
		
		public EAssertionFailed() : base()
		{
		}
		
		public EAssertionFailed(string message) : base(message)
		{
		}
		
		public EAssertionFailed(string message, global::System.Exception innerException) : base(message, innerException)
		{
		}
		
		[global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[global::System.CLSCompliantAttribute(false)]
		public class AssertionFailedClass : ClassReference
		{
			public static EAssertionFailed.AssertionFailedClass Initializer;
			
			public AssertionFailedClass() : base()
			{
				// Records the type this class reference creates.
				FInstanceTypeHandle = typeof(EAssertionFailed).TypeHandle;
			}
			
			static AssertionFailedClass()
			{
				// A shared instance exists as soon as the nested type is first touched.
				Initializer = new EAssertionFailed.AssertionFailedClass();
				RuntimeHelpers.RunClassConstructor(typeof(EAssertionFailed).TypeHandle);
			}
			
			/// <summary>
			/// Returns object, so callers must cast to EAssertionFailed.
			/// </summary>
			public virtual object Create()
			{
				object r = new EAssertionFailed();
				return r;
			}
			
			public virtual object Create(string message)
			{
				object r = new EAssertionFailed(message);
				return r;
			}
			
			public virtual object Create(string message, global::System.Exception innerException)
			{
				object r = new EAssertionFailed(message, innerException);
				return r;
			}
		}
		
	}
}
