/*
 * Forces a fixed list of unit classes to run their static initializers, in the listed order, the
 * first time StrsEdit is used, then calls an empty hook.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace StrsEdit.Units {
	public sealed class StrsEdit {
		/// <summary>
		/// RunClassConstructor does nothing for a type whose static constructor has already run.
		/// </summary>
		static StrsEdit() {
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Messages).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Graphics).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Controls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Forms).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Dialogs).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.StdCtrls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ComCtrls).TypeHandle);
			// cal runs only after all twelve units above are initialized.
			cal();
		}
		public static void cal() {
		}
		private static class Globals {
			/// <summary>
			/// One TStringsForm reference per process, null until assigned.
			/// </summary>
			private static TStringsForm StringsForm;
		}
	}
}
