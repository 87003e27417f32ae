/*
 * Holds the shared turbo-option form instance, which the startup routine creates and stores here.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using MainFrm.Units;
using CAD.Units;

namespace TurboOptionFrm.Units 
{
	public sealed class TurboOptionFrm
	{
		public static TTurboOptionForm TurboOptionForm;
	}
}
