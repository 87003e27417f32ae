/*
 * Forces the static initialization of a list of unit classes, ending with Mask, whose own
 * constructor starts its own list, before anything in ValEdit runs, and offers FormatLine to join
 * a key and a value into one line. The nested ValEditTypes class only declares one private field
 * per type.
 */
using System.Runtime.CompilerServices;
using Elrevia.Vcl.Designtime;

namespace Elrevia.Vcl.Units {
	/*************************************************
	**  Class ValEdit
	*************************************************/
	public sealed class ValEdit {
		/// <summary>
		/// Mask comes last, and of the units its constructor forces, only MaskUtils is not already
		/// in the list above.
		/// </summary>
		static ValEdit() { 
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Grids).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Menus).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(TypInfo).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Consts).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Mask).TypeHandle);
			ValEdit.__CloseBody__();	
		}

		private sealed class ValEditTypes {
			private TDisplayOption TDisplayOption;
			private TDisplayOptions TDisplayOptions;
			private TKeyOption TKeyOption;
			private TKeyOptions TKeyOptions;
			private TGetPickListEvent TGetPickListEvent;
			private TOnValidateEvent TOnValidateEvent;
			private TValueListEditor TValueListEditor; 
			private TItemProp[] TItemProps;
			private TValueListStrings TValueListStrings; 
			private TItemProp TItemProp;
		}

		/***********************************************
		**  ValEdit.FormatLine (procedure)
		***********************************************/
		internal static string FormatLine (
			/* IN    */  string Key,
			/* IN    */  string Value)
		{
			string Result;
			// Key fills the first %s and Value the second, so they sit on either side of the
			// equals sign in that order.
			Result = SysUtils.Format("%s=%s", new object[] {
				Key,
				Value});
			return Result;
		} 

			public static void __CloseBody__() {
			}

	}
}
