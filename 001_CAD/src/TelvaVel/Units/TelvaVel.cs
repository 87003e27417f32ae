using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;
using CAD.Units;
using TelvaVel.Units;
namespace TelvaVel.Units
{
	public  sealed class TelvaVel
	{
		#region Declarations

		static TelvaVel()
		{
			// Runs the class constructors of the units this one depends on before its own setup,
			// so their static state is ready first.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
			// Does nothing yet, but touching it forces this static constructor to run.
			EnsureInitialized();
		}

		#endregion
		#region Methods

		public static void Register()
		{
			// Puts the component on the "Pelvivel" palette page; it is called by the IDE at design
			// time.
			Classes.RegisterComponents("Pelvivel", new Elrevia.Delphi.__na21253d601aa31a4612b438b[] {global::CAD.TMyCAD.ae.cx});
		}

		public static void EnsureInitialized()
		{
		}
		#endregion
	}
}
