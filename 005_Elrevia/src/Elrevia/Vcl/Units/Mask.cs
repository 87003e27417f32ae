/*
 * Forces the static initialization of a fixed list of unit classes, in the listed order, the first
 * time Mask is touched, then calls the empty __CloseBody__. The nested MaskTypes class holds one
 * private field for each of three types and has no code.
 */
using System.Runtime.CompilerServices;
using Elrevia.Vcl.Designtime;

namespace Elrevia.Vcl.Units {
	/*************************************************
	**  Class Mask
	*************************************************/
	public sealed class Mask {
		/// <summary>
		/// RunClassConstructor runs each type's static constructor at most once, so units already
		/// initialized are skipped and the rest start in this order.
		/// </summary>
		static Mask() { 
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MaskUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Menus).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Consts).TypeHandle);
			Mask.__CloseBody__();	
		}

			public static void __CloseBody__() {
			}
		private sealed class MaskTypes {
			private EDBEditError EDBEditError;
			private TMaskedState TMaskedState; 
			private TCustomMaskEdit TCustomMaskEdit;
		}

	}
}
